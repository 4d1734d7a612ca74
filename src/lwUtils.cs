/*
 * Turns the first Renderer or Collider of each object on or off, on the transform and on all its
 * descendants, walking the hierarchy depth-first.
 */
using UnityEngine;

public static class lwUtils
{
    public static void SetRendererRecursively(Transform tr, bool bEnabled)
    {
        SetRecursively<Renderer>(tr, rd => rd.enabled = bEnabled);
    }

    public static void SetColliderRecursively(Transform tr, bool bEnabled)
    {
        SetRecursively<Collider>(tr, col => col.enabled = bEnabled);
    }

    // The transform and everything below it, active or not.
    static void SetRecursively<T>(Transform tr, System.Action<T> set) where T : Component
    {
        T component = tr.GetComponent<T>();
        if (component != null)
            set(component);

        foreach (Transform child in tr)
            SetRecursively(child, set);
    }
}
