using UnityEngine;

public class lwDownloadObb : MonoBehaviour {
	
		private string expPath;
	private string mainPath;
	
	void Start()
	{
		// 1. check for an APK we can work with
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			return; // can't do anything here
		}
		
		// 2. find out whether we need to download expansion files
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		// With no expansion path, nothing loads and Update never polls.
		if (expPath != null)
		{
			// 3. check whether our expansion files are in place
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			Debug.Log("#### mainPath " + mainPath);
			if (mainPath == null) {
				// we need to download them
				GooglePlayDownloader.FetchOBB();				
			} else {
				Application.LoadLevel(1);
			}
		}
	}

	// GUI
	void OnGUI() {
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			GUI.Label(new Rect(10, 10, Screen.width-10, 20), "Use GooglePlayDownloader only on Android device!");
			return;
		}
	}
	
	// Update
	void Update()
	{
		// Polls each frame after FetchOBB until the main OBB path appears, then loads scene 1;
		// skipped off Android, where expPath stays null.
		if ((mainPath == null) && (expPath!=null))
		{
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath != null) {
				Application.LoadLevel(1);
			}
		}

	}
}
