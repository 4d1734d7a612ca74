/*
 * Starts hidden with track 0 selected. SetWorldMapEnabled shows or hides it by toggling every
 * renderer and collider beneath it. ReturnToMenuSolo calls the solo back handler of the scene's
 * RootMenu and does nothing if no RootMenu is found.
 */
using UnityEngine;

/// <summary>
/// The track selection map of the solo menu.
/// </summary>
public class WorldMap : MonoBehaviour
{
    public int m_nSelectedTrack = 0;

    void Start()
    {
        ResetWorldMap();
    }

    public void SetWorldMapEnabled(bool bEnabled)
    {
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
