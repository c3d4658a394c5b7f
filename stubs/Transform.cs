// Stand-in for Unity's Transform and RectTransform: parent and children, local and world position,
// rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPositionValue;
        Quaternion m_LocalRotationValue = Quaternion.identity;
        Vector3 m_LocalScaleValue = Vector3.one;

        /// <summary>Bumped by every move, so that cached world shapes know when to look again.</summary>
        internal static int s_Changes;

        internal Vector3 m_LocalPosition
        {
            get { return m_LocalPositionValue; }
            set { m_LocalPositionValue = value; s_Changes++; }
        }

        internal Quaternion m_LocalRotation
        {
            get { return m_LocalRotationValue; }
            set { m_LocalRotationValue = value; s_Changes++; }
        }

        internal Vector3 m_LocalScale
        {
            get { return m_LocalScaleValue; }
            set { m_LocalScaleValue = value; s_Changes++; }
        }

        internal void TakeOver(Transform old)
        {
            m_Parent = old.m_Parent;
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            m_Children.AddRange(old.m_Children);
            foreach (var c in m_Children)
                c.m_Parent = this;
            if (m_Parent != null)
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null)
                    t = t.m_Parent;
                return t;
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == m_Parent)
                return;
            var pos = position;
            var rot = rotation;
            var before = World.CollectLive(gameObject);
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            else
                World.s_Roots.Remove(gameObject);
            m_Parent = newParent;
            s_Changes++;
            if (newParent != null)
                newParent.m_Children.Add(this);
            else
                World.s_Roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            World.ApplyLiveChange(gameObject, before);
        }

        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 local)
        {
            // Scale is applied per axis and then the world rotation, which matches Unity only when
            // no rotated ancestor has non-uniform scale; Unity applies the full chain of parent
            // matrices, so in that case the results differ.
            return position + rotation * Vector3.Scale(lossyScale, local);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            var s = lossyScale;
            var p = Quaternion.Inverse(rotation) * (world - position);
            return new Vector3(s.x != 0 ? p.x / s.x : 0, s.y != 0 ? p.y / s.y : 0, s.z != 0 ? p.z / s.z : 0);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>Kept as the local position, the anchors being at the parent's pivot.</summary>
        public Vector2 anchoredPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }
    }
}
