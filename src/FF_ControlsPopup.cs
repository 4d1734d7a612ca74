using UnityEngine;

/// <summary>
/// The popup that shows the controls; open while its object is active.
/// </summary>
public class FF_ControlsPopup : MonoBehaviour
{
    static FF_ControlsPopup s_instance = null;

    void Awake()
    {
        s_instance = this;
    }

    public static FF_ControlsPopup GetInstance()
    {
        return s_instance;
    }

    public static bool IsPopupOpened()
    {
        return s_instance != null && s_instance.gameObject.active;
    }

    public void OnValidation()
    {
        gameObject.SetActiveRecursively(false);
    }
}
