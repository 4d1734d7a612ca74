/*
 * Slides the bar up or down by running the Slide coroutine on its local Y position and labels each
 * car button from the shared game state. SetVisible records the requested state and replaces any
 * slide already running, while isTransitionning reports true until a slide has finished.
 * UpdateButtons reads GameContext and the language manager, so it needs GameSingleton and the save
 * data to be ready before it is called.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The car selection bar at the bottom of the garage: slides in and out, and labels each car
/// button locked or not.
/// </summary>
public class BottomBar : MonoBehaviour
{
    public bool m_bIsVisible = false;
    public UIButton[] m_carButtonArray = new UIButton[0];
    /// <summary>
    /// The hidden Y is the Y that Scenes gives the bar when it builds it, and the shown Y is 0.
    /// </summary>
    public float m_fHiddenOffsetY = -10.0f;
    public float m_fSlideDuration = 0.3f;

    bool m_bTransitionning = false;

    public bool isTransitionning()
    {
        return m_bTransitionning;
    }

    public void SetVisible(bool bVisible)
    {
        m_bIsVisible = bVisible;
        // Stopping the running slide by name keeps two slides from moving the bar at once. The new
        // slide starts from wherever the bar is now, so reversing halfway continues from that
        // point without a jump.
        StopCoroutine("Slide");
        StartCoroutine("Slide", bVisible ? 0.0f : m_fHiddenOffsetY);
    }

    IEnumerator Slide(float fTargetY)
    {
        m_bTransitionning = true;
        Vector3 v3Start = transform.localPosition;
        Vector3 v3End = new Vector3(v3Start.x, fTargetY, v3Start.z);

        float fRatio = 0.0f;
        while (fRatio < 1.0f)
        {
            // The ratio grows by frame time over duration. With 0.3 s and 1/60 s frames it adds
            // about 0.056 per frame and reaches 1 after 18 frames. Clamp01 makes the last step
            // land exactly on the end position.
            fRatio = Mathf.Clamp01(fRatio + Time.deltaTime / m_fSlideDuration);
            transform.localPosition = Vector3.Lerp(v3Start, v3End, fRatio);
            yield return null;
        }
        m_bTransitionning = false;
    }

    public void UpdateButtons()
    {
        GameContext context = GameSingleton.Instance.context;
        lwLangManager lang = lwLangManager.GetInstance();
        for (int i = 0; i < m_carButtonArray.Length; i++)
        {
            // Car 0 always passes IsCarUnlocked. Button i shows the localized car word followed by
            // i + 1, so button 0 reads as car 1.
            m_carButtonArray[i].Text = context.IsCarUnlocked(i)
                ? lang.GetString("str_mnu_car") + " " + (i + 1)
                : lang.GetString("str_mnu_locked");
        }
    }
}
