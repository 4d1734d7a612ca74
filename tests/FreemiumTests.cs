/*
 * Drives the freemium popup in the menu through the host: closing it, buying and restoring through
 * a test store that refuses or accepts, the ad banner count, the sliding menu button with its
 * turning effects, and the kept Facebook share flag. Printed log lines and button states stand in
 * for what a player would see.
 */
using UnityEngine;
using Xunit;

public class FreemiumTests : HostTest
{
    /// <summary>
    /// The first start only lets the player name be validated; the second start of Menu then runs
    /// long enough for the popup to be open when the test gets the root menu.
    /// </summary>
    RootMenu StartMenuWithPopup()
    {
        Start("Menu");
        Run("wait 1");
        Context.ValidatePlayerName();
        Start("Menu");
        Run("wait 2.2");
        return Find<RootMenu>("RootMenu");
    }

    static UIButton Button(string sName)
    {
        return Find<UIButton>(sName);
    }

    [Fact]
    public void PurchasePopupIsRefusedByTheStoreAndTheGameStaysFree()
    {
        RootMenu root = StartMenuWithPopup();
        Assert.True(Freemium.IsPopupOpened());
        // While the popup is open the GUI camera is off, and closing the popup turns it back on.
        Assert.False(root.m_guiCamera.gameObject.active);
        Assert.False(Button("FreemiumMenuButton").renderer.enabled);
        Assert.True(Button("FreemiumBuyButton").renderer.enabled);
        Run("click FreemiumCloseButton", "wait 0.1");
        Assert.False(Freemium.IsPopupOpened());
        Assert.False(Button("FreemiumBuyButton").renderer.enabled);
        Assert.True(root.m_guiCamera.gameObject.active);
        Assert.True(Printed("plays once Back") && Printed("banner shown"));

        Run("click FreemiumMenuButton");
        // OnConfirm is called directly to start the purchase, in place of a click on the buy
        // button.
        Find<Freemium>("Freemium").OnConfirm();
        Assert.True(Printed("[activity] shown") && Printed("[store] buy"));
        // The close button stays disabled until the store has answered, which takes up to one more
        // 0.1 second wait.
        Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Button("FreemiumCloseButton").controlState);
        Run("wait 0.1");
        Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Button("FreemiumCloseButton").controlState);
        // The store refuses by default, since s_bTestAnswersPaid is false, so the game stays in
        // its free edition after both buy and restore.
        Assert.True(GameContext.IsFreemiumActivated());
        Run("click FreemiumRestoreButton", "wait 0.1");
        Assert.True(Printed("[store] restore"));
        Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Button("FreemiumBuyButton").controlState);
        Assert.True(GameContext.IsFreemiumActivated());

        // After six seconds the popup is gone; opening the multiplayer entry reopens it and leaves
        // focus at 0, where a paid game reaches focus 5.
        Run("click FreemiumCloseButton", "wait 6", "click MultiButton", "wait 1.2");
        Assert.True(Freemium.IsPopupOpened());
        Assert.Equal(0, root.nCurrentFocus);
    }

    [Fact]
    public void PaidPurchaseEndsTheFreeEditionForGood()
    {
        StartMenuWithPopup();
        // From here the test store answers every purchase as paid.
        ASE_InApp.s_bTestAnswersPaid = true;
        Run("click FreemiumCloseButton", "wait 0.1", "click FreemiumMenuButton", "click FreemiumBuyButton", "wait 0.6");
        Assert.False(GameContext.IsFreemiumActivated());
        // After a paid purchase the menu button has slid out to x = -220.
        Assert.Equal(-220.0f, Button("FreemiumMenuButton").transform.localPosition.x, 0);
        Run("click FreemiumCloseButton", "wait 0.1");
        // The banner count stays at 1 from the first close, so no new banner is shown once the
        // game is paid.
        Assert.Equal(1, Count("banner shown"));
        Run("click FreemiumMenuButton");
        Run("click FreemiumRestoreButton", "wait 0.1");
        Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Button("FreemiumBuyButton").controlState);

        ASE_InApp.s_bTestAnswersPaid = false;
        // The paid state must come from the saved data folder, since the store flag is false again
        // and the level is started anew.
        Start("Menu");
        Run("wait 8");
        Assert.False(GameContext.IsFreemiumActivated());
        Assert.Null(GameObject.Find("Freemium"));
        Run("click MultiButton", "wait 1.2");
        Assert.Equal(5, Find<RootMenu>("RootMenu").nCurrentFocus);
    }

    [Fact]
    public void BannerOpensOnceAndCloseReopensOnlyAShownOne()
    {
        StartMenuWithPopup();
        Assert.True(Printed("[admob] init") && Printed("with test ads"));
        Run("click FreemiumCloseButton", "wait 0.1");
        // Opening the banner again after the popup closed adds no second banner line.
        Freemium.OpenAdMob();
        Assert.Equal(1, Count("banner shown"));
        // Closing the popup reopens a banner that was shown, taking the count to 2; after
        // CloseAdMob the same pair adds none.
        Freemium.OpenPopup();
        Freemium.ClosePopup();
        Assert.Equal(2, Count("banner shown"));
        Freemium.CloseAdMob();
        Freemium.OpenPopup();
        Freemium.ClosePopup();
        Assert.Equal(2, Count("banner shown"));
    }

    [Fact]
    public void MenuButtonSlidesAndItsEffectsTurn()
    {
        StartMenuWithPopup();
        Transform menuBtn = Button("FreemiumMenuButton").transform;
        Run("click FreemiumCloseButton", "wait 6", "click RecordsButton", "wait 0.6");
        Assert.Equal(-220.0f, menuBtn.localPosition.x, 0);
        Freemium.ShowMenuButton();
        Freemium.HideMenuButton();
        Run("wait 0.6");
        Assert.Equal(-220.0f, menuBtn.localPosition.x, 0);
        Run("key Back", "wait 1.2");
        Assert.Equal(220.0f, menuBtn.localPosition.x, 0);

        // The effect's rotation was set on the last frame, one deltaTime ago, turning by -45
        // degrees per second of Time.time.
        float fTime = Time.time - Time.deltaTime;
        Quaternion q = Find<PackedSprite>("FreemiumFx1").transform.localRotation;
        Quaternion expected = Quaternion.Euler(0, 0, fTime * -45.0f);
        Assert.Equal(expected.z, q.z, 3);
        Assert.Equal(expected.w, q.w, 3);
    }

    [Fact]
    public void FacebookShareFlagIsKept()
    {
        Start("TestCompat");
        Assert.False(Freemium.HasSharedOnFacebook());
        // The flag is expected to outlive the restart of the level, which reads it again from the
        // same data folder.
        Freemium.SetSharedOnFacebook(true);
        Start("TestCompat");
        Assert.True(Freemium.HasSharedOnFacebook());
    }
}
