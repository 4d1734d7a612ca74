/*
 * Shows a message with yes and no buttons, waits in a coroutine until Confirm or Cancel sets
 * m_bResponded, then hides itself. The caller runs one of the Show-style coroutines and reads
 * m_bResponse after it returns. All the questions share the same flags, so only one question can
 * be pending at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A yes/no message popup. Each Show coroutine returns once the player has answered.
/// </summary>
public class BuyPopup : MonoBehaviour
{
    public SpriteText m_messageText;
    public UIButton m_yesButton;
    public UIButton m_noButton;

    public bool m_bResponse = false;
    public bool m_bResponded = false;

    bool m_bOpened = false;

    public bool IsPopupOpened
    {
        get { return m_bOpened; }
    }

    void Awake()
    {
        // Starts hidden, so the popup appears only when a question is asked.
        Show(false, false);
    }

    void Show(bool bShow, bool bWithNo)
    {
        m_bOpened = bShow;
        // Showing and hiding switches both renderers and colliders, so a hidden popup is invisible
        // and cannot be clicked.
        lwUtils.SetRendererRecursively(transform, bShow);
        lwUtils.SetColliderRecursively(transform, bShow);
        if (m_noButton != null)
            m_noButton.renderer.enabled = bShow && bWithNo;
    }

    IEnumerator Ask(string sKey, bool bWithNo)
    {
        // Both flags are cleared before the popup is shown, so an answer left over from an earlier
        // question cannot end this wait.
        m_bResponse = false;
        m_bResponded = false;
        m_messageText.Text = lwLangManager.GetInstance().GetString(sKey);
        Show(true, bWithNo);

        while (!m_bResponded)
            yield return null;

        Show(false, false);
    }

    public IEnumerator ShowRate()
    {
        // Each of these methods returns the Ask coroutine without running it. The caller must
        // yield it or start it as a coroutine.
        return Ask("str_popup_rate", true);
    }

    public IEnumerator ConfirmReinit()
    {
        return Ask("str_popup_reinit", true);
    }

    public IEnumerator ReinitOk()
    {
        return Ask("str_popup_reinit_ok", false);
    }

    public IEnumerator ConfirmQuit()
    {
        return Ask("str_popup_quit", true);
    }

    public IEnumerator WaitForOtherPlayer()
    {
        return Ask("str_popup_wait_player", true);
    }

    /// <summary>
    /// Confirm and Cancel take the button-callback parameter. The builder in Scenes wires the yes
    /// and no buttons to these two methods by name.
    /// </summary>
    public void Confirm(IUIObject obj)
    {
        m_bResponse = true;
        m_bResponded = true;
    }

    public void Cancel(IUIObject obj)
    {
        m_bResponse = false;
        m_bResponded = true;
    }
}
