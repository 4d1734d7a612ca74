/*
 * Starts hidden and refills its texts from the save's record list each time it is shown. Text
 * slots beyond the saved records show a score of 0, and records beyond the last slot are not
 * shown.
 */
using UnityEngine;

/// <summary>
/// Shows the saved records.
/// </summary>
public class RecordsPopup : MonoBehaviour
{
    public SpriteText[] m_recordTextArray = new SpriteText[0];

    void Awake()
    {
        SetEnabled(false);
    }

    public void SetEnabled(bool bEnabled)
    {
        if (bEnabled)
            UpdateValues();
        lwUtils.SetRendererRecursively(transform, bEnabled);
    }

    public void UpdateValues()
    {
        SaveData save = GameSingleton.Instance.context.GetSaveGame();
        for (int i = 0; i < m_recordTextArray.Length; i++)
        {
            int nRecord = i < save.recordList.Count ? save.recordList[i] : 0;
            m_recordTextArray[i].Text = GameContext.ValToScore(nRecord);
        }
    }
}
