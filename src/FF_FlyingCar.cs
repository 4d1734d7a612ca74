using UnityEngine;

/// <summary>
/// Lifts the menu car to hover and bob while flying, and settles it back when stopped.
/// </summary>
public class FF_FlyingCar : MonoBehaviour
{
    public float m_fHoverHeight = 1.0f;
    public float m_fBobHeight = 0.1f;
    public float m_fRiseSpeed = 2.0f;

    bool m_bFlying = false;
    float m_fHeight = 0.0f;
    float m_fFlightTime = 0.0f;

    public void StartFlying()
    {
        m_bFlying = true;
    }

    public void StopFlying()
    {
        m_bFlying = false;
    }

    void Update()
    {
        float fPrevHeight = m_fHeight;
        float fTarget = 0.0f;
        if (m_bFlying)
        {
            m_fFlightTime += Time.deltaTime;
            fTarget = m_fHoverHeight + Mathf.Sin(m_fFlightTime * 2.0f) * m_fBobHeight;
        }
        m_fHeight = Mathf.Lerp(m_fHeight, fTarget, Time.deltaTime * m_fRiseSpeed);
        transform.localPosition += Vector3.up * (m_fHeight - fPrevHeight);
    }
}
