using UnityEngine;

/// <summary>
/// Shows the upgrade parts saved as bought.
/// </summary>
public class lwCar_Upgrades : MonoBehaviour
{
    public GameObject[] m_upgradePartArray = new GameObject[0];

    public void UpdateUpgrades()
    {
        SaveData save = GameSingleton.Instance.context.GetSaveGame();
        for (int i = 0; i < m_upgradePartArray.Length; i++)
            m_upgradePartArray[i].SetActiveRecursively(save.upgradePartList.Contains(i));
    }
}
