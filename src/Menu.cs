using UnityEngine;

/// <summary>
/// One page of the main menu: its buttons, and in the options page the volume sliders and the
/// flight toggle.
/// </summary>
public class Menu : MonoBehaviour
{
    public UIButton[] m_ButtonArray = new UIButton[0];

    public UISlider m_musicSlider;
    public UISlider m_soundSlider;
    public UIStateToggleBtn m_flightUpDownToggle;

    // The method names are set on the buttons in the scene.
    public void InitDelegate(RootMenu root)
    {
        foreach (UIButton btn in m_ButtonArray)
            btn.scriptWithMethodToInvoke = root;
    }

    // A button at alpha 0 is not drawn.
    public void SetAlpha(float fAlpha)
    {
        foreach (UIButton btn in m_ButtonArray)
        {
            Color color = btn.color;
            color.a = fAlpha;
            btn.SetColor(color);
            btn.renderer.enabled = fAlpha > 0.0f;
        }
    }

    public void ToggleControlState(bool bEnabled)
    {
        foreach (UIButton btn in m_ButtonArray)
            btn.SetControlState(bEnabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
    }

    // Every menu button answers a tap.
    public void ApplyCommonEffects()
    {
        foreach (UIButton btn in m_ButtonArray)
            btn.whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
    }

    public void UpdateVolumeSliders()
    {
        SaveData save = GameSingleton.Instance.context.GetSaveGame();
        if (m_musicSlider != null)
            m_musicSlider.Value = save.fMusicVolume;
        if (m_soundSlider != null)
            m_soundSlider.Value = save.fSoundVolume;
    }

    public void UpdateToggleFlightUpDown()
    {
        if (m_flightUpDownToggle != null)
            m_flightUpDownToggle.SetToggleState(GameSingleton.Instance.context.GetSaveGame().bFlightUpDown ? 1 : 0);
    }
}
