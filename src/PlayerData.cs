/*
 * Player name, its validation flag, point total and star count, saved as part of SaveData.
 */
using System;

[Serializable]
public class PlayerData
{
    public bool bValidateName = false;
    public string sPlayerName = "";
    public int nTotalPoints = 0;
    public int nStarCount = 0;
}
