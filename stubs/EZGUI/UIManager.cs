// Stand-in for the EZ GUI UI manager (focus and typing into text fields) and its screen placement helper.
using UnityEngine;

public class EZCamSettings
{
    public Camera camera;
}

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public EZCamSettings[] uiCameras = new EZCamSettings[0];
    public IUIObject FocusObject;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        UITextField field = FocusObject as UITextField;
        if (field == null)
            return;
        foreach (char c in Input.inputString)
        {
            if (c == '\b')
                field.text = field.text.Length > 0 ? field.text.Substring(0, field.text.Length - 1) : "";
            else if (c != '\n' && c != '\r')
                field.text += c;
        }
    }
}

public class EZScreenPlacement : MonoBehaviour
{
    public enum HORIZONTAL_ALIGN
    {
        NONE,
        SCREEN_LEFT,
        SCREEN_RIGHT,
        SCREEN_CENTER
    }

    public enum VERTICAL_ALIGN
    {
        NONE,
        SCREEN_TOP,
        SCREEN_BOTTOM,
        SCREEN_CENTER
    }

    public class RelativeTo
    {
        public HORIZONTAL_ALIGN horizontal;
        public VERTICAL_ALIGN vertical;
    }

    public RelativeTo relativeTo = new RelativeTo();
    public Camera RenderCamera;

    // Places the object at the chosen screen edge, in the camera's pixel units.
    public void SetCamera()
    {
        Vector3 v3Pos = Vector3.zero;
        if (relativeTo.horizontal == HORIZONTAL_ALIGN.SCREEN_LEFT)
            v3Pos.x = -Screen.width / 2.0f;
        else if (relativeTo.horizontal == HORIZONTAL_ALIGN.SCREEN_RIGHT)
            v3Pos.x = Screen.width / 2.0f;
        if (relativeTo.vertical == VERTICAL_ALIGN.SCREEN_TOP)
            v3Pos.y = Screen.height / 2.0f;
        else if (relativeTo.vertical == VERTICAL_ALIGN.SCREEN_BOTTOM)
            v3Pos.y = -Screen.height / 2.0f;
        Vector3 v3Origin = RenderCamera != null ? RenderCamera.transform.position : Vector3.zero;
        transform.position = v3Origin + v3Pos + Vector3.forward * transform.localPosition.z;
    }
}
