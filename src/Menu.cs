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

    // Every sprite or control of the page fades; one at alpha 0 is not drawn.
    public void SetAlpha(float fAlpha)
    {
        foreach (SpriteRoot sprite in GetComponentsInChildren<SpriteRoot>())
        {
            Color color = sprite.color;
            color.a = fAlpha;
            sprite.SetColor(color);
            sprite.renderer.enabled = fAlpha > 0.0f;
        }
    }

    public void ToggleControlState(bool bEnabled)
    {
        foreach (UIButton btn in m_ButtonArray)
            btn.controlIsEnabled = bEnabled;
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
