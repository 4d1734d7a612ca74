// The console program that does the engine's part: it loads a level, runs frames and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the engine from the console. Main reads the arguments, starts the requested scene, then
/// runs one typed command per line until quit is requested or the input ends.
/// </summary>
public static class HostProgram
{
    public static int Main(string[] args)
    {
        RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        string sData = Path.Combine(Directory.GetCurrentDirectory(), "UserData");
        string sScene = "Logo";
        // Arguments are parsed as follows. "--platform NAME" is parsed as a RuntimePlatform
        // without regard to case, and an unknown name makes Enum.Parse throw. "--data PATH" sets
        // the data folder. Any other argument becomes the scene, and the last one wins. For
        // example, "--platform android Menu" gives Android and the Menu scene. A trailing
        // "--platform" with no value becomes the scene name.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--platform" && i + 1 < args.Length)
                platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
            else if (args[i] == "--data" && i + 1 < args.Length)
                sData = args[++i];
            else
                sScene = args[i];
        }

        Start(platform, sData, sScene);
        string sLine;
        // The loop ends on the quit command or at end of input, when ReadLine returns null.
        while (!Engine.QuitRequested && (sLine = Console.ReadLine()) != null)
            Command(sLine);
        return 0;
    }

    public static void Start(RuntimePlatform platform, string sDataPath, string sScene)
    {
        // Scenes.Setup fills Engine.Levels and Engine.LevelBuilder, so it comes before the first
        // LoadLevel. The single frame afterwards lets the loaded scene run once before the first
        // command.
        Engine.FreshStart();
        Engine.Platform = platform;
        Engine.PersistentDataPath = sDataPath;
        Scenes.Setup();
        Application.LoadLevel(sScene);
        Frames(1);
    }

    public static void Frames(int nCount)
    {
        // Stops early once quit is requested, and a count of zero or less runs no frames.
        for (int i = 0; i < nCount && !Engine.QuitRequested; i++)
            Engine.Frame();
    }

    static float Number(string sText)
    {
        // Invariant culture makes "0.5" parse with a dot on any locale. Text that is empty or not
        // a number throws FormatException.
        return float.Parse(sText, CultureInfo.InvariantCulture);
    }

    public static void Command(string sLine)
    {
        // The split gives at most two parts, the command word and the rest, so "type hello world"
        // keeps "hello world" whole. An empty line gives an empty command, which does nothing.
        string[] words = sLine.Trim().Split(new char[] { ' ' }, 2);
        string sArg = words.Length > 1 ? words[1] : "";
        // Every command except screen releases a mouse button held since the last drag, so
        // printing the screen does not end a drag.
        if (words[0] != "screen")
            Input.s_bMouseHeld = false;

        switch (words[0])
        {
            case "wait":
                // Seconds are turned into frames at 60 per second and rounded: "wait 1.5" runs 90
                // frames, and "wait 0.01" rounds 0.6 up to 1.
                Frames((int)Math.Round(Number(sArg) * 60.0f));
                break;
            case "click":
                Click(sArg);
                break;
            case "key":
                Input.s_buttonsDown.Add(sArg);
                Frames(1);
                break;
            case "type":
                // The two-character escapes \n and \b in the typed text become a newline and a
                // backspace before they reach the input.
                Input.s_sTyped = sArg.Replace("\\n", "\n").Replace("\\b", "\b");
                Frames(1);
                break;
            case "drag":
                Drag(sArg);
                break;
            case "load":
                Application.LoadLevel(sArg);
                Frames(1);
                break;
            case "screen":
                PrintScreen();
                break;
            case "quit":
                Engine.QuitRequested = true;
                break;
            case "":
                break;
            default:
                // Any unknown word prints the usage line, and no frame runs.
                Console.WriteLine("commands: wait S | click NAME | key NAME | type TEXT | drag DX DY | load SCENE | screen | quit");
                break;
        }
    }

    static void Click(string sName)
    {
        // The object must carry a UIButton, otherwise the click is reported and skipped. The tap
        // is sent straight to the button's OnInput, not placed on the screen, and then one frame
        // runs.
        GameObject go = GameObject.Find(sName);
        UIButton btn = go != null ? go.GetComponent<UIButton>() : null;
        if (btn == null)
        {
            Console.WriteLine("no button " + sName);
            return;
        }
        POINTER_INFO info = new POINTER_INFO();
        info.evt = POINTER_INFO.INPUT_EVENT.TAP;
        btn.OnInput(ref info);
        Frames(1);
    }

    // Press at the screen centre, move by (DX, DY) over ten frames, and hold until the next command.
    static void Drag(string sArg)
    {
        string[] values = sArg.Split(' ');
        // Trace for "drag 100 0": the press happens at the centre in the first frame, then the ten
        // following frames move the pointer by 10, 20 and so on up to 100 pixels. A missing second
        // value throws IndexOutOfRangeException.
        Vector3 v3Start = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Vector3 v3Delta = new Vector3(Number(values[0]), Number(values[1]), 0);
        Input.s_v3Mouse = v3Start;
        Input.s_bMouseDown = true;
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            Input.s_bMouseHeld = true;
            Input.s_v3Mouse = v3Start + v3Delta * (i / 10.0f);
            Frames(1);
        }
        Input.s_bMouseHeld = true;
    }

    static string PathOf(Transform tr)
    {
        // Builds a path from the root down by recursion, for example
        // "RootMenu/PlayMenu/PlayButton".
        return tr.parent == null ? tr.name : PathOf(tr.parent) + "/" + tr.name;
    }

    public static void PrintScreen()
    {
        StringBuilder sb = new StringBuilder("[screen]\n");
        // Lists every enabled renderer and every enabled camera. Renderers show their path,
        // position, materials as name:shader, the sprite alpha to two decimals and any sprite,
        // button or text-field text.
        foreach (UnityEngine.Object obj in UnityEngine.Object.FindObjectsOfType(typeof(Component)))
        {
            Renderer rd = obj as Renderer;
            Camera cam = obj as Camera;
            if (rd != null && rd.enabled)
            {
                sb.Append("  " + PathOf(rd.transform) + " " + rd.transform.position);
                List<string> mats = new List<string>();
                foreach (Material mat in rd.sharedMaterials)
                    mats.Add(mat.name + ":" + mat.shader.name);
                // A renderer with no materials, such as the partner logos, gets no bracket at all.
                if (mats.Count > 0)
                    sb.Append(" [" + string.Join(", ", mats) + "]");
                SpriteRoot sprite = rd.GetComponent<SpriteRoot>();
                if (sprite != null)
                    sb.Append(" alpha " + sprite.color.a.ToString("F2", CultureInfo.InvariantCulture));
                // When the renderer has no SpriteRoot, none of the type tests match, so no text is
                // added.
                string sText = sprite is SpriteText ? ((SpriteText)sprite).Text : sprite is UIButton ? ((UIButton)sprite).Text : sprite is UITextField ? ((UITextField)sprite).text : null;
                if (!string.IsNullOrEmpty(sText))
                    sb.Append(" \"" + sText + "\"");
                sb.Append("\n");
            }
            else if (cam != null && cam.enabled)
            {
                sb.Append("  camera " + PathOf(cam.transform) + " " + cam.transform.position + " fov " + cam.fov.ToString("F1", CultureInfo.InvariantCulture) + "\n");
            }
        }
        // TrimEnd drops the final newline before the block is printed.
        Engine.Print(sb.ToString().TrimEnd());
    }
}
