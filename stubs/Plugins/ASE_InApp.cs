// Stand-in for the in-app store plugin: the store is not here, so purchases and restores are refused.
using UnityEngine;

public static class ASE_InApp
{
    public enum InAppEvent
    {
        TRANSACTION_SUCCEEDED,
        TRANSACTION_FAILED,
        RESTORE_SUCCEEDED,
        RESTORE_FAILED
    }

    static string s_sGameObjectName = "";

    // Only a test's own call sets this.
    public static bool s_bTestAnswersPaid;

    public static void SetGameObjectName(string sName)
    {
        s_sGameObjectName = sName;
    }

    public static void Buy(string sProductId)
    {
        Engine.Print("[store] buy " + sProductId);
        Answer(s_bTestAnswersPaid ? InAppEvent.TRANSACTION_SUCCEEDED : InAppEvent.TRANSACTION_FAILED);
    }

    public static void Restore()
    {
        Engine.Print("[store] restore");
        Answer(s_bTestAnswersPaid ? InAppEvent.RESTORE_SUCCEEDED : InAppEvent.RESTORE_FAILED);
    }

    static void Answer(InAppEvent eEvent)
    {
        Engine.SendNativeMessage(s_sGameObjectName, "InAppEvent", ((int)eEvent).ToString());
    }
}
