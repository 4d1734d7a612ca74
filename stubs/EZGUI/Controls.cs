// Stand-in for the EZ GUI control library's sprites, texts and controls (PackedSprite, SpriteText, UIButton, UITextField, UISlider, UIStateToggleBtn).
using UnityEngine;

public interface IUIObject
{
}

public struct POINTER_INFO
{
    public enum INPUT_EVENT
    {
        NO_CHANGE,
        PRESS,
        RELEASE,
        TAP,
        MOVE,
        DRAG
    }

    public INPUT_EVENT evt;
}

// Sprites, buttons and texts bring their own MeshRenderer.
public class SpriteRoot : MonoBehaviour
{
    public Color color = Color.white;

    internal override void OnAdded()
    {
        if (GetComponent<Renderer>() == null)
            gameObject.AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// This stub only stores the colour, whereas EZ GUI's SetColor also recolours the sprite's
    /// mesh.
    /// </summary>
    public virtual void SetColor(Color c)
    {
        color = c;
    }
}

public class PackedSprite : SpriteRoot
{
}

public class SpriteText : SpriteRoot
{
    public enum Anchor_Pos
    {
        Upper_Left,
        Upper_Center,
        Upper_Right,
        Middle_Left,
        Middle_Center,
        Middle_Right,
        Lower_Left,
        Lower_Center,
        Lower_Right
    }

    public string Text = "";
    public Anchor_Pos Anchor = Anchor_Pos.Upper_Left;
    public float characterSize = 1.0f;

    /// <summary>
    /// Only stored here, whereas EZ GUI's SpriteText rebuilds its text mesh at the new size.
    /// </summary>
    public void SetCharacterSize(float fSize)
    {
        characterSize = fSize;
    }
}

public class UIButton : SpriteRoot, IUIObject
{
    public enum CONTROL_STATE
    {
        NORMAL,
        OVER,
        ACTIVE,
        DISABLED
    }

    public string Text = "";
    public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;
    public bool controlIsEnabled = true;
    public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";

    public void SetControlState(CONTROL_STATE state)
    {
        controlState = state;
    }

    public void OnInput(ref POINTER_INFO ptr)
    {
        if (!controlIsEnabled || controlState == CONTROL_STATE.DISABLED || ptr.evt != whenToInvoke)
            return;
        if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
            scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke, this);
    }
}

public class UITextField : SpriteRoot, IUIObject
{
    public string text = "";

    public string Text
    {
        get { return text; }
        set { text = value; }
    }
}

public class UISlider : SpriteRoot, IUIObject
{
    public float Value;
}

public class UIStateToggleBtn : SpriteRoot, IUIObject
{
    int m_nState;

    public int StateNum
    {
        get { return m_nState; }
    }

    public void SetToggleState(int nState)
    {
        m_nState = nState;
    }
}
