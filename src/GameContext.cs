/*
 * Keeps the game's shared state on the GameSingleton object. Awake derives the platform flags and
 * the music source. InitSaveData loads SaveData from XML once, and every setter writes the whole
 * save back at once. Sound effects come from a SoundBox that is instantiated the first time one is
 * played. The mobile keyboard follows the player-name popup through IsMobileKeyboardTriggered,
 * OpenMobileKeyboard and UpdateMobileKeyboard.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The game's shared state on the GameSingleton: build flags, the save, the menu state, audio,
/// network references and the mobile keyboard.
/// </summary>
public class GameContext : MonoBehaviour
{
    // This build is the free edition.
    public const bool FREEMIUM_VERSION = true;

    /// <summary>
    /// These flags are static so any code can read them without holding the instance. Awake sets
    /// the four platform flags, and the rest keep these values unless code changes them.
    /// </summary>
    public static bool ANDROID_VERSION = false;
    public static bool IPHONE_VERSION = false;
    public static bool IPHONE_PLATFORM = false;
    public static bool MOBILE_VERSION = false;
    public static bool LIMITED_VERSION = false;
    public static bool JOURNALIST_VERSION = false;
    public static bool SHOW_FPS = false;
    public static bool LOW_PLATFORM = false;
    public static bool IPAD3_PLATFORM = false;
    public static bool IPHONE4_PLATFORM = false;
    public static bool MASTER_VERSION = false;
    public static bool NO_SFX = false;
    public static bool NO_MUSIC = false;
    public static bool NO_CONFIG = false;

    // Placeholders: the real ids are not known here.
    public static string VERSION = "1.0.0";
    public static string CHARTBOOST_APPID = "chartboost-app-id";
    public static string CHARTBOOST_SIGNATURE = "chartboost-signature";
    public static string ADMOB_PUBLISHERID = "admob-publisher-id";
    public static string INAPP_PRODUCTID = "full-version-product-id";
    public static string IPHONE_APPID = "iphone-app-id";
    public static string IPAD_APPID = "ipad-app-id";
    public static string FREEMIUM_APPID = "freemium-app-id";

    // -----
    public bool m_bIsFirstStartMenu = true;
    public bool m_bGetToCorrectRaceMenu = false;
    public bool m_bShowRatePopup = false;
    public bool m_bUnlockCheat = false;
    public RaceMode raceMode = RaceMode.FreeRun;
    public CheatCodes m_cheatCodes = new CheatCodes();

    // -----
    public GameObject NetworkPrefabInstance;
    public NetRcpMsg netRcpMsg;

    SaveData m_saveData = null;
    AudioSource m_musicSource;
    GameObject m_soundBox;
    TouchScreenKeyboard m_keyboard;

    void Awake()
    {
        ANDROID_VERSION = Application.platform == RuntimePlatform.Android;
        IPHONE_VERSION = Application.platform == RuntimePlatform.IPhonePlayer;
        // IPHONE_PLATFORM simply mirrors IPHONE_VERSION, and MOBILE_VERSION is set when either
        // mobile flag is set.
        IPHONE_PLATFORM = IPHONE_VERSION;
        MOBILE_VERSION = ANDROID_VERSION || IPHONE_VERSION;

        // Music plays on the AudioSource on this object. One is added when none exists, so
        // PlayAmbiance always has a source.
        m_musicSource = GetComponent<AudioSource>();
        if (m_musicSource == null)
            m_musicSource = gameObject.AddComponent<AudioSource>();
    }

    void Update()
    {
        // Cheat-code typing is checked once per frame from here.
        m_cheatCodes.Update();
    }

    // ----- Free edition
    public static bool IsFreemiumActivated()
    {
        // The key defaults to 0, so the free edition stays active until
        // SetFreemiumActivation(false) stores 1.
        return FREEMIUM_VERSION && PlayerPrefs.GetInt("FreemiumBought", 0) == 0;
    }

    public static void SetFreemiumActivation(bool bActivated)
    {
        // This stores the inverse of the flag: true writes 0 and false writes 1, which matches the
        // reading in IsFreemiumActivated.
        PlayerPrefs.SetInt("FreemiumBought", bActivated ? 0 : 1);
    }

    // ----- Save
    static string SaveFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "SaveData.xml"); }
    }

    /// <summary>
    /// Loads only once; later calls keep the data already in memory. When no file exists, defaults
    /// are used and nothing is written until the first setter runs. A broken file makes the XML
    /// deserializer throw, and this method does not catch it.
    /// </summary>
    public void InitSaveData()
    {
        if (m_saveData != null)
            return;

        if (File.Exists(SaveFilePath))
        {
            using (FileStream stream = File.OpenRead(SaveFilePath))
                m_saveData = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(stream);
        }
        else
        {
            m_saveData = new SaveData();
        }
    }

    public bool IsSaveDataLoaded()
    {
        return m_saveData != null;
    }

    public SaveData GetSaveGame()
    {
        return m_saveData;
    }

    /// <summary>
    /// The folder is created first, since the file cannot be opened otherwise. The file is
    /// overwritten, not appended to, and written in UTF-8.
    /// </summary>
    void WriteSaveData()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (StreamWriter writer = new StreamWriter(SaveFilePath, false, Encoding.UTF8))
            new XmlSerializer(typeof(SaveData)).Serialize(writer, m_saveData);
    }

    /// <summary>
    /// Replaces the save with defaults and writes it at once, so the reset persists even if nothing
    /// else changes.
    /// </summary>
    public void Reinitialize()
    {
        m_saveData = new SaveData();
        WriteSaveData();
    }

    // ----- Player
    public bool IsPlayerNameValidated()
    {
        // m_saveData stays null until InitSaveData runs, so these player and car accessors need
        // that call first.
        return m_saveData.playerData.bValidateName;
    }

    public void ValidatePlayerName()
    {
        m_saveData.playerData.bValidateName = true;
        WriteSaveData();
    }

    public void SetPlayerName(string sName)
    {
        m_saveData.playerData.sPlayerName = sName;
        WriteSaveData();
    }

    public string GetPlayerName()
    {
        return m_saveData.playerData.sPlayerName;
    }

    public int GetPlayerTotalPoints()
    {
        return m_saveData.playerData.nTotalPoints;
    }

    public int GetPlayerStarCount()
    {
        return m_saveData.playerData.nStarCount;
    }

    // Digits grouped by thousands: 12345 gives "12 345".
    public static string ValToScore(int nValue)
    {
        // The "0" in the format prints zero as "0", and a minus sign keeps its grouping: -1234
        // gives "-1 234".
        return nValue.ToString("#,0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = " " });
    }

    // ----- Cars
    public int selectedCar
    {
        get { return m_saveData.nSelectedCar; }
        set
        {
            m_saveData.nSelectedCar = value;
            WriteSaveData();
        }
    }

    public bool IsCarUnlocked(int nCarId)
    {
        // Car 0 is always unlocked, and the unlock cheat opens every car without changing the
        // save.
        return nCarId == 0 || m_bUnlockCheat || m_saveData.unlockedCarList.Contains(nCarId);
    }

    public int GetCurrentCarBrakeLightsId()
    {
        int nCar = selectedCar;
        // The list is indexed by car id, and a missing entry counts as 0. With selectedCar 2 and a
        // list of [3], the result is 0.
        return nCar < m_saveData.brakeLightsList.Count ? m_saveData.brakeLightsList[nCar] : 0;
    }

    public void SetCurrentCarBrakeLightsId(int nId)
    {
        int nCar = selectedCar;
        // Pads the list with zeros up to the selected car. With car 2 and an empty list, setting
        // id 4 gives [0, 0, 4].
        while (m_saveData.brakeLightsList.Count <= nCar)
            m_saveData.brakeLightsList.Add(0);
        m_saveData.brakeLightsList[nCar] = nId;
        WriteSaveData();
    }

    // ----- Audio
    public void PlayAmbiance(AudioClip clip)
    {
        // A null clip stops the music instead of playing nothing.
        if (clip == null)
        {
            m_musicSource.Stop();
            return;
        }
        m_musicSource.clip = clip;
        m_musicSource.loop = true;
        m_musicSource.Play();
    }

    AudioSource GetSfxSource(SFX sfx)
    {
        // The SoundBox prefab is instantiated only the first time and parented to this object, so
        // it stays with the singleton. If the asset holder has no SoundBox, the method returns
        // null and no sound plays.
        if (m_soundBox == null)
        {
            GameObject prefab = AssetHolder.get().GetSoundBox();
            if (prefab == null)
                return null;
            m_soundBox = Instantiate(prefab);
            m_soundBox.transform.parent = transform;
        }
        Transform tr = m_soundBox.transform.Find(sfx.ToString());
        // Each child carries the name of its SFX member. A missing child gives null, and both play
        // methods ignore a null result.
        return tr != null ? tr.GetComponent<AudioSource>() : null;
    }

    public void PlaySFX(SFX sfx)
    {
        AudioSource source = GetSfxSource(sfx);
        if (source != null)
            source.Play();
    }

    public void PlayOneShotSFX(SFX sfx)
    {
        AudioSource source = GetSfxSource(sfx);
        // PlayOneShot lets repeated sounds overlap, whereas PlaySFX restarts the source's single
        // clip.
        if (source != null)
            source.PlayOneShot(source.clip);
    }

    // ----- Network
    public void DestroyNetworkObject()
    {
        // Both references are cleared even when there was no instance, so later null checks see no
        // network.
        if (NetworkPrefabInstance != null)
            Destroy(NetworkPrefabInstance);
        NetworkPrefabInstance = null;
        netRcpMsg = null;
    }

    public void DestroyConcurrentData()
    {
        netRcpMsg = null;
    }

    public void Application_LoadLevel(string sLevel)
    {
        Application.LoadLevel(sLevel);
    }

    // ----- Mobile keyboard
    public bool IsMobileKeyboardTriggered()
    {
        // True only while the name popup is open and no keyboard has been opened yet, so the
        // caller opens the keyboard once.
        return PlayerNameTextField.IsPopupOpened() && m_keyboard == null;
    }

    public void OpenMobileKeyboard()
    {
        // The keyboard starts with the text already in the field.
        m_keyboard = TouchScreenKeyboard.Open(PlayerNameTextField.GetInstance().m_textField.text);
    }

    public void UpdateMobileKeyboard()
    {
        if (m_keyboard == null)
            return;

        // While the popup is open, the keyboard's text is copied into the field every call. Once
        // the popup closes, the keyboard is dropped, so the next time the popup opens it triggers
        // a new one.
        if (PlayerNameTextField.IsPopupOpened())
            PlayerNameTextField.GetInstance().m_textField.text = m_keyboard.text;
        else
            m_keyboard = null;
    }

    // On Android, the back key on the play menu asks to quit.
    public void BackAndroidButton(RootMenu rootMenu, IUIObject obj)
    {
        // Quitting needs all of these: Android, Escape pressed this frame, focus on menu 0 (the
        // play menu) and no menu transition running.
        if (ANDROID_VERSION && Input.GetKeyDown(KeyCode.Escape) && rootMenu.nCurrentFocus == 0 && !rootMenu.IsTransitionning())
            rootMenu.QuitGame(obj);
    }
}
