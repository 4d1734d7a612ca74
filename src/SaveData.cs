/*
 * Everything kept in the save: player data, the chosen car, lists of unlocked cars, brake-light
 * entries, bought upgrade part indices and records, both volumes starting at 1, and the flight
 * toggle.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
    public PlayerData playerData = new PlayerData();
    public int nSelectedCar = 0;
    public List<int> unlockedCarList = new List<int>();
    public List<int> brakeLightsList = new List<int>();
    public List<int> upgradePartList = new List<int>();
    public List<int> recordList = new List<int>();
    public float fMusicVolume = 1.0f;
    public float fSoundVolume = 1.0f;
    public bool bFlightUpDown = false;
}
