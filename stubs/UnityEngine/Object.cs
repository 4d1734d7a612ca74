// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_sName = "";
        internal bool m_bDestroyed;

        public virtual string name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool bANull = ReferenceEquals(a, null) || a.m_bDestroyed;
            bool bBNull = ReferenceEquals(b, null) || b.m_bDestroyed;
            if (bANull || bBNull)
                return bANull && bBNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj, false);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = (obj is Component) ? ((Component)obj).gameObject : obj as GameObject;
            if (go != null)
                go.transform.root.gameObject.m_bKeep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.active)
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c))
                        result.Add(c);
            }
            return result.ToArray();
        }
    }

    // -----
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bAsset;
        internal bool m_bKeep;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string sName)
        {
            name = sName;
            m_bAsset = Engine.AssetMode;
            AddComponent<Transform>();
            if (!m_bAsset)
                Engine.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool active
        {
            get { return m_bActive; }
            set
            {
                m_bActive = value;
                if (value)
                    foreach (Component c in m_components.ToArray())
                        Engine.Awake(c);
            }
        }

        public void SetActiveRecursively(bool bState)
        {
            active = bState;
            foreach (Transform child in transform.m_children.ToArray())
                child.gameObject.SetActiveRecursively(bState);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            m_components.Add(c);
            c.OnAdded();
            Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_bDestroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (c is T && !c.m_bDestroyed)
                    list.Add(c as T);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> list = new List<T>();
            CollectInChildren(this, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> list) where T : class
        {
            if (!go.active)
                return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_children)
                CollectInChildren(child.gameObject, list);
        }

        /// <summary>
        /// A message with no matching method is dropped silently, whereas Unity's SendMessage by
        /// default logs an error when no component receives it.
        /// </summary>
        public void SendMessage(string sMethod, object value = null)
        {
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    Engine.Invoke(mb, sMethod, value);
            }
        }

        /// <summary>
        /// Only an exact name match counts here; Unity's Find also accepts a path of names
        /// separated by slashes.
        /// </summary>
        public static GameObject Find(string sName)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.active && go.name == sName)
                    return go;
            return null;
        }
    }

    // -----
    public class Component : Object
    {
        internal GameObject m_go;
        internal bool m_bAwoken;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public override string name
        {
            get { return m_go.name; }
            set { m_go.name = value; }
        }

        // What the component brings along when added (the library's RequireComponent).
        internal virtual void OnAdded()
        {
        }

        public T GetComponent<T>() where T : class { return m_go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public T[] GetComponents<T>() where T : class { return m_go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return m_go.GetComponentsInChildren<T>(); }
        public void SendMessage(string sMethod, object value = null) { m_go.SendMessage(sMethod, value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string sMethod, object value = null)
        {
            return Engine.Invoke(this, sMethod, value, true);
        }

        public void StopCoroutine(string sMethod)
        {
            Engine.StopCoroutines(this, sMethod);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string sMenu)
        {
        }
    }
}
