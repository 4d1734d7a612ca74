/*
 * Serves the game's prefabs, configs, materials and audio clips from three sources: arrays
 * assigned on the component, keyed lookups through lwAssetHolder, and Resources.Load on fixed
 * paths. Keyed lookups switch to an "_iOS" key whenever GameContext.MOBILE_VERSION is set, so both
 * builds read parallel lists by the same index. The GameContext flags NO_SFX, NO_MUSIC and
 * NO_CONFIG make the matching getters return null, and callers must accept that. The component
 * survives scene loads, and other code reaches it through the static get().
 */
using System.Text.RegularExpressions;
using UnityEngine;

[AddComponentMenu("Crazy Cars/Core/Asset Holder")]
public class AssetHolder : MonoBehaviour
{
    /// <summary>
    /// Read by the preset getters below, which index these arrays directly instead of going through
    /// lwAssetHolder.
    /// </summary>
    public GameObject[] m_obstaclePresetPrefabArray;
    public GameObject[] m_collectiblePresetPrefabArray;

    /// <summary>
    /// Asset paths under a Resources folder. GetCupConfig turns an entry into a Resources-relative
    /// path before loading it, and GetCupCount and GetTrackCount return the lengths of these
    /// arrays.
    /// </summary>
    public string[]   sCup_Configs;
    public string[]   sFreeRun_Configs;

    public GameObject[] m_enemyPresetPrefabArray;
    public GameObject[] m_bossPresetPrefabArray;
    public GameObject[] m_playerShootPresetPrefabArray;
    public GameObject[] m_shootPresetPrefabArray;
    public GameObject[] m_bossShootPresetPrefabArray;
    public GameObject[] m_difficultyPresetPrefabArray;
    public GameObject[] m_trackPresetPrefabArray;
    /// <summary>
    /// Ambiance clips indexed by GetAmbianceSound; the menu and intro scenes ask for index 3.
    /// </summary>
    public AudioClip[]  m_musicArray;

    /// <summary>
    /// Each read calls Resources.Load again, with no caching, so every access repeats the lookup.
    /// </summary>
    public GameObject Hud_Prefab
    {
        get { return Resources.Load("GUI/HUD") as GameObject; }
    }

    public GameObject Camera_Prefab
    {
        get { return Resources.Load("Cameras/SmoothFollow") as GameObject; }
    }

    /// <summary>
    /// Returns null when sound effects are disabled, so callers must handle a missing sound box.
    /// </summary>
    public GameObject GetSoundBox()
    {
        if(GameContext.NO_SFX)
            return null;

        return lwAssetHolder.GetAsset<GameObject>("SoundBox");
    }

    public Clips GetCarClipsArray(int index)
    {
        if(GameContext.NO_SFX)
            return null;

        return lwAssetHolder.GetArrayAssetElement<Clips>("CarClipArrayPrefab", index );
    }

    /// <summary>
    /// The menu and playable car lists are expected to have the same length, because one index
    /// selects a car in both GetMenu_Car and GetPlayable_Car. A mismatch only logs an error and the
    /// menu count is still returned: 6 menu cars and 5 playable cars gives 6.
    /// </summary>
    public int GetCarCount()
    {
        if (GameContext.MOBILE_VERSION)
        {
            int iNbMenuCars = lwAssetHolder.GetAssetArrayCount("Menu_Car_iOS");
            int iNbPlayableCars = lwAssetHolder.GetAssetArrayCount("Playable_Car_iOS");

            if(iNbMenuCars != iNbPlayableCars)
            {
                Debug.LogError("Menu cars count and Playable cars count does not match");
            }

            return lwAssetHolder.GetAssetArrayCount("Menu_Car_iOS");
        }

        int iNbMenuCars2 = lwAssetHolder.GetAssetArrayCount("Menu_Car");
        int iNbPlayableCars2 = lwAssetHolder.GetAssetArrayCount("Playable_Car");

        if(iNbMenuCars2 != iNbPlayableCars2)
        {
            Debug.LogError("Menu cars count and Playable cars count does not match");
        }

        return lwAssetHolder.GetAssetArrayCount("Menu_Car");
    }

    public GameObject GetMenu_Car(int index)
    {
        if (GameContext.MOBILE_VERSION)
        {
            return lwAssetHolder.GetArrayAssetElement<GameObject>("Menu_Car_iOS", index);
        }

        return lwAssetHolder.GetArrayAssetElement<GameObject>("Menu_Car", index);
    }

    public GameObject GetPlayable_Car(int index)
    {
        if (GameContext.MOBILE_VERSION)
        {
            return lwAssetHolder.GetArrayAssetElement<GameObject>("Playable_Car_iOS", index);
        }

        return lwAssetHolder.GetArrayAssetElement<GameObject>("Playable_Car", index);
    }

    /// <summary>
    /// Only car id 0 has a sticker list. Any other id logs an error and falls through to the final
    /// return null, and nStickerId indexes the chosen list.
    /// </summary>
    public StickerSet GetStickerSet(int nCarId, int nStickerId)
    {
        if(GameContext.MOBILE_VERSION)
        {
            switch(nCarId)
            {
                case 0:
                    return lwAssetHolder.GetArrayAssetElement<StickerSet>("Stickers_Car_iOS", nStickerId);

                default:
                    Debug.LogError("Invalid car id!");
                    break;
            }
        }
        else
        {
            switch(nCarId)
            {
                case 0:
                    return lwAssetHolder.GetArrayAssetElement<StickerSet>("Stickers_Car", nStickerId);

                default:
                    Debug.LogError("Invalid car id!");
                    break;
            }
        }

        return null;
    }

    public int GetBorder_PropsCount()
    {
        return lwAssetHolder.GetAssetArrayCount("Border_Props");
    }

    public GameObject GetBorder_Props(int index)
    {
        return lwAssetHolder.GetArrayAssetElement<GameObject>("Border_Props", index);
    }

    public int GetObstacleCount()
    {
        return lwAssetHolder.GetAssetArrayCount("Obstacles");
    }

    public GameObject GetObstacle(int index)
    {
        return lwAssetHolder.GetArrayAssetElement<GameObject>("Obstacles", index);
    }

    /// <summary>
    /// Adjusts the request instead of failing. A negative number returns null, a number past the
    /// end falls back to preset 0, and an empty array returns null. With 4 prefabs, 2 gives prefab
    /// 2 and 7 gives prefab 0. The result is null if the chosen prefab has no FF_ObstaclePreset
    /// component. The other single-index preset getters below follow the same rules.
    /// </summary>
    public FF_ObstaclePreset GetObstaclePreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_obstaclePresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_obstaclePresetPrefabArray.Length > 0)
                return m_obstaclePresetPrefabArray[nNumPreset].GetComponent<FF_ObstaclePreset>();
        }

        return null;
    }

    public int GetCollectibleCount()
    {
        return lwAssetHolder.GetAssetArrayCount("Collectibles");
    }

    public GameObject GetCollectible(int index)
    {
        return lwAssetHolder.GetArrayAssetElement<GameObject>("Collectibles", index);
    }

    public FF_CollectiblePreset GetCollectiblePreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_collectiblePresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_collectiblePresetPrefabArray.Length > 0)
                return m_collectiblePresetPrefabArray[nNumPreset].GetComponent<FF_CollectiblePreset>();
        }

        return null;
    }

    /// <summary>
    /// nCupID must be a valid index into sCup_Configs. The stored path goes through GetResourcePath
    /// before loading.
    /// </summary>
    public CupConfig GetCupConfig(int nCupID)
    {
        return LoadResource<CupConfig>(sCup_Configs[nCupID]);
    }

    /// <summary>
    /// Reads the keyed "RaceConfigRun" list through lwAssetHolder, unlike GetCupConfig, which loads
    /// from a stored path.
    /// </summary>
    public RaceConfig GetFreeRunConfig(int nFreeRunID)
    {
        return lwAssetHolder.GetArrayAssetElement<RaceConfig>("RaceConfigRun", nFreeRunID);
    }

    /// <summary>
    /// Fetches the "MaterialBox" asset and its MaterialBox component on every call. indexMat
    /// indexes decorMatArray, whose length GetMaterialTrackLength reports.
    /// </summary>
    public Material GetMaterialTrack(int indexMat)
    {
        return (lwAssetHolder.GetAsset<GameObject>("MaterialBox").GetComponent<MaterialBox>().decorMatArray[indexMat]);
    }

    public int GetMaterialTrackLength()
    {
        return lwAssetHolder.GetAsset<GameObject>("MaterialBox").GetComponent<MaterialBox>().decorMatArray.Length;
    }

    /// <summary>
    /// Returns null when GameContext.NO_CONFIG is set. Otherwise the TrackID value is the index
    /// into the platform's track config list.
    /// </summary>
    public GameObject GetTrackConfig(TrackID nTrackID)
    {
        if(GameContext.NO_CONFIG)
            return null;

        if (GameContext.MOBILE_VERSION)
        {
            return lwAssetHolder.GetArrayAssetElement<GameObject>("TrackConfigs_iOS", (int)nTrackID);
        }

        return lwAssetHolder.GetArrayAssetElement<GameObject>("TrackConfigs", (int)nTrackID);
    }

    /// <summary>
    /// The enum's integer value is the list index, so the order of the FF_ExplosionType values must
    /// match the order of the "Explosions" and "Explosions_iOS" lists. GetEnemy and GetShootPrefab
    /// use the same pattern.
    /// </summary>
    public GameObject GetExplosion(FF_ExplosionType explosionType)
    {
        int index = (int)explosionType;

        if (GameContext.MOBILE_VERSION)
        {
            return lwAssetHolder.GetArrayAssetElement<GameObject>("Explosions_iOS", index);
        }

        return lwAssetHolder.GetArrayAssetElement<GameObject>("Explosions", index);
    }

    public FF_EnemyPreset GetEnemyPreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_enemyPresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_enemyPresetPrefabArray.Length > 0)
                return m_enemyPresetPrefabArray[nNumPreset].GetComponent<FF_EnemyPreset>();
        }

        return null;
    }

    public FF_BossPreset GetBossPreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_bossPresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_bossPresetPrefabArray.Length > 0)
                return m_bossPresetPrefabArray[nNumPreset].GetComponent<FF_BossPreset>();
        }

        return null;
    }

    /// <summary>
    /// Flattens track and level into one index as track * 3 + level, so track 2, level 1 gives 7.
    /// Level 3 of track 0 also gives 3, the same index as level 0 of track 1. An index past the
    /// array falls back to preset 0.
    /// </summary>
    public FF_BossPreset GetBossPreset(int nNumTrack, int nLevel)
    {
        return GetBossPreset(nNumTrack * 3 + nLevel);
    }

    /// <summary>
    /// Unlike the other preset getters, this returns every FF_ShootPreset component on the chosen
    /// prefab, so one player preset can hold several shoot definitions.
    /// </summary>
    public FF_ShootPreset[] GetPlayerShootPreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_playerShootPresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_playerShootPresetPrefabArray.Length > 0)
                return m_playerShootPresetPrefabArray[nNumPreset].GetComponents<FF_ShootPreset>();
        }

        return null;
    }

    public FF_ShootPreset GetShootPreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_shootPresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_shootPresetPrefabArray.Length > 0)
                return m_shootPresetPrefabArray[nNumPreset].GetComponent<FF_ShootPreset>();
        }

        return null;
    }

    public FF_ShootPreset GetBossShootPreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_bossShootPresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_bossShootPresetPrefabArray.Length > 0)
                return m_bossShootPresetPrefabArray[nNumPreset].GetComponent<FF_ShootPreset>();
        }

        return null;
    }

    public FF_DifficultyPreset GetDifficultyPreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_difficultyPresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_difficultyPresetPrefabArray.Length > 0)
                return m_difficultyPresetPrefabArray[nNumPreset].GetComponent<FF_DifficultyPreset>();
        }

        return null;
    }

    public FF_TrackPreset GetTrackPreset(int nNumPreset)
    {
        if(nNumPreset >= 0)
        {
            if(nNumPreset >= m_trackPresetPrefabArray.Length)
                nNumPreset = 0;

            if(m_trackPresetPrefabArray.Length > 0)
                return m_trackPresetPrefabArray[nNumPreset].GetComponent<FF_TrackPreset>();
        }

        return null;
    }

    public GameObject GetEnemy(FF_EnemyType type)
    {
        int index = (int)type;

        if (GameContext.MOBILE_VERSION)
        {
            return lwAssetHolder.GetArrayAssetElement<GameObject>("Enemy_iOS", index);
        }

        return lwAssetHolder.GetArrayAssetElement<GameObject>("Enemy", index);
    }

    public GameObject GetShootPrefab(FF_ShootPrefab shootPrefab)
    {
        int index = (int)shootPrefab;

        return lwAssetHolder.GetArrayAssetElement<GameObject>("ShootPrefab", index);
    }

    /// <summary>
    /// Accepts only types 0 to 4. Any other value logs an error and returns null without calling
    /// lwAssetHolder.
    /// </summary>
    public GameObject GetTextEffectPrefab(int nType)
    {
        if(nType < 0 || nType >= 5)
        {
            Debug.LogError("GetTextEffectPrefab : Not good type " + nType);
            return null;
        }

        return lwAssetHolder.GetArrayAssetElement<GameObject>("TextEffects", nType);
    }

    public CarCustom GetCarCustom()
    {
        return (Resources.Load("CarCustom") as GameObject).GetComponent<CarCustom>();
    }

    public GameObject GetSplinterPrefab()
    {
        return lwAssetHolder.GetAsset<GameObject>("SplinterPrefab");
    }

    public GameObject GetSkidmarksPrefab()
    {
        return Resources.Load("Skidmarks/Skidmarks") as GameObject;
    }

    public PhysicMaterial GetWallMaterial()
    {
        return lwAssetHolder.GetAsset<PhysicMaterial>("WallMaterial");
    }

    public GameObject GetSmokeParticlesPrefab()
    {
        return lwAssetHolder.GetAsset<GameObject>("smokeParticlePrefab");
    }

    public int GetCarClipsArrayLength()
    {
        return lwAssetHolder.GetAssetArrayCount("CarClipArrayPrefab");
    }

    public GameObject GetProjShadowPrefab()
    {
        return lwAssetHolder.GetAsset<GameObject>("ProjShadowPrefab");
    }

    public GameObject GetHardShadowPrefab()
    {
        return lwAssetHolder.GetAsset<GameObject>("HardShadowPrefab");
    }

    public GameObject GetSoftShadowPrefab()
    {
        return lwAssetHolder.GetAsset<GameObject>("SoftShadowPrefab");
    }

    public GameObject GetAIPrefab()
    {
        return Resources.Load("AI_Base/AI_Base") as GameObject;
    }

    public GameObject GetFinishLine()
    {
        return Resources.Load("FinishLine/FinishLine") as GameObject;
    }

    public Material GetTankTruckBurnedMat()
    {
        return lwAssetHolder.GetAsset<Material>("TankTruckBurnedMat");
    }

    /// <summary>
    /// Both counts come from the lengths of the path arrays assigned on the component.
    /// </summary>
    public int GetCupCount()
    {
        return sCup_Configs.Length;
    }

    public int GetTrackCount()
    {
        return sFreeRun_Configs.Length;
    }

    /// <summary>
    /// Returns null when music is disabled, the array is unassigned or the index is out of range,
    /// so a caller may pass any index.
    /// </summary>
    public AudioClip GetAmbianceSound(int indexSound)
    {
        if(GameContext.NO_MUSIC || m_musicArray == null || indexSound < 0 || indexSound >= m_musicArray.Length)
            return null;

        return m_musicArray[indexSound];
    }

    /// <summary>
    /// Keeps this object alive across scene loads so the assets it references stay reachable from
    /// every scene.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Turns an "Assets/.../Resources/..." path into the form Resources.Load expects. A failed
    /// load, or an asset of another type, gives null through the as cast.
    /// </summary>
    T LoadResource<T>(string assetPath) where T:Object
    {
        return Resources.Load(GetResourcePath(assetPath), typeof(T)) as T;
    }
    
    string GetResourcePath(string assetPath)
    {
        // Captures everything after the last "Resources/" up to the last dot, so
        // "Assets/Data/Resources/Cups/Cup1.asset" becomes "Cups/Cup1". A path that does not start
        // with "Assets" or lacks a "Resources/" segment and an extension does not match, and the
        // method returns string.Empty.
        Match match = Regex.Match(assetPath, @"^Assets.+Resources\/(.+)\.");
        if (match.Success)
            return match.Groups[1].Value;
        return string.Empty;
    }

    /// <summary>
    /// Static accessor, used as AssetHolder.get() by other classes such as EntryPoint. It returns
    /// whatever GameSingleton.Instance.assetHolder holds.
    /// </summary>
    static public AssetHolder get()
    {
        return GameSingleton.Instance.assetHolder;
    }
}
