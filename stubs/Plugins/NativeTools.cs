// Stand-in for the small native helpers (app store page, activity indicator): they print what they are asked.
using UnityEngine;

public static class TallariaSDKBinding
{
    public static void OpenAppStorePage(string sAppId)
    {
        Engine.Print("[store] open app page " + sAppId);
    }
}

public static class iOSTools
{
    public static void ShowActivityIndicator(bool bShow)
    {
        Engine.Print("[activity] " + (bShow ? "shown" : "hidden"));
    }
}
