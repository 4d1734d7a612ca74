/*
 * Each instance copies its named arrays into one static dictionary in Awake, so the static getters
 * find assets by name from anywhere once that has run. A later name overwrites an earlier one
 * across all holders, and entries remain after their holder is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named asset arrays, set like inspector fields and registered in Awake for the static lookups.
/// </summary>
public class lwAssetHolder : MonoBehaviour
{
    [Serializable]
    public class AssetArray
    {
        public string name;
        public UnityEngine.Object[] assets;
    }

    public AssetArray[] m_assetArrays = new AssetArray[0];

    static Dictionary<string, UnityEngine.Object[]> s_assetDictionary = new Dictionary<string, UnityEngine.Object[]>();

    void Awake()
    {
        foreach (AssetArray array in m_assetArrays)
            s_assetDictionary[array.name] = array.assets;
    }

    public static T GetAsset<T>(string sName) where T : UnityEngine.Object
    {
        return GetArrayAssetElement<T>(sName, 0);
    }

    // A GameObject element gives its component of type T.
    public static T GetArrayAssetElement<T>(string sName, int nIndex) where T : UnityEngine.Object
    {
        UnityEngine.Object[] assets;
        // An unknown name or an index out of range gives null; for example, index 2 of a
        // two-element array.
        if (!s_assetDictionary.TryGetValue(sName, out assets) || nIndex < 0 || nIndex >= assets.Length)
            return null;

        UnityEngine.Object asset = assets[nIndex];
        // Asking for a component type turns a GameObject element into that component, or null if
        // it has none.
        if (asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
            return ((GameObject)asset).GetComponent(typeof(T)) as T;

        return asset as T;
    }

    public static int GetAssetArrayCount(string sName)
    {
        UnityEngine.Object[] assets;
        return s_assetDictionary.TryGetValue(sName, out assets) ? assets.Length : 0;
    }
}
