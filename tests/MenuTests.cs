/*
 * Tests for the menu scene, driven through HostTest: Start opens a scene, Run plays scripted steps
 * such as waits, clicks, key presses and typing, and the checks read scene objects, Context state
 * and printed output. Some tests call Start more than once, and a later start sees what an earlier
 * one left, such as a validated player name. The focus values checked on RootMenu follow the
 * menus: 0 for the root, 1 for Play, 2 for Records, 3 for Garage, 4 for Options and -1 for the
 * world map reached through Solo.
 */
using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
    [Fact]
    public void MenuStartBuildsCarsDecorAndTitle()
    {
        Start("Menu");
        Run("wait 3");
        RootMenu root = Find<RootMenu>("RootMenu");
        // After three seconds the car camera has to sit within 0.01 units of the first camera
        // anchor.
        Assert.True((root.m_carCamera.transform.position - root.m_carCamPosArray[0].position).magnitude < 0.01f);
        Run("wait 5");
        Transform location = root.m_CarLocation;
        // Of the three children, the Car1 clone at index 1 is inactive and has a WireFrame on its
        // Body, while the active car at index 0 has none.
        Assert.Equal(3, location.childCount);
        Assert.Equal("Car1(Clone)", location.GetChild(1).name);
        Assert.True(location.GetChild(0).gameObject.active);
        Assert.False(location.GetChild(1).gameObject.active);
        Assert.NotNull(location.GetChild(1).Find("Body").GetComponent<WireFrame>());
        Assert.Null(location.GetChild(0).Find("Body").GetComponent<WireFrame>());
        // Ground and Rocks end up on different shaders, so both shader names are pinned.
        Assert.Equal("Mobile/Diffuse", Find<Renderer>("Ground").sharedMaterials[0].shader.name);
        Assert.Equal("iPhone/Diffuse", Find<Renderer>("Rocks").sharedMaterials[0].shader.name);
        Assert.Null(GameObject.Find("PartnerLogo0"));
        // Exactly three LogoFlight plays by the eight-second mark; one more or one fewer fails.
        Assert.Equal(3, Count("plays once LogoFlight"));
        Assert.True(Printed("plays once LogoCrash") && Printed("plays ChangeCar"));
        // A hidden fader, an opaque Play button and a fully transparent Solo button mean the root
        // menu is showing and the Play submenu is not.
        Assert.False(root.m_Fader.renderer.enabled);
        Assert.Equal(1.0f, Find<UIButton>("PlayButton").color.a);
        Assert.Equal(0.0f, Find<UIButton>("SoloButton").color.a);
    }

    [Fact]
    public void PlayerNameIsAskedUntilANameIsGiven()
    {
        Start("Menu");
        Run("wait 8");
        Assert.Equal("New player", Find<SpriteText>("NameTitleText").Text);
        Assert.Equal("Enter your name", Find<SpriteText>("NameMessageText").Text);
        // Clicking OK with no text still closes the popup and plays Validate.
        Run("click NameOkButton", "wait 0.1");
        Assert.False(PlayerNameTextField.IsPopupOpened());
        Assert.True(Printed("plays once Validate"));

        Start("Menu");
        Run("wait 8");
        // The empty name from the first run was not kept as valid, so the next start asks again.
        Assert.True(PlayerNameTextField.IsPopupOpened());
        RootMenu root = Find<RootMenu>("RootMenu");
        Run("click PlayButton", "wait 1.2");
        // With the name popup open, clicking Play does not move focus off the root menu.
        Assert.Equal(0, root.nCurrentFocus);
        Run("type Ann", "click NameOkButton", "wait 0.1");
        Assert.Equal("Ann", Find<SpriteText>("PlayerNameText").Text);
        Run("click PlayButton", "wait 1.2");
        Assert.Equal(1, root.nCurrentFocus);

        Start("Menu");
        Run("wait 8");
        // Once "Ann" was accepted, a fresh start no longer opens the name popup.
        Assert.False(PlayerNameTextField.IsPopupOpened());
    }

    [Fact]
    public void MenusNavigateAndGoBack()
    {
        RootMenu root = StartNamedMenu();
        Assert.False(FF_ControlsPopup.IsPopupOpened());
        Assert.False(Find<Renderer>("MusicSlider").enabled || Find<Renderer>("FlightToggle").enabled);
        Run("click PlayButton", "wait 1.2");
        Assert.Equal(1, root.nCurrentFocus);
        Run("click SoloButton", "wait 0.2");
        // This call lands while the Solo transition is still running, so RootMenu refuses it and
        // prints the warning.
        root.PlayClicked(null);
        Assert.True(Printed("Warning: Already Transitioning PlayClicked"));
        Run("wait 2.2");
        Assert.Equal(-1, root.nCurrentFocus);
        // The world map view narrows the car camera to a 15 degree field of view, and Back
        // restores 35.
        Assert.Equal(15.0f, root.m_carCamera.fov);
        Assert.True(Find<Renderer>("WorldMap").enabled);
        Run("key Back", "wait 2.2");
        Assert.Equal(1, root.nCurrentFocus);
        Assert.Equal(35.0f, root.m_carCamera.fov);
        Run("key Back", "wait 1.2", "click RecordsButton", "wait 1.2");
        Assert.Equal(2, root.nCurrentFocus);
        Assert.True(Find<SpriteText>("RecordText0").renderer.enabled);
        Run("key Back", "wait 1.2", "click OptionsButton", "wait 1.2");
        Assert.Equal(4, root.nCurrentFocus);
        Assert.True(Find<Renderer>("MusicSlider").enabled && Find<Renderer>("FlightToggle").enabled);
        Run("key Back", "wait 1.2", "click GarageButton", "wait 1.2");
        Assert.Equal(3, root.nCurrentFocus);
        Assert.True(root.m_PlayerCars[0].transform.localPosition.y > 0.5f);
        // The car is hidden and a different car is selected while in the garage, so the checks
        // after Back show that leaving the garage resets both.
        root.m_PlayerCars[0].SetActiveRecursively(false);
        Context.selectedCar = 2;
        Run("key Back", "wait 1.2");
        Assert.Equal(0, root.nCurrentFocus);
        Assert.False(Find<SpriteText>("RecordText0").renderer.enabled);
        Assert.Equal(0, Context.selectedCar);
        Assert.True(root.m_PlayerCars[0].active);

        // Back closes the quit popup as a cancel, and the application does not quit.
        Run("click QuitButton", "wait 0.2");
        Assert.True(root.m_BuyPopup.IsPopupOpened);
        Run("key Back", "wait 1");
        Assert.False(root.m_BuyPopup.IsPopupOpened);
        Assert.False(Printed("Application.Quit"));
    }

    [Fact]
    public void QuitAsksThenQuits()
    {
        StartNamedMenu();
        // No closes the popup without quitting, so a second Quit click is needed to reach Yes.
        Run("click QuitButton", "wait 0.2", "click NoButton", "wait 1");
        Assert.False(Printed("Application.Quit"));
        Run("click QuitButton", "wait 0.2");
        Assert.Equal("Quit the game?", Find<SpriteText>("BuyPopupText").Text);
        Run("click YesButton", "wait 1");
        Assert.True(Printed("Application.Quit"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ReinitGivesANewSaveAndShowsIt()
    {
        RootMenu root = StartNamedMenu();
        // Each saved value is set away from its default so that the checks after the reset can
        // tell whether it was cleared.
        SaveData save = Context.GetSaveGame();
        save.fMusicVolume = 0.2f;
        save.bFlightUpDown = true;
        save.recordList.Add(12345);
        save.upgradePartList.Add(0);
        save.unlockedCarList.Add(1);
        Context.SetCurrentCarBrakeLightsId(3);
        Run("click OptionsButton", "wait 1.2", "click ReinitButton", "wait 0.5", "click YesButton", "wait 0.2");
        Assert.Equal("Progress erased.", Find<SpriteText>("BuyPopupText").Text);
        Assert.False(Context.IsPlayerNameValidated());
        Assert.Equal(0, Context.GetCurrentCarBrakeLightsId());
        Assert.Equal(1.0f, Find<UISlider>("MusicSlider").Value);
        Assert.Equal(0, Find<UIStateToggleBtn>("FlightToggle").StateNum);
        // After the reset the menus show the defaults: slider at 1, toggle in state 0, a zero
        // record, an empty name, car 1 locked, the first brake light material and no spoiler.
        Assert.Equal("0", Find<SpriteText>("RecordText0").Text);
        Assert.Equal("", Find<SpriteText>("PlayerNameText").Text);
        Assert.Equal("Locked", Find<UIButton>("CarButton1").Text);
        Assert.Equal("BrakeLights0", root.m_PlayerCars[0].transform.Find("BrakeLights").renderer.sharedMaterials[0].name);
        Assert.False(root.m_PlayerCars[0].transform.Find("Spoiler").gameObject.active);
    }

    [Fact]
    public void AndroidTypesTheNameOnTheKeyboardAndEscapeAsksToQuit()
    {
        Start("Menu", RuntimePlatform.Android);
        Run("wait 8");
        Assert.True(Printed("[keyboard] opened"));
        // On Android the name is typed on the keyboard opened at start, and Context keeps it once
        // OK is clicked.
        Run("type Ann\\n", "click NameOkButton", "wait 2");
        Assert.Equal("Ann", Context.GetPlayerName());
        // On Android, Escape opens the same quit question as the Quit button.
        Run("key Escape", "wait 0.2");
        Assert.Equal("Quit the game?", Find<SpriteText>("BuyPopupText").Text);
    }

    [Fact]
    public void MaterialModifierCopiesOncePerMaterialAndFiltersColour()
    {
        Start("TestCompat");
        Shader from = Shader.Find("Diffuse"), to = Shader.Find("Mobile/Diffuse");
        Material white = new Material(from), red = new Material(from), other = new Material(Shader.Find("Specular"));
        red.color = new Color(1, 0, 0);
        GameObject root = new GameObject("Root");
        GameObject child = new GameObject("Child");
        child.transform.parent = root.transform;
        // One white material is shared by both renderers, next to a red material and a Specular
        // one, to check sharing, the colour filter and the shader filter.
        root.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { white, other };
        child.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { white, red };

        MaterialModifier.InitDictionary();
        // The white colour filter leaves the red material on the child untouched.
        MaterialModifier.OptimiseMaterialShader(root.transform, from, to, Color.white);
        Assert.Same(red, child.GetComponent<Renderer>().sharedMaterials[1]);
        MaterialModifier.ReplaceMaterialShader(root.transform, from, to);
        MaterialModifier.DestroyDictionary();
        // After ReplaceMaterialShader both renderers hold the same copy of the shared white
        // material, the red one is changed as well, and the Specular one is left alone.
        Assert.Same(root.GetComponent<Renderer>().sharedMaterials[0], child.GetComponent<Renderer>().sharedMaterials[0]);
        Assert.Equal(to, child.GetComponent<Renderer>().sharedMaterials[1].shader);
        Assert.Same(other, root.GetComponent<Renderer>().sharedMaterials[1]);
        // The source material keeps its old shader, so the renderers were given copies and the
        // original was not edited.
        Assert.Equal(from, white.shader);
    }

    [Fact]
    public void CarZeroAndSavedCarsAreUnlockedAndTheCheatUnlocksAll()
    {
        Start("TestCompat");
        Context.InitSaveData();
        Context.GetSaveGame().unlockedCarList.Add(2);
        // Car 0 counts as unlocked without being in the list, car 2 is unlocked through the list,
        // and car 1 stays locked until the cheat flag is set.
        Assert.True(Context.IsCarUnlocked(0) && Context.IsCarUnlocked(2));
        Assert.False(Context.IsCarUnlocked(1));
        Context.m_bUnlockCheat = true;
        Assert.True(Context.IsCarUnlocked(1));
    }
}
