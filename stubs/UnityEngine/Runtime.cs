// Stand-in for the engine's services: Time, Application, Input, Resources, PlayerPrefs, Debug, Screen, GUI and the mobile keyboard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Menu = 319
    }

    public static class Time
    {
        public static float time;
        public static float realtimeSinceStartup;
        public static float timeScale = 1.0f;

        public static float deltaTime
        {
            // A fixed step of timeScale/60 seconds, unlike Unity, which measures the last frame;
            // at timeScale 1 this is about 0.0167.
            get { return timeScale / 60.0f; }
        }

        public static int frameCount
        {
            get { return Engine.s_nFrame; }
        }
    }

    public static class Application
    {
        public static string loadedLevelName = "";

        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

        public static void LoadLevel(string sName)
        {
            Engine.RequestLevel(sName);
        }

        public static void LoadLevel(int nIndex)
        {
            Engine.RequestLevel(nIndex);
        }

        public static void Quit()
        {
            Engine.Print("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    // Set by the host for one frame.
    public static class Input
    {
        public static HashSet<string> s_buttonsDown = new HashSet<string>();
        public static bool s_bMouseDown;
        public static bool s_bMouseHeld;
        public static Vector3 s_v3Mouse = Vector3.zero;
        public static string s_sTyped = "";

        public static Vector3 mousePosition { get { return s_v3Mouse; } }
        public static string inputString { get { return s_sTyped; } }

        public static bool GetButtonDown(string sName) { return s_buttonsDown.Contains(sName); }
        public static bool GetKeyDown(KeyCode key) { return s_buttonsDown.Contains(key.ToString()); }
        /// <summary>
        /// Only button 0 is ever reported in this stub; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int nButton) { return nButton == 0 && s_bMouseDown; }
        public static bool GetMouseButton(int nButton) { return nButton == 0 && (s_bMouseHeld || s_bMouseDown); }

        internal static void Clear()
        {
            s_buttonsDown.Clear();
            s_bMouseDown = false;
            s_sTyped = "";
        }
    }

    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard s_current;

        public string text;
        public bool done;

        public bool active
        {
            get { return s_current == this && !done; }
        }

        public static TouchScreenKeyboard Open(string sText)
        {
            s_current = new TouchScreenKeyboard();
            s_current.text = sText ?? "";
            Engine.Print("[keyboard] opened");
            return s_current;
        }

        internal static void Type(string sTyped)
        {
            if (s_current == null || s_current.done)
                return;
            foreach (char c in sTyped)
            {
                if (c == '\n' || c == '\r')
                    s_current.done = true;
                else if (c == '\b')
                    s_current.text = s_current.text.Length > 0 ? s_current.text.Substring(0, s_current.text.Length - 1) : "";
                else if (!s_current.done)
                    s_current.text += c;
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string sPath)
        {
            return Load(sPath, typeof(Object));
        }

        public static Object Load(string sPath, Type type)
        {
            Object asset;
            if (Engine.s_assets.TryGetValue(sPath, out asset))
                return type.IsInstanceOfType(asset) ? asset : null;
            string sFile = Path.Combine(AppContext.BaseDirectory, "Resources", sPath + ".txt");
            if (File.Exists(sFile) && type.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = new TextAsset();
                text.name = Path.GetFileName(sPath);
                text.text = File.ReadAllText(sFile);
                return text;
            }
            return null;
        }
    }

    // Kept in one file in persistentDataPath.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string sLine in File.ReadAllLines(FilePath))
                        {
                            int nEq = sLine.IndexOf('=');
                            if (nEq > 0)
                                s_values[sLine.Substring(0, nEq)] = sLine.Substring(nEq + 1);
                        }
                }
                return s_values;
            }
        }

        public static int GetInt(string sKey, int nDefault = 0)
        {
            string sValue;
            int nValue;
            return Values.TryGetValue(sKey, out sValue) && int.TryParse(sValue, out nValue) ? nValue : nDefault;
        }

        public static void SetInt(string sKey, int nValue)
        {
            SetString(sKey, nValue.ToString());
        }

        public static string GetString(string sKey, string sDefault = "")
        {
            string sValue;
            return Values.TryGetValue(sKey, out sValue) ? sValue : sDefault;
        }

        public static void SetString(string sKey, string sValue)
        {
            Values[sKey] = sValue;
            // Every set rewrites the whole file in this stub, while Unity writes to disk on Save
            // or on quit.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
                lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
    }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// Fixed at 1024x768 in this stub, unlike Unity, which reports the actual screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public static class GUI
    {
        internal static string s_sLast;

        public static void Label(Rect rect, string sText)
        {
            if (sText != s_sLast)
                Engine.Print("[label] " + sText);
            s_sLast = sText;
        }
    }

    public static class LayerMask
    {
        static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "GUI" };

        public static int NameToLayer(string sName)
        {
            return Array.IndexOf(s_layers, sName);
        }
    }
}
