// Stand-in for the engine's runtime: the frame loop, lifecycle calls, coroutines, Instantiate, Destroy, levels and native messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // What the host sets up
        public static bool AssetMode;
        public static string[] Levels = new string[0];
        public static Action<string> LevelBuilder;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static string PersistentDataPath = "UserData";
        public static bool QuitRequested;
        public static List<string> Printed = new List<string>();

        internal static int s_nFrame;
        internal static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        static List<GameObject> s_scene = new List<GameObject>();
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<Object> s_pendingDestroy = new List<Object>();
        static List<Component> s_pendingAwake = new List<Component>();
        static Queue<string[]> s_nativeMessages = new Queue<string[]>();
        static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static int s_nDeferAwake;
        static bool s_bInEndOfFrame;
        static object s_pendingLevel;

        public static void Print(string sText)
        {
            Printed.Add(sText);
            Console.WriteLine(sText);
        }

        public static void RegisterAsset(string sPath, Object asset)
        {
            s_assets[sPath] = asset;
        }

        // What the platform's UnitySendMessage does: delivered at the start of the next frame.
        public static void SendNativeMessage(string sObject, string sMethod, string sText)
        {
            s_nativeMessages.Enqueue(new string[] { sObject, sMethod, sText });
        }

        public static void FreshStart()
        {
            foreach (GameObject go in SceneObjects())
                if (go.transform.m_parent == null)
                    DestroyNow(go);
            s_scene.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            s_pendingAwake.Clear();
            s_nativeMessages.Clear();
            s_assets.Clear();
            s_pendingLevel = null;
            s_nFrame = 0;
            Time.time = 0.0f;
            Time.realtimeSinceStartup = 0.0f;
            Time.timeScale = 1.0f;
            Input.Clear();
            TouchScreenKeyboard.s_current = null;
            PlayerPrefs.s_values = null;
            Random.s_random = new System.Random(0);
            GUI.s_sLast = null;
            QuitRequested = false;
            Printed.Clear();
        }

        internal static void Register(GameObject go)
        {
            s_scene.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return s_scene.FindAll(go => !go.m_bDestroyed);
        }

        // ----- Lifecycle
        internal static void Awake(Component c)
        {
            if (c.m_bAwoken || c.m_bDestroyed || c.m_go.m_bAsset || !c.m_go.m_bActive)
                return;
            if (s_nDeferAwake > 0)
            {
                if (!s_pendingAwake.Contains(c))
                    s_pendingAwake.Add(c);
                return;
            }
            c.m_bAwoken = true;
            if (c is MonoBehaviour)
                Invoke((MonoBehaviour)c, "Awake");
        }

        // Builds objects whose Awake waits until all their fields are set, as a scene load does.
        public static void Build(Action build)
        {
            s_nDeferAwake++;
            try
            {
                build();
            }
            finally
            {
                s_nDeferAwake--;
            }
            if (s_nDeferAwake == 0)
            {
                List<Component> pending = new List<Component>(s_pendingAwake);
                s_pendingAwake.Clear();
                foreach (Component c in pending)
                    Awake(c);
            }
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return !mb.m_bDestroyed && mb.enabled && mb.m_go.m_bActive && !mb.m_go.m_bAsset;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour && IsLive((MonoBehaviour)c))
                        list.Add((MonoBehaviour)c);
            return list;
        }

        static void CallAll(string sMethod)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.m_bStarted && IsLive(mb))
                    Invoke(mb, sMethod);
        }

        public static void Frame()
        {
            int nMessages = s_nativeMessages.Count;
            for (int i = 0; i < nMessages; i++)
            {
                string[] msg = s_nativeMessages.Dequeue();
                GameObject target = GameObject.Find(msg[0]);
                if (target != null)
                    target.SendMessage(msg[1], msg[2]);
            }
            TouchScreenKeyboard.Type(Input.inputString);

            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.m_bStarted && IsLive(mb))
                {
                    mb.m_bStarted = true;
                    Invoke(mb, "Start");
                }
            }
            CallAll("Update");
            ResumeCoroutines(co => co.m_nKind == Coroutine.FRAME || (co.m_nKind == Coroutine.SECONDS && Time.time + 1e-4f >= co.m_fResumeTime));
            CallAll("LateUpdate");
            CallAll("OnGUI");
            s_bInEndOfFrame = true;
            ResumeCoroutines(co => co.m_nKind == Coroutine.END_OF_FRAME);
            s_bInEndOfFrame = false;

            Object[] pending = s_pendingDestroy.ToArray();
            s_pendingDestroy.Clear();
            foreach (Object obj in pending)
                Destroy(obj, true);

            if (s_pendingLevel != null)
                LoadLevelNow();

            Input.Clear();
            s_nFrame++;
            Time.time += Time.deltaTime;
            // The realtime clock moves a fixed sixtieth of a second per frame here, whereas Unity
            // reads it from the real clock.
            Time.realtimeSinceStartup += 1.0f / 60.0f;
        }

        static void ResumeCoroutines(Predicate<Coroutine> due)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (due(co) && !co.m_bDone && s_nFrame >= co.m_nResumeFrame && IsLive(co.m_owner))
                    Advance(co);
        }

        // ----- Reflection calls, SendMessage
        static MethodInfo FindMethod(Type type, string sMethod)
        {
            string sKey = type.FullName + ":" + sMethod;
            MethodInfo found;
            if (s_methods.TryGetValue(sKey, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == sMethod && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
            s_methods[sKey] = found;
            return found;
        }

        internal static Coroutine Invoke(MonoBehaviour mb, string sMethod, object value = null, bool bNamed = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), sMethod);
            if (m == null)
                return null;
            object result;
            try
            {
                result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError("Exception in " + mb.GetType().Name + "." + sMethod + ": " + e.InnerException);
                return null;
            }
            IEnumerator routine = result as IEnumerator;
            return routine != null ? StartCoroutine(mb, routine, bNamed ? sMethod : null) : null;
        }

        // ----- Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string sName)
        {
            Coroutine co = new Coroutine();
            co.m_owner = mb;
            co.m_routine = routine;
            co.m_sName = sName;
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                bool bMore;
                try
                {
                    bMore = co.m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in coroutine of " + co.m_owner.GetType().Name + ": " + e);
                    bMore = false;
                }
                if (co.m_bDone)
                    return;
                if (!bMore)
                {
                    co.m_bDone = true;
                    s_coroutines.Remove(co);
                    foreach (Coroutine waiter in co.m_waiters)
                        if (!waiter.m_bDone)
                            Advance(waiter);
                    return;
                }
                object yielded = co.m_routine.Current;
                Coroutine inner = yielded as Coroutine;
                if (inner != null)
                {
                    if (inner.m_bDone)
                        continue;
                    co.m_nKind = Coroutine.WAIT;
                    inner.m_waiters.Add(co);
                    return;
                }
                co.m_nResumeFrame = s_nFrame + 1;
                if (yielded is WaitForSeconds)
                {
                    co.m_nKind = Coroutine.SECONDS;
                    co.m_fResumeTime = Time.time + ((WaitForSeconds)yielded).m_fSeconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.m_nKind = Coroutine.END_OF_FRAME;
                    co.m_nResumeFrame = s_bInEndOfFrame ? s_nFrame + 1 : s_nFrame;
                }
                else
                {
                    co.m_nKind = Coroutine.FRAME;
                }
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, string sName)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (co.m_owner == (Object)mb && (sName == null || co.m_sName == sName))
                {
                    co.m_bDone = true;
                    s_coroutines.Remove(co);
                }
        }

        // ----- Instantiate
        internal static Object Clone(Object original, Vector3? v3Pos, Quaternion? qRot)
        {
            GameObject src = (original is Component) ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> clones = new List<GameObject>();
            GameObject root = CloneTree(src, null, map, clones);
            // The clone's root is always active here, whereas Unity gives the copy the active
            // state of the original.
            root.m_bActive = true;
            root.name = src.name + "(Clone)";
            if (v3Pos.HasValue)
            {
                root.transform.localPosition = v3Pos.Value;
                root.transform.localRotation = qRot.Value;
            }
            foreach (Object obj in map.Values)
                if (obj is Component && !(obj is Transform))
                    RemapFields(obj, map);
            foreach (GameObject go in clones)
                foreach (Component c in go.m_components.ToArray())
                    Awake(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<GameObject> clones)
        {
            GameObject go = (GameObject)src.ShallowCopy();
            go.m_components = new List<Component>();
            go.m_bAsset = AssetMode;
            go.m_bKeep = false;
            map[src] = go;
            foreach (Component comp in src.m_components)
            {
                // MemberwiseClone copies every field, private and unserialized ones as well, and
                // the copy shares the original's lists and other reference values that are not
                // arrays; Unity's Instantiate copies through serialization, so fields it does not
                // serialize start at their defaults and serialized lists are duplicated.
                Component c = (Component)comp.ShallowCopy();
                c.m_go = go;
                c.m_bAwoken = false;
                if (c is MonoBehaviour)
                    ((MonoBehaviour)c).m_bStarted = false;
                go.m_components.Add(c);
                map[comp] = c;
            }
            Transform tr = go.transform;
            tr.m_children = new List<Transform>();
            tr.m_parent = (parent != null) ? parent.transform : null;
            if (parent != null)
                parent.transform.m_children.Add(tr);
            if (!go.m_bAsset)
                Register(go);
            clones.Add(go);
            foreach (Transform child in src.transform.m_children)
                CloneTree(child.gameObject, go, map, clones);
            return go;
        }

        static void RemapFields(Object obj, Dictionary<Object, Object> map)
        {
            for (Type t = obj.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(obj);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped))
                    {
                        f.SetValue(obj, mapped);
                    }
                    else if (value is Array && !f.FieldType.GetElementType().IsValueType)
                    {
                        Array copy = (Array)((Array)value).Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object && map.TryGetValue((Object)copy.GetValue(i), out mapped))
                                copy.SetValue(mapped, i);
                        f.SetValue(obj, copy);
                    }
                }
            }
        }

        // ----- Destroy
        internal static void Destroy(Object obj, bool bNow)
        {
            if (ReferenceEquals(obj, null) || obj.m_bDestroyed)
                return;
            if (!bNow)
            {
                s_pendingDestroy.Add(obj);
                return;
            }
            if (obj is GameObject)
            {
                DestroyNow((GameObject)obj);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                CallOnDestroy(c);
                MarkDestroyed(c);
                c.m_go.m_components.Remove(c);
            }
            else
            {
                obj.m_bDestroyed = true;
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.m_bDestroyed)
                return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_components.ToArray())
                    CallOnDestroy(c);
            foreach (GameObject g in tree)
            {
                g.m_bDestroyed = true;
                foreach (Component c in g.m_components)
                    MarkDestroyed(c);
                s_scene.Remove(g);
            }
            if (go.transform.m_parent != null)
                go.transform.m_parent.m_children.Remove(go.transform);
        }

        /// <summary>
        /// Only OnDestroy is sent on the way out; OnDisable, which Unity calls first, is never
        /// invoked by this stub, and neither is OnEnable.
        /// </summary>
        static void CallOnDestroy(Component c)
        {
            if (c is MonoBehaviour && c.m_bAwoken && !c.m_bDestroyed)
                Invoke((MonoBehaviour)c, "OnDestroy");
        }

        static void MarkDestroyed(Component c)
        {
            c.m_bDestroyed = true;
            if (c is MonoBehaviour)
                StopCoroutines((MonoBehaviour)c, null);
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children)
                CollectTree(child.gameObject, tree);
        }

        // ----- Levels
        internal static void RequestLevel(object level)
        {
            s_pendingLevel = level;
        }

        static void LoadLevelNow()
        {
            object level = s_pendingLevel;
            s_pendingLevel = null;
            string sName = (level is int) ? ((int)level < Levels.Length ? Levels[(int)level] : null) : (string)level;
            if (sName == null || LevelBuilder == null)
            {
                Debug.LogError("Level '" + level + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in SceneObjects())
                if (go.transform.m_parent == null && !go.m_bKeep)
                    DestroyNow(go);
            Build(() => LevelBuilder(sName));
            Application.loadedLevelName = sName;
            Print("Loaded level " + sName);
        }
    }

    // -----
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int FRAME = 0, SECONDS = 1, END_OF_FRAME = 2, WAIT = 3;

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_sName;
        internal bool m_bDone;
        internal int m_nKind;
        internal int m_nResumeFrame;
        internal float m_fResumeTime;
        internal List<Coroutine> m_waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;

        public WaitForSeconds(float fSeconds)
        {
            m_fSeconds = fSeconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
