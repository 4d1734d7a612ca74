/*
 * Base for host-driven tests: each test object gets its own data folder in the temp directory,
 * starts levels and sends text commands through HostProgram, and checks printed lines and objects
 * found by name. Dispose resets the store flag, the banner and the engine, deletes the folder and
 * then fails the test if any printed line held an exception.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the host's levels in a fresh data folder and drives them with the host's commands.
public abstract class HostTest : IDisposable
{
    /// <summary>
    /// A new GUID per test object keeps saves and prefs of one test out of the next.
    /// </summary>
    protected string m_sData = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected void Start(string sScene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        HostProgram.Start(platform, m_sData, sScene);
    }

    protected void Run(params string[] commands)
    {
        foreach (string sCommand in commands)
            HostProgram.Command(sCommand);
    }

    protected static bool Printed(string sText)
    {
        return Engine.Printed.Exists(s => s.Contains(sText));
    }

    protected static int Count(string sText)
    {
        return Engine.Printed.FindAll(s => s.Contains(sText)).Count;
    }

    protected static T Find<T>(string sName) where T : class
    {
        // A missing object gives null from GameObject.Find, so the call then throws a
        // NullReferenceException.
        return GameObject.Find(sName).GetComponent<T>();
    }

    protected static GameContext Context
    {
        get { return GameSingleton.Instance.context; }
    }

    // A started menu whose player has already given a name.
    protected RootMenu StartNamedMenu()
    {
        Start("Menu");
        Run("wait 1");
        Context.ValidatePlayerName();
        Context.SetPlayerName("Ann");
        Start("Menu");
        // The three-second wait lets the popup open before it is closed, and the six-second wait
        // lets the menu settle.
        Run("wait 3", "click FreemiumCloseButton", "wait 6");
        return Find<RootMenu>("RootMenu");
    }

    public void Dispose()
    {
        // The exception line is read first and asserted last, so the flags, banner, engine and
        // data folder are reset even when the run logged an exception.
        string sError = Engine.Printed.Find(s => s.Contains("Exception"));
        ASE_InApp.s_bTestAnswersPaid = false;
        Freemium.CloseAdMob();
        Engine.FreshStart();
        if (Directory.Exists(m_sData))
            Directory.Delete(m_sData, true);
        Assert.Null(sError);
    }
}
