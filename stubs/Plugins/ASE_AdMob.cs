// Stand-in for the AdMob banner plugin: no ad network is here, it prints what it is asked.
using UnityEngine;

public static class ASE_AdMob
{
    public enum AdMobBannerType
    {
        Banner,
        SmartBannerPortrait,
        SmartBannerLandscape
    }

    public enum AdMobEvent
    {
        AD_DID_RECEIVED_AD,
        AD_FAILED_TO_RECEIVED_AD,
        INTERSTITIAL_DID_RECEIVED_AD,
        INTERSTITIAL_FAILED_TO_RECEIVED_AD
    }

    public static void SetGameObjectName(string sName)
    {
    }

    public static void Init(string sPublisherId, bool bTesting)
    {
        Engine.Print("[admob] init " + sPublisherId + (bTesting ? " with test ads" : ""));
    }

    public static void CreateBanner(AdMobBannerType type, bool bTop)
    {
        Engine.Print("[admob] banner shown (" + type + ")");
    }

    public static void DestroyBanner()
    {
        Engine.Print("[admob] banner removed");
    }
}
