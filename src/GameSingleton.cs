using UnityEngine;

/// <summary>
/// The one object that lives across levels: the game context, the asset holder and the loading screen.
/// </summary>
public class GameSingleton : MonoBehaviour
{
    static GameSingleton s_instance = null;

    public GameContext context;
    public AssetHolder assetHolder;
    public Loading loading;

    public static GameSingleton Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = Instantiate(Resources.Load("GameSingleton") as GameObject);
                DontDestroyOnLoad(go);
            }
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
        context = GetComponent<GameContext>();
        assetHolder = GetComponent<AssetHolder>();
    }
}
