using UnityEngine;

/// <summary>
/// The track selection map of the solo menu.
/// </summary>
public class WorldMap : MonoBehaviour
{
    public int m_nSelectedTrack = 0;

    bool m_bEnabled = false;

    public bool IsWorldMapEnabled
    {
        get { return m_bEnabled; }
    }

    void Start()
    {
        ResetWorldMap();
    }

    public void SetWorldMapEnabled(bool bEnabled)
    {
        m_bEnabled = bEnabled;
        lwUtils.SetRendererRecursively(transform, bEnabled);
        lwUtils.SetColliderRecursively(transform, bEnabled);
    }

    public void ReturnToMenuSolo()
    {
        RootMenu root = (RootMenu)FindObjectOfType(typeof(RootMenu));
        if (root != null)
            root.BackToSoloClicked(null);
    }

    public void ResetWorldMap()
    {
        m_nSelectedTrack = 0;
        SetWorldMapEnabled(false);
    }
}
