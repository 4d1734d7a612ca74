/*
 * Runs each scene's startup according to its SceneMode. Start is a coroutine: it waits a frame,
 * then waits for lwLangManager to initialize, then waits another frame and loads save data. After
 * that it does the setup for the current mode and creates the shared loading screen once.
 * TestCompat skips the waits, the save load and the loading screen. StartGame, launched by
 * LaunchStartGame, holds on a more-apps display in freemium mode before loading the "LogosPartner"
 * scene, and ChartBoostEvent can end that hold early.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Crazy Cars/Core/Entry Point")]
public class EntryPoint : MonoBehaviour
{
    public SceneMode sceneMode = SceneMode.Invalid;

    public GameState gameState { get; protected set; }

    private bool m_bCanStartGame = false;

    void Awake()
    {
    }

	IEnumerator Start()
	{
        GameSingleton gameSingleton = GameSingleton.Instance;

        if (sceneMode != SceneMode.TestCompat)
        {
            yield return null;

            //Wait for the language to be initialized
            while (!lwLangManager.GetInstance().IsInitialized)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        if (sceneMode != SceneMode.TestCompat)
        {
            yield return null;
            gameSingleton.context.InitSaveData();
        }

        Screen.orientation = ScreenOrientation.AutoRotation;

		//Create scene logic
		switch( sceneMode )
		{
		case SceneMode.Logo:
			break;
		case SceneMode.Menu:
            // Menu and Intro both start ambiance clip 3. GetAmbianceSound returns null when music
            // is off or the index is out of range.
            gameSingleton.context.PlayAmbiance(AssetHolder.get().GetAmbianceSound(3));
			break;
		case SceneMode.Race:
			// Only race scenes get a GameState, added to this object; every other mode leaves
			// gameState null.
			gameState = gameObject.AddComponent<GameState>();
			break;
        case SceneMode.Loading:
			break;
        case SceneMode.WorldMap:
            break;
        case SceneMode.Intro:
            gameSingleton.context.PlayAmbiance(AssetHolder.get().GetAmbianceSound(3));
            break;
        case SceneMode.Outro:
            break;
        case SceneMode.TestCompat:
            break;
		}

		// Load loading screen if not already loaded
		if ( sceneMode != SceneMode.TestCompat && gameSingleton.loading == null )
		{
			GameObject loadingPrefab = Resources.Load("GUI/Loading", typeof(GameObject)) as GameObject;
			
			GameObject loadingStatic = GameContext.Instantiate( loadingPrefab );
			
			gameSingleton.loading = loadingStatic.GetComponent<Loading>();
			
			if( gameSingleton.loading != null )
			{
				DontDestroyOnLoad( gameSingleton.loading );
			}
		}
	}

    void OnDestroy()
    {
        gameState = null;
    }

    public void LaunchStartGame()
    {
        StartCoroutine(StartGame());
    }

    public void LaunchLogosPartnerScene()
    {
        Application.LoadLevel("LogosPartner");
    }

    IEnumerator StartGame()
    {
        if(GameContext.IsFreemiumActivated())
        {
            //Wait for the language to be initialized
            while(!lwLangManager.GetInstance().IsInitialized)
            {
                yield return new WaitForEndOfFrame();
            }

            while(GameSingleton.Instance.context == null)
            {
                yield return null;
            }

            GameContext context = GameSingleton.Instance.context;
            context.InitSaveData();

            while(!context.IsSaveDataLoaded())
            {
                yield return null;
            }

            SaveData save = GameSingleton.Instance.context.GetSaveGame();
            if(save.playerData.bValidateName) // Chart Boost is only shown when player's past the entry name phase
            {
                ASE_ChartBoost.Init(GameContext.CHARTBOOST_APPID, GameContext.CHARTBOOST_SIGNATURE);
                ASE_ChartBoost.SetGameObjectName(gameObject.name);
                ASE_ChartBoost.ShowMoreApps();

                float fTime = 0.0f;
                // On device the wait lasts up to 300 seconds of accumulated frame time. In the
                // editor the delay is 0, so the loop test fails at once and there is no wait. The
                // loop also ends as soon as ChartBoostEvent sets m_bCanStartGame.
                float fDelay = (Application.isEditor) ? 0.0f : 300.0f;
                while(!m_bCanStartGame && fTime < fDelay)
                {
                    fTime += Time.deltaTime;
                    yield return null;
                }
            }
        }

        LaunchLogosPartnerScene();
    }

    void ChartBoostEvent(string sData)
    {
        // Any of the four more-apps outcomes (dismiss, close, click or load failure) releases the
        // wait in StartGame; other events are ignored.
        ASE_ChartBoost.ChartBoostEvent eEvent = (ASE_ChartBoost.ChartBoostEvent)ASE_Tools.GetDataEvent(sData);
        switch(eEvent)
        {
            case ASE_ChartBoost.ChartBoostEvent.CBEVENT_MOREAPPS_DISMISS:
            case ASE_ChartBoost.ChartBoostEvent.CBEVENT_MOREAPPS_CLOSE:
            case ASE_ChartBoost.ChartBoostEvent.CBEVENT_MOREAPPS_CLICK:
            case ASE_ChartBoost.ChartBoostEvent.CBEVENT_MOREAPPS_LOADFAIL:
                m_bCanStartGame = true;
                break;
        }
    }
} 
