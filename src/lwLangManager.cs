/*
 * Loads the table once, on the first GetInstance call, and keeps it from then on; GetString gives
 * back the key itself when the key is missing. If the resource is absent, the error is logged, the
 * table stays empty and IsInitialized stays false, with no retry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The language table: "key=value" lines from the Lang/English resource.
/// </summary>
public class lwLangManager
{
    static lwLangManager s_instance = null;

    Dictionary<string, string> m_table = new Dictionary<string, string>();

    public bool IsInitialized { get; private set; }

    public static lwLangManager GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new lwLangManager();
            s_instance.Load();
        }
        return s_instance;
    }

    void Load()
    {
        TextAsset table = Resources.Load("Lang/English", typeof(TextAsset)) as TextAsset;
        if (table == null)
        {
            Debug.LogError("Language table Lang/English not found");
            return;
        }

        foreach (string sLine in table.text.Split('\n'))
        {
            int nEq = sLine.IndexOf('=');
            // Lines with no '=' or starting with it are skipped. Trimming also strips a trailing
            // '\r', so " title = Start\r" stores title as Start. A repeated key keeps its last
            // value.
            if (nEq > 0)
                m_table[sLine.Substring(0, nEq).Trim()] = sLine.Substring(nEq + 1).Trim();
        }
        IsInitialized = true;
    }

    public string GetString(string sKey)
    {
        string sValue;
        return m_table.TryGetValue(sKey, out sValue) ? sValue : sKey;
    }
}
