// Stand-in for the Chartboost ad plugin: no ad network is here, so the more-apps page always fails to load.
using UnityEngine;

public static class ASE_ChartBoost
{
    public enum ChartBoostEvent
    {
        CBEVENT_INTERSTITIAL_DISMISS,
        CBEVENT_INTERSTITIAL_CLOSE,
        CBEVENT_INTERSTITIAL_CLICK,
        CBEVENT_INTERSTITIAL_LOADFAIL,
        CBEVENT_MOREAPPS_DISMISS,
        CBEVENT_MOREAPPS_CLOSE,
        CBEVENT_MOREAPPS_CLICK,
        CBEVENT_MOREAPPS_LOADFAIL
    }

    static string s_sGameObjectName = "";

    public static void Init(string sAppId, string sSignature)
    {
        Engine.Print("[chartboost] init " + sAppId);
    }

    public static void SetGameObjectName(string sName)
    {
        s_sGameObjectName = sName;
    }

    public static void ShowMoreApps()
    {
        Engine.Print("[chartboost] more apps requested");
        Engine.SendNativeMessage(s_sGameObjectName, "ChartBoostEvent", ((int)ChartBoostEvent.CBEVENT_MOREAPPS_LOADFAIL).ToString());
    }
}
