using UnityEngine;

/// <summary>
/// Keeps the last typed characters; when they end with the name of a CheatCodeType member (any
/// case), the callbacks get that code.
/// </summary>
public class CheatCodes
{
    public delegate void CheatCodeCallback(int nCode);

    CheatCodeCallback m_callbacks = null;
    string m_sTyped = "";

    public void AddCheatCodeCbk(CheatCodeCallback cbk)
    {
        m_callbacks += cbk;
    }

    public void RemoveCheatCodeCbk(CheatCodeCallback cbk)
    {
        m_callbacks -= cbk;
    }

    public void Update()
    {
        if (string.IsNullOrEmpty(Input.inputString))
            return;

        m_sTyped += Input.inputString.ToUpperInvariant();
        if (m_sTyped.Length > 32)
            m_sTyped = m_sTyped.Substring(m_sTyped.Length - 32);

        foreach (CheatCodeType code in System.Enum.GetValues(typeof(CheatCodeType)))
        {
            if (m_sTyped.EndsWith(code.ToString()))
            {
                m_sTyped = "";
                if (m_callbacks != null)
                    m_callbacks((int)code);
                return;
            }
        }
    }
}
