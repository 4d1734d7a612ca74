/*
 * A scene popup registers itself in Awake as the single static instance and starts hidden.
 * OpenPopup shows it by enabling every renderer and collider beneath it. OnOk runs the callback
 * set by SetPlayerNameCallBack, takes keyboard focus off the text field and hides the popup again.
 * The callback is not cleared, so it runs again on the next OK.
 */
using UnityEngine;

/// <summary>
/// The popup where a new player types a name. Its OK button calls the callback and closes it.
/// </summary>
public class PlayerNameTextField : MonoBehaviour
{
    public delegate void PlayerNameCallBack();

    static PlayerNameTextField s_instance = null;

    public UITextField m_textField;
    public SpriteText m_titleText;
    public SpriteText m_messageText;

    PlayerNameCallBack m_callback = null;
    bool m_bOpened = false;

    void Awake()
    {
        s_instance = this;
        Show(false);
    }

    public static PlayerNameTextField GetInstance()
    {
        return s_instance;
    }

    public static PlayerNameTextField OpenPopup()
    {
        if (s_instance != null)
            s_instance.Show(true);
        return s_instance;
    }

    public static bool IsPopupOpened()
    {
        return s_instance != null && s_instance.m_bOpened;
    }

    public void SetPlayerNameCallBack(PlayerNameCallBack cbk)
    {
        m_callback = cbk;
    }

    void Show(bool bShow)
    {
        m_bOpened = bShow;
        lwUtils.SetRendererRecursively(transform, bShow);
        lwUtils.SetColliderRecursively(transform, bShow);
    }

    public void OnOk(IUIObject obj)
    {
        // A call while the popup is hidden does nothing, so the callback runs at most once per
        // opening.
        if (!m_bOpened)
            return;

        if (m_callback != null)
            m_callback();

        if (UIManager.instance != null && UIManager.instance.FocusObject == (IUIObject)m_textField)
            UIManager.instance.FocusObject = null;
        Show(false);
    }
}
