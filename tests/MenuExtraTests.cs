/*
 * Runs menu features through the host on a menu whose player is already named: typed cheat codes,
 * starting a race or a hosted multiplayer race on a UDP port, leaving multiplayer for the garage,
 * camera drag and idle orbit, garage camera poses, the player panel and star bar, and removing a
 * cheat callback.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class MenuExtraTests : HostTest
{
    [Fact]
    public void CheatCodesToggleMenuParts()
    {
        RootMenu root = StartNamedMenu();
        // The code is typed in two commands, so the test expects it to be matched across more than
        // one typed chunk.
        Run("type unlo", "type ck_all");
        Assert.Equal("Car 2", Find<UIButton>("CarButton1").Text);
        // Typing it again in capitals turns the unlock off, so matching ignores case and each
        // match toggles.
        Run("type UNLOCK_ALL");
        Assert.Equal("Locked", Find<UIButton>("CarButton1").Text);

        // The chosen brake lights id 2 must come back when the cheat is typed a second time, after
        // it showed BrakeLights5.
        Context.SetCurrentCarBrakeLightsId(2);
        Run("type heart_brakelights");
        Transform brakeLights = root.m_PlayerCars[0].transform.Find("BrakeLights");
        Assert.Equal("BrakeLights5", brakeLights.GetComponent<Renderer>().sharedMaterials[0].name);
        Run("type heart_brakelights");
        Assert.Equal(2, Context.GetCurrentCarBrakeLightsId());

        GameObject light = root.m_decorObj.transform.Find("Lights/WorldMapLight").gameObject;
        Run("type menu_light1");
        Assert.False(light.active);
        Run("type menu_car");
        Assert.False(root.m_PlayerCars[0].active);
        Run("type menu_fog", "type version");
        Assert.False(root.m_iOSDisableObjArray[0].active);
        Assert.True(root.m_versionText.gameObject.active);
        // Removing the background also switches the car camera to a skybox clear and destroys the
        // decor object by the next 0.1 second.
        Run("type menu_bkg", "wait 0.1");
        Assert.False(root.m_bkgObj.active);
        Assert.Equal(CameraClearFlags.Skybox, root.m_carCamera.clearFlags);
        Assert.Null(root.m_decorObj);
        Run("type menu_car", "type show_fps");
        Assert.False(root.m_PlayerCars[0].active);
        Assert.Null(root.GetComponent<FPS>());

        // In the Race level the unlock code is expected to leave m_bUnlockCheat off.
        Run("load Race", "wait 0.1", "type unlock_all", "wait 0.1");
        Assert.False(Context.m_bUnlockCheat);
    }

    [Fact]
    public void RaceStartLoadsTheRaceOrHostsAMultiplayerRace()
    {
        RootMenu root = StartNamedMenu();
        Context.raceMode = RaceMode.Multi;
        Run("click PlayButton", "wait 1.2", "click RaceButton", "wait 1.5");
        UDPConnection udp = Context.NetworkPrefabInstance.GetComponent<UDPConnection>();
        // Binding a second socket to the same loopback port throws while the hosted race holds it,
        // which shows the port is open.
        Assert.Throws<SocketException>(() => new UdpClient(new IPEndPoint(IPAddress.Loopback, udp.m_nPort)));
        Assert.Same(Context.transform, udp.transform.parent);
        Assert.NotNull(Context.netRcpMsg);
        Assert.False(Printed("Loaded level Race"));

        // Started by hand so the test can check the waiting text and then cancel with the No
        // button.
        root.StartCoroutine(root.StartWaitingForOtherPlayer(udp));
        Run("wait 0.1");
        Assert.Equal("Waiting for the other player...", Find<SpriteText>("BuyPopupText").Text);
        Run("click NoButton", "wait 0.1");
        // After the cancel the port is free again, so binding succeeds and the client is closed at
        // once.
        new UdpClient(new IPEndPoint(IPAddress.Loopback, udp.m_nPort)).Close();
        Assert.Null(Context.NetworkPrefabInstance);
        Assert.Null(Context.netRcpMsg);

        // A free run fades first and loads the Race level only after about another second.
        Context.raceMode = RaceMode.FreeRun;
        Run("click RaceButton", "wait 0.5");
        Assert.True(root.m_Fader.renderer.enabled);
        Run("wait 1");
        Assert.True(Printed("Loaded level Race"));
        Assert.NotNull(Find<EntryPoint>("EntryPoint").gameState);
    }

    [Fact]
    public void GarageFromMultiDropsTheNetwork()
    {
        StartNamedMenu();
        Context.raceMode = RaceMode.Multi;
        // Network objects are made by hand to stand for a hosted race that the garage must tear
        // down.
        Context.NetworkPrefabInstance = new GameObject("Net");
        Context.netRcpMsg = Context.NetworkPrefabInstance.AddComponent<NetRcpMsg>();
        Run("click GarageButton", "wait 0.1");
        Assert.Equal(RaceMode.FreeRun, Context.raceMode);
        Assert.Null(Context.NetworkPrefabInstance);
        Assert.Null(Context.netRcpMsg);
    }

    [Fact]
    public void DragMovesTheCameraAndIdleOrbitSwingsIt()
    {
        RootMenu root = StartNamedMenu();
        Transform cam = root.m_carCameraTr;
        Vector3 v3Before = cam.position;
        // With no input for four seconds the idle orbit moves the camera by more than 0.05.
        Run("wait 4");
        Assert.True((cam.position - v3Before).magnitude > 0.05f);
        v3Before = cam.position;
        // A drag of 200 to the right moves the camera left by more than 0.3.
        Run("drag 200 0");
        Assert.True(cam.position.x < v3Before.x - 0.3f);
        Run("wait 1");
        // Within a second after the drag the camera moves less than 0.15, so the orbit does not
        // restart at once.
        Assert.True((cam.position - v3Before).magnitude < 0.15f);

        // Once in the solo menu a drag no longer moves the camera at all.
        Run("click PlayButton", "wait 1.2", "click SoloButton", "wait 2.5");
        v3Before = cam.position;
        Run("drag 200 0");
        Assert.Equal(v3Before, cam.position);
    }

    [Fact]
    public void GarageCameraGoesToTheUpgradePoseAndTheMap()
    {
        RootMenu root = StartNamedMenu();
        Assert.Equal(7, root.ComputeCamPosIndex(1, -1));
        Assert.Equal(11, root.ComputeCamPosIndex(0, 2));
        Assert.Equal(3, root.ComputeCamPosIndex(-1, -1));
        Run("click GarageButton", "wait 1.2");
        root.StartChangeCarCameraInGarage(0, 2);
        Run("wait 1.2");
        // Index 11 is the pose for the (0, 2) upgrade and index 12 the map pose.
        Assert.Equal(root.m_carCamPosArray[11].position, root.m_carCameraTr.position);
        root.StartChangeCarCameraToMap();
        Run("wait 1.2");
        Assert.Equal(root.m_carCamPosArray[12].position, root.m_carCameraTr.position);
    }

    [Fact]
    public void PlayerPanelAndStarBarShowTheSave()
    {
        RootMenu root = StartNamedMenu();
        Context.GetSaveGame().playerData.nTotalPoints = 12345;
        Context.GetSaveGame().playerData.nStarCount = 7;
        root.UpdatePlayerInfos();
        // Points are grouped by thousands with a space, so 12345 shows as "12 345".
        Assert.Equal("12 345", root.m_playerPointsText.Text);
        Assert.Equal("x7", root.m_playerStarCountText.Text);
        root.StartCoroutine(root.UpdateStarCountBar());
        Assert.True(root.m_StarBar.gameObject.active);
        Assert.Equal("x7", root.m_StarBar.m_starCountText.Text);
        // The star bar hides itself again within about two seconds.
        Run("wait 2.1");
        Assert.False(root.m_StarBar.gameObject.active);
    }

    [Fact]
    public void RemovedCheatCallbackIsNotCalled()
    {
        CheatCodes codes = new CheatCodes();
        int nCalls = 0;
        CheatCodes.CheatCodeCallback cbk = n => nCalls++;
        codes.AddCheatCodeCbk(cbk);
        // Typed text is set straight on Input and never cleared here, so the second Update sees
        // "version" again and would call a callback still in the list.
        Input.s_sTyped = "version";
        codes.Update();
        codes.RemoveCheatCodeCbk(cbk);
        codes.Update();
        Assert.Equal(1, nCalls);
    }
}
