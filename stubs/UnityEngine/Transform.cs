// Stand-in for the engine's Transform: the hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 v3Pos = position;
                Quaternion qRot = rotation;
                if (m_parent != null)
                    m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null)
                    value.m_children.Add(this);
                position = v3Pos;
                rotation = qRot;
            }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 v3)
        {
            return position + rotation * Vector3.Scale(lossyScale, v3);
        }

        public Vector3 InverseTransformPoint(Vector3 v3)
        {
            Vector3 v3Local = Quaternion.Inverse(rotation) * (v3 - position);
            Vector3 v3Scale = lossyScale;
            return new Vector3(v3Local.x / v3Scale.x, v3Local.y / v3Scale.y, v3Local.z / v3Scale.z);
        }

        public void LookAt(Vector3 v3Target, Vector3 v3Up)
        {
            rotation = Quaternion.LookRotation(v3Target - position, v3Up);
        }

        public Transform Find(string sPath)
        {
            Transform tr = this;
            foreach (string sName in sPath.Split('/'))
            {
                Transform found = null;
                foreach (Transform child in tr.m_children)
                    if (child.name == sName)
                    {
                        found = child;
                        break;
                    }
                if (found == null)
                    return null;
                tr = found;
            }
            return tr;
        }

        public Transform GetChild(int nIndex)
        {
            return m_children[nIndex];
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }
    }
}
