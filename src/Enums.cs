/// <summary>
/// Declares the game's enumerations. Some member names carry meaning at run time: Scenes.Setup adds
/// every SceneMode name as a level, each SFX name becomes a SoundBox child that GameContext finds
/// by name, and CheatCodes matches typed text against the CheatCodeType names.
/// </summary>
public enum SceneMode
{
    Invalid,
    Logo,
    Menu,
    Race,
    Loading,
    WorldMap,
    Intro,
    Outro,
    TestCompat
}

public enum SFX
{
    /// <summary>
    /// Renaming a member here also renames the SoundBox child built for it, and GetSfxSource looks
    /// that child up by the same name.
    /// </summary>
    Validate,
    Back,
    LogoFlight,
    LogoCrash,
    ChangeCar
}

public enum RaceMode
{
    FreeRun,
    Cup,
    Multi
}

public enum CheatCodeType
{
    /// <summary>
    /// Typed text is upper-cased before it is matched, so these names stay upper case with
    /// underscores.
    /// </summary>
    UNLOCK_ALL,
    HEART_BRAKELIGHTS,
    MENU_BKG,
    MENU_LIGHT0,
    MENU_LIGHT1,
    MENU_CAR,
    MENU_FOG,
    VERSION,
    SHOW_FPS
}

public enum BumperElements
{
    FIRE = 0,
    FORGET,
    AND,
    TITLE_ON,
    SUB_OFF,
    /// <summary>
    /// The explicit 5 is the same value SUB_ON would get after SUB_OFF (4), so the values run from
    /// 0 to 5 with no gap.
    /// </summary>
    SUB_ON = 5
}

public enum TrackID
{
}

public enum FF_ExplosionType
{
}

public enum FF_EnemyType
{
}

public enum FF_ShootPrefab
{
}
