using UnityEngine;

public static class lwUtils
{
    // The transform and everything below it, active or not.
    public static void SetRendererRecursively(Transform tr, bool bEnabled)
    {
        Renderer rd = tr.GetComponent<Renderer>();
        if (rd != null)
            rd.enabled = bEnabled;

        foreach (Transform child in tr)
            SetRendererRecursively(child, bEnabled);
    }

    public static void SetColliderRecursively(Transform tr, bool bEnabled)
    {
        Collider col = tr.GetComponent<Collider>();
        if (col != null)
            col.enabled = bEnabled;

        foreach (Transform child in tr)
            SetColliderRecursively(child, bEnabled);
    }
}
