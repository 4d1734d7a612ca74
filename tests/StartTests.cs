/*
 * Tests for the start-up scenes: the intro music and the single loading screen, the title screen's
 * path to the partner logos, the Android boot waiting for an expansion file, and save data and
 * text lookups that carry over across fresh starts.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : HostTest
{
    [Fact]
    public void BootstrapPlaysMusicAndKeepsOneLoadingScreen()
    {
        Start("Intro");
        Run("wait 0.5");
        Assert.True(Printed("plays Ambiance3 (loop)"));
        Run("load Race", "wait 0.5");
        // After loading Race, exactly one Loading object exists.
        Assert.Single(Object.FindObjectsOfType(typeof(Loading)));
        Assert.NotNull(Find<EntryPoint>("EntryPoint").gameState);

        Start("TestCompat");
        Run("wait 0.5");
        // The TestCompat scene starts with no Loading object.
        Assert.Empty(Object.FindObjectsOfType(typeof(Loading)));
    }

    [Fact]
    public void TitleGoesToPartnerLogosAfterChartboostOnceNamed()
    {
        Start("Logo");
        Run("click StartButton", "wait 0.1");
        Assert.True(Printed("Loaded level LogosPartner"));
        // Without a validated player name, no more-apps request is made before the partner logos
        // load.
        Assert.False(Printed("[chartboost]"));

        Context.ValidatePlayerName();
        Start("Logo");
        Run("click StartButton");
        // Once the name is validated, the request is printed as soon as Start is clicked, before
        // the logos level loads.
        Assert.True(Printed("[chartboost] more apps requested"));
        Run("wait 0.1");
        Assert.True(Printed("Loaded level LogosPartner"));
    }

    [Fact]
    public void AndroidBootWaitsForTheExpansionFile()
    {
        Start("Boot", RuntimePlatform.Android);
        Run("wait 0.5");
        Assert.True(Printed("download of the expansion file requested"));
        Assert.False(Printed("Loaded level Logo"));
        // An empty file with this name in the obb folder under m_sData is enough for the boot to
        // go on to Logo.
        Directory.CreateDirectory(Path.Combine(m_sData, "obb"));
        File.WriteAllText(Path.Combine(m_sData, "obb", "main.1.game.obb"), "");
        Run("wait 0.1");
        Assert.True(Printed("Loaded level Logo"));

        Start("Boot");
        Run("wait 0.5");
        // Off Android the warning is printed once and the boot stays put.
        Assert.Equal(1, Count("Use GooglePlayDownloader only on Android device!"));
        Assert.False(Printed("Loaded level Logo"));
    }

    [Fact]
    public void SaveSurvivesFreshStartAndMissingKeyGivesKey()
    {
        Start("TestCompat");
        Context.InitSaveData();
        Context.SetPlayerName("Zoe");
        Start("TestCompat");
        Context.InitSaveData();
        Assert.Equal("Zoe", Context.GetPlayerName());
        // A key with no text behind it comes back unchanged.
        Assert.Equal("no_such_key", lwLangManager.GetInstance().GetString("no_such_key"));
    }
}
