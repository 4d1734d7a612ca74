// The engine's part that a game's editor data would hold: the assets the scripts load and the levels' scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds everything a level needs in code. Setup registers the level list, the level builder and
/// the assets, and BuildLevel then creates the objects of a level by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Setup appends the SceneMode names not already in this list, so Engine.Levels holds 11 names:
    /// these five, then Invalid, Loading, WorldMap, Intro, Outro and TestCompat.
    /// </summary>
    public static readonly string[] LevelNames = { "Boot", "Logo", "LogosPartner", "Menu", "Race" };

    public static void Setup()
    {
        List<string> levels = new List<string>(LevelNames);
        foreach (string sMode in Enum.GetNames(typeof(SceneMode)))
            if (!levels.Contains(sMode))
                levels.Add(sMode);
        Engine.Levels = levels.ToArray();
        Engine.LevelBuilder = BuildLevel;
        RegisterAssets();
    }

    // ----- Helpers
    static GameObject Go(string sName, Transform parent, float fX = 0, float fY = 0, float fZ = 0)
    {
        GameObject go = new GameObject(sName);
        // The parent is set before the local position, so the given coordinates are relative to
        // the parent. A null parent leaves the object at the root.
        if (parent != null)
            go.transform.parent = parent;
        go.transform.localPosition = new Vector3(fX, fY, fZ);
        return go;
    }

    static Material Mat(string sName, string sShader, Color color)
    {
        // The shader is looked up by its name.
        Material mat = new Material(Shader.Find(sShader));
        mat.name = sName;
        mat.color = color;
        return mat;
    }

    static MeshRenderer Mesh(string sName, Transform parent, params Material[] materials)
    {
        MeshRenderer rd = Go(sName, parent).AddComponent<MeshRenderer>();
        // The materials keep the order they were passed in, and passing none leaves an empty
        // array.
        rd.sharedMaterials = materials;
        return rd;
    }

    static T Sprite<T>(string sName, Transform parent, float fX = 0, float fY = 0) where T : Component
    {
        return Go(sName, parent, fX, fY).AddComponent<T>();
    }

    static UIButton Button(string sName, Transform parent, MonoBehaviour script, string sMethod)
    {
        UIButton btn = Sprite<UIButton>(sName, parent);
        // The button calls sMethod by name on the given script. The menu buttons are built with a
        // null script.
        btn.scriptWithMethodToInvoke = script;
        btn.methodToInvoke = sMethod;
        return btn;
    }

    static AudioClip Clip(string sName)
    {
        AudioClip clip = new AudioClip();
        clip.name = sName;
        return clip;
    }

    static EntryPoint Entry(SceneMode mode)
    {
        EntryPoint entry = Go("EntryPoint", null).AddComponent<EntryPoint>();
        entry.sceneMode = mode;
        return entry;
    }

    // ----- Assets (prefabs): not in the scene, kept across levels
    public static void RegisterAssets()
    {
        // The flag is cleared in finally even if building throws, so objects that levels build
        // later are never created while it is on.
        Engine.AssetMode = true;
        try
        {
            GameObject[] menuCars = new GameObject[3];
            GameObject[] playableCars = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                menuCars[i] = BuildMenuCar(i);
                playableCars[i] = Go("PlayableCar" + i, null);
            }

            GameObject soundBox = Go("SoundBox", null);
            // Makes one SoundBox child per SFX member, with an AudioSource whose clip has the same
            // name. GameContext finds these children by exactly these names.
            foreach (string sSfx in Enum.GetNames(typeof(SFX)))
                Go(sSfx, soundBox.transform).AddComponent<AudioSource>().clip = Clip(sSfx);

            GameObject singleton = Go("GameSingleton", null);
            singleton.AddComponent<GameSingleton>();
            singleton.AddComponent<GameContext>();
            singleton.AddComponent<AudioSource>();
            AssetHolder assetHolder = singleton.AddComponent<AssetHolder>();
            assetHolder.m_musicArray = new AudioClip[] { Clip("Ambiance0"), Clip("Ambiance1"), Clip("Ambiance2"), Clip("Ambiance3") };
            // The empty arrays let code that reads the holder see zero entries instead of null.
            assetHolder.m_obstaclePresetPrefabArray = new GameObject[0];
            assetHolder.m_collectiblePresetPrefabArray = new GameObject[0];
            assetHolder.m_enemyPresetPrefabArray = new GameObject[0];
            assetHolder.m_bossPresetPrefabArray = new GameObject[0];
            assetHolder.m_playerShootPresetPrefabArray = new GameObject[0];
            assetHolder.m_shootPresetPrefabArray = new GameObject[0];
            assetHolder.m_bossShootPresetPrefabArray = new GameObject[0];
            assetHolder.m_difficultyPresetPrefabArray = new GameObject[0];
            assetHolder.m_trackPresetPrefabArray = new GameObject[0];
            assetHolder.sCup_Configs = new string[0];
            assetHolder.sFreeRun_Configs = new string[0];
            lwAssetHolder holder = singleton.AddComponent<lwAssetHolder>();
            // The iOS entries share the same car arrays, so both names give the same objects.
            holder.m_assetArrays = new lwAssetHolder.AssetArray[]
            {
                new lwAssetHolder.AssetArray { name = "Menu_Car", assets = menuCars },
                new lwAssetHolder.AssetArray { name = "Playable_Car", assets = playableCars },
                new lwAssetHolder.AssetArray { name = "Menu_Car_iOS", assets = menuCars },
                new lwAssetHolder.AssetArray { name = "Playable_Car_iOS", assets = playableCars },
                new lwAssetHolder.AssetArray { name = "SoundBox", assets = new UnityEngine.Object[] { soundBox } },
            };
            Engine.RegisterAsset("GameSingleton", singleton);

            Engine.RegisterAsset("GUI/Loading", Go("Loading", null).AddComponent<Loading>().gameObject);

            GameObject network = Go("UDPNetwork", null);
            network.AddComponent<UDPConnection>();
            network.AddComponent<NetRcpMsg>();
            Engine.RegisterAsset("Network/UDPNetwork", network);

            CarCustom carCustom = Go("CarCustom", null).AddComponent<CarCustom>();
            // Makes six brake-light materials, BrakeLights0 to BrakeLights5, all white with the
            // self-illumin shader.
            carCustom.m_brakeLightsMatArray = new Material[6];
            for (int i = 0; i < 6; i++)
                carCustom.m_brakeLightsMatArray[i] = Mat("BrakeLights" + i, "Self-Illumin/Diffuse", Color.white);
            Engine.RegisterAsset("CarCustom", carCustom.gameObject);
        }
        finally
        {
            Engine.AssetMode = false;
        }
    }

    static GameObject BuildMenuCar(int nCar)
    {
        GameObject car = Go("Car" + nCar, null);
        // The body colour changes with the index: car 0 is (0, 0.5, 1) and car 2 is (0.4, 0.5, 1).
        Mesh("Body", car.transform, Mat("CarBody" + nCar, "Specular", new Color(0.2f * nCar, 0.5f, 1.0f)));
        lwCar_Custom custom = car.AddComponent<lwCar_Custom>();
        // The brake-light renderer gets its own new material named BrakeLights0, separate from the
        // six made for CarCustom.
        custom.m_brakeLightsRenderer = Mesh("BrakeLights", car.transform, Mat("BrakeLights0", "Self-Illumin/Diffuse", Color.white));
        car.AddComponent<lwCar_Upgrades>().m_upgradePartArray = new GameObject[] { Mesh("Spoiler", car.transform, Mat("Spoiler", "Diffuse", Color.white)).gameObject };
        car.AddComponent<FF_FlyingCar>();
        Go("Headlight", car.transform).AddComponent<Light>();
        return car;
    }

    // ----- Levels
    public static void BuildLevel(string sName)
    {
        // Logo adds a start button that calls LaunchStartGame on its EntryPoint. Any name not
        // listed here, such as Race, is parsed as a SceneMode, and a name that is not a member
        // makes Enum.Parse throw.
        switch (sName)
        {
            case "Boot":
                Go("Downloader", null).AddComponent<lwDownloadObb>();
                break;
            case "Logo":
                EntryPoint entry = Entry(SceneMode.Logo);
                Button("StartButton", null, entry, "LaunchStartGame");
                break;
            case "LogosPartner":
                Entry(SceneMode.Logo);
                break;
            case "Menu":
                BuildMenu();
                break;
            default:
                Entry((SceneMode)Enum.Parse(typeof(SceneMode), sName));
                break;
        }
    }

    static void BuildMenu()
    {
        Entry(SceneMode.Menu);

        Camera carCamera = Go("CarCamera", null).AddComponent<Camera>();
        carCamera.fov = 35.0f;
        // The GUI camera sits at z -10 and clears only depth, so it draws on top of the car
        // camera's image.
        Camera guiCamera = Go("GUICamera", null, 0, 0, -10).AddComponent<Camera>();
        guiCamera.clearFlags = CameraClearFlags.Depth;
        UIManager uiManager = Go("UIManager", null).AddComponent<UIManager>();

        RootMenu root = Go("RootMenu", null, 2, 0, 20).AddComponent<RootMenu>();
        Transform rootTr = root.transform;

        // Menus: 0 play, 1 solo, 2 records, 3 car, 4 options, 5 multi
        string[][] menuDefs =
        {
            new string[] { "PlayMenu", "PlayButton:PlayClicked", "MultiButton:MultiClicked", "GarageButton:GarageClicked", "RecordsButton:RecordsClicked", "OptionsButton:OptionClicked", "QuitButton:QuitGame" },
            new string[] { "SoloMenu", "SoloButton:SoloClicked", "RaceButton:StartRace", "SoloBackButton:BackToTitleClicked" },
            new string[] { "RecordsMenu", "RecordsBackButton:BackToTitleClicked" },
            new string[] { "CarMenu", "CarBackButton:BackToTitleClicked" },
            new string[] { "OptionsMenu", "ReinitButton:ReinitClicked", "OptionsBackButton:BackToTitleClicked" },
            new string[] { "MultiMenu", "HostButton:HostClicked", "JoinButton:JoinClicked", "MultiBackButton:BackToTitleClicked" },
        };
        root.m_MenuArray = new Menu[menuDefs.Length];
        for (int i = 0; i < menuDefs.Length; i++)
        {
            Menu menu = Go(menuDefs[i][0], rootTr).AddComponent<Menu>();
            menu.m_ButtonArray = new UIButton[menuDefs[i].Length - 1];
            for (int b = 1; b < menuDefs[i].Length; b++)
            {
                string[] def = menuDefs[i][b].Split(':');
                menu.m_ButtonArray[b - 1] = Button(def[0], menu.transform, null, def[1]);
                // Buttons are stacked downwards: the first at y -1, the second at -2 and so on.
                menu.m_ButtonArray[b - 1].transform.localPosition = new Vector3(0, -b, 0);
            }
            root.m_MenuArray[i] = menu;
        }
        Menu options = root.m_MenuArray[4];
        options.m_musicSlider = Sprite<UISlider>("MusicSlider", options.transform);
        options.m_soundSlider = Sprite<UISlider>("SoundSlider", options.transform);
        options.m_flightUpDownToggle = Sprite<UIStateToggleBtn>("FlightToggle", options.transform);
        root.m_optionLeftMenuTr = Go("OptionsLeft", options.transform, 0, 0, 1).transform;
        // Index 5 of the play menu is QuitButton, so reordering PlayMenu's buttons changes which
        // button this is.
        root.iPhoneQuit = root.m_MenuArray[0].m_ButtonArray[5].transform;

        // Bumper (title logo)
        root.m_Bumper = Go("Bumper", null, 0, 10, 20).transform;
        string[] bumperNames = { "BumperFire", "BumperForget", "BumperAnd", "BumperFireForgetOn", "BumperSubtitle" };
        for (int i = 0; i < bumperNames.Length; i++)
            Mesh(bumperNames[i], root.m_Bumper, Mat(bumperNames[i], "Transparent/Diffuse", Color.white)).transform.localPosition = new Vector3(i - 2, 0, 0);
        Sprite<PackedSprite>("BumperSubtitleOn", root.m_Bumper, 0, -1);

        root.m_Fader = Sprite<PackedSprite>("Fader", null);
        root.m_CarLocation = Go("CarLocation", null).transform;

        Transform poses = Go("CamPoses", null).transform;
        root.m_carCamPosArray = new Transform[13];
        // Twelve car camera poses at x = 0.5i - 3, which runs from -3 for i = 0 to 2.5 for i = 11,
        // all at height 1.5 and z -6. Slot 12 is the map view, placed high and tilted 60 degrees
        // down.
        for (int i = 0; i < 12; i++)
            root.m_carCamPosArray[i] = Go("CamPos" + i, poses, 0.5f * i - 3.0f, 1.5f, -6.0f).transform;
        root.m_carCamPosArray[12] = Go("CamPosMap", poses, 0, 30, -10).transform;
        root.m_carCamPosArray[12].localRotation = Quaternion.Euler(60, 0, 0);
        root.m_carCamera = carCamera;
        root.m_guiCamera = guiCamera;

        BottomBar bottomBar = Go("BottomBar", null, 0, -10, 10).AddComponent<BottomBar>();
        bottomBar.m_carButtonArray = new UIButton[3];
        for (int i = 0; i < 3; i++)
            bottomBar.m_carButtonArray[i] = Button("CarButton" + i, bottomBar.transform, null, "");
        root.m_BottomBar = bottomBar;

        BuyPopup buyPopup = Go("BuyPopup", null, 0, 0, 5).AddComponent<BuyPopup>();
        buyPopup.m_messageText = Sprite<SpriteText>("BuyPopupText", buyPopup.transform);
        buyPopup.m_yesButton = Button("YesButton", buyPopup.transform, buyPopup, "Confirm");
        buyPopup.m_noButton = Button("NoButton", buyPopup.transform, buyPopup, "Cancel");
        root.m_BuyPopup = buyPopup;

        RecordsPopup records = Go("RecordsPopup", null).AddComponent<RecordsPopup>();
        records.m_recordTextArray = new SpriteText[3];
        for (int i = 0; i < 3; i++)
            records.m_recordTextArray[i] = Sprite<SpriteText>("RecordText" + i, records.transform, 0, -i);
        root.m_RecordPopup = records;

        root.m_MoneyBar = Go("MoneyBar", null).AddComponent<MoneyBar>();
        root.m_StarBar = Go("StarBar", null).AddComponent<StarBar>();
        root.m_StarBar.m_starCountText = Sprite<SpriteText>("StarCountText", root.m_StarBar.transform);
        root.m_PlayerTitleBar = Go("PlayerTitleBar", null).AddComponent<PlayerTitleBar>();

        root.m_playerPanelTr = Go("PlayerPanel", null, 0, 5, 10).transform;
        root.m_playerNameText = Sprite<SpriteText>("PlayerNameText", root.m_playerPanelTr);
        root.m_playerPointsText = Sprite<SpriteText>("PlayerPointsText", root.m_playerPanelTr, 0, -1);
        root.m_playerStarCountText = Sprite<SpriteText>("PlayerStarCountText", root.m_playerPanelTr, 0, -2);
        root.m_versionText = Sprite<SpriteText>("VersionText", null, 10, -5);

        root.m_goPartnerLogoArray = new GameObject[] { Mesh("PartnerLogo0", null).gameObject, Mesh("PartnerLogo1", null).gameObject };

        GameObject decor = Go("Decor", null);
        Mesh("Ground", decor.transform, Mat("Ground", "Specular", Color.white), Mat("Road", "Diffuse", Color.white));
        Mesh("Rocks", decor.transform, Mat("Rocks", "Diffuse", new Color(0.5f, 0.5f, 0.5f)), Mat("Cliff", "Bumped Diffuse", Color.white));
        Transform lights = Go("Lights", decor.transform).transform;
        Go("Light", lights).AddComponent<Light>();
        Go("WorldMapLight", lights).AddComponent<Light>();
        root.m_decorObj = decor;
        root.m_decorTr = decor.transform;
        root.m_bkgObj = Mesh("Background", null, Mat("Sky", "Diffuse", Color.white)).gameObject;
        root.m_iOSDisableObjArray = new GameObject[] { Mesh("Fog0", null).gameObject, Mesh("Fog1", null).gameObject };
        root.m_carPointLight = Go("CarPointLight", null, 0, 3, 0).AddComponent<Light>();

        PlayerNameTextField namePopup = Go("NamePopup", null, 0, 0, 5).AddComponent<PlayerNameTextField>();
        namePopup.m_titleText = Sprite<SpriteText>("NameTitleText", namePopup.transform);
        namePopup.m_messageText = Sprite<SpriteText>("NameMessageText", namePopup.transform, 0, -1);
        namePopup.m_textField = Sprite<UITextField>("NameTextField", namePopup.transform, 0, -2);
        Button("NameOkButton", namePopup.transform, namePopup, "OnOk");

        FF_ControlsPopup controls = Go("ControlsPopup", null, 0, 0, 5).AddComponent<FF_ControlsPopup>();
        Sprite<PackedSprite>("ControlsPicture", controls.transform);
        Button("ControlsOkButton", controls.transform, controls, "OnValidation");
        // The controls popup is deactivated right away, so it starts closed.
        controls.gameObject.SetActiveRecursively(false);

        Mesh("WorldMap", null, Mat("WorldMap", "Diffuse", Color.white)).gameObject.AddComponent<WorldMap>();

        // Free edition popup and its menu button
        Freemium freemium = Go("Freemium", null).AddComponent<Freemium>();
        freemium.m_trPopup = Go("FreemiumPopup", freemium.transform).transform;
        Sprite<SpriteText>("FreemiumText", freemium.m_trPopup);
        freemium.m_buyBtn = Button("FreemiumBuyButton", freemium.m_trPopup, freemium, "OnConfirm");
        freemium.m_restoreBtn = Button("FreemiumRestoreButton", freemium.m_trPopup, freemium, "OnRestore");
        freemium.m_closeBtn = Button("FreemiumCloseButton", freemium.m_trPopup, freemium, "Close");
        // Hides only the renderers under the popup. The menu button is made afterwards as a child
        // of Freemium, not of the popup, so it stays visible.
        lwUtils.SetRendererRecursively(freemium.m_trPopup, false);
        freemium.m_menuBtn = Button("FreemiumMenuButton", freemium.transform, freemium, "OnMenu");
        freemium.m_menuBtn.transform.localPosition = new Vector3(220, 0, 0);
        freemium.m_menuFxSpriteArray = new PackedSprite[] { Sprite<PackedSprite>("FreemiumFx0", freemium.m_menuBtn.transform), Sprite<PackedSprite>("FreemiumFx1", freemium.m_menuBtn.transform) };
        // The rotation speeds pair with the fx sprites by index: the first turns at 90 and the
        // second at -45.
        freemium.m_fRotSpeedFxArray = new float[] { 90.0f, -45.0f };
        freemium.m_freemiumCam = Go("FreemiumCamera", freemium.transform).AddComponent<Camera>();
        freemium.m_freemiumCam.enabled = false;

        // Both the GUI camera and the freemium camera are given to the UI manager, the second one
        // while it is still disabled.
        uiManager.uiCameras = new EZCamSettings[] { new EZCamSettings { camera = guiCamera }, new EZCamSettings { camera = freemium.m_freemiumCam } };
    }
}
