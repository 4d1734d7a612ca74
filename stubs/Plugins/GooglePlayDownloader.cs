// Stand-in for the Android expansion-file downloader: the store's download service is not here; the file is put in place by hand.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetMainOBBPath(string sExpansionPath)
    {
        if (!Directory.Exists(sExpansionPath))
            return null;
        string[] files = Directory.GetFiles(sExpansionPath, "main.*.obb");
        return files.Length > 0 ? files[0] : null;
    }

    public static void FetchOBB()
    {
        Engine.Print("[obb] download of the expansion file requested");
    }
}
