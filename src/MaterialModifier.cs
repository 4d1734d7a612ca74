/*
 * Swaps the shader on matching materials of every renderer under a transform by handing each
 * renderer copies, so the original materials keep their shader. A copy is made once per original
 * and reused. Between InitDictionary and DestroyDictionary the copies are shared across calls
 * through the static cache; otherwise a fresh dictionary lives for one call only.
 * DestroyDictionary only drops the cache and does not destroy the copies. The colour variant skips
 * any material whose colour is not exactly equal.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Replaces the shader of the materials below a transform, one copy per original material, kept
/// in a cache between InitDictionary and DestroyDictionary.
/// </summary>
public static class MaterialModifier
{
    static Dictionary<Material, Material> s_materialDictionary = null;

    public static void InitDictionary()
    {
        s_materialDictionary = new Dictionary<Material, Material>();
    }

    public static void DestroyDictionary()
    {
        s_materialDictionary = null;
    }

    public static void ReplaceMaterialShader(Transform tr, Shader from, Shader to)
    {
        Replace(tr, from, to, null);
    }

    // Only the materials whose colour equals the given one.
    public static void OptimiseMaterialShader(Transform tr, Shader from, Shader to, Color color)
    {
        Replace(tr, from, to, color);
    }

    static void Replace(Transform tr, Shader from, Shader to, Color? color)
    {
        Dictionary<Material, Material> dictionary = s_materialDictionary ?? new Dictionary<Material, Material>();

        foreach (Renderer rd in tr.GetComponentsInChildren<Renderer>())
        {
            // The renderer only changes when an array is assigned back below; editing this array
            // alone would leave it as it was.
            Material[] materials = (Material[])rd.sharedMaterials.Clone();
            for (int i = 0; i < materials.Length; i++)
            {
                Material mat = materials[i];
                if (mat == null || mat.shader != from || (color.HasValue && mat.color != color.Value))
                    continue;

                Material copy;
                if (!dictionary.TryGetValue(mat, out copy))
                {
                    copy = new Material(mat);
                    copy.shader = to;
                    dictionary[mat] = copy;
                }
                materials[i] = copy;
            }
            rd.sharedMaterials = materials;
        }
    }
}
