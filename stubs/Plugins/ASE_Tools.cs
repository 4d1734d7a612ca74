// Stand-in for the native plugins' shared helper: reads the event number at the start of a plugin message.
public static class ASE_Tools
{
    // A message is "<n>" or "<n>|text".
    public static int GetDataEvent(string sData)
    {
        if (string.IsNullOrEmpty(sData))
            return -1;
        int nBar = sData.IndexOf('|');
        int nEvent;
        return int.TryParse(nBar >= 0 ? sData.Substring(0, nBar) : sData, out nEvent) ? nEvent : -1;
    }
}
