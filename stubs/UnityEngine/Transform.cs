// Stand-in for the Unity engine's Transform and RectTransform: the parent/child tree of the scene and
// each node's local position, rotation and scale. World values are the parent's world transform
// applied to the local ones (scale, then rotation, then position). RectTransform adds the uGUI box:
// anchors, pivot and size, with anchoredPosition measured from the anchors in the parent's box.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only local values are stored; each world read walks up m_Parent recursively, and each world
    /// write converts back through the parent's PointToLocal or inverse rotation. SetParent keeps
    /// m_Children and the EngineHost root list in step, moving the object out of one and into the
    /// other before the local values are recomputed, and then calls EngineHost.Refresh.
    /// RectTransform works out its size and its anchor reference point from the parent's Size on
    /// every read, so a parent that is not a RectTransform counts as a zero-sized box.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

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

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.PointToWorld(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.PointToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>The world scale, as the product of the local scales up the tree.</summary>
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == null)
            {
                // A destroyed transform counts as no parent.
                parent = null;
            }
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("A transform cannot be made a child of itself or of its own children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                EngineHost.RemoveRoot(m_GameObject);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else
            {
                EngineHost.AddRoot(m_GameObject);
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                rotation = worldRotation;
                position = worldPosition;
            }
            EngineHost.Refresh(m_GameObject);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                // Unity throws a UnityException with this message rather than an
                // ArgumentOutOfRangeException, so a catch written for the stub's type would not
                // match there.
                throw new System.ArgumentOutOfRangeException("index", "Transform child out of bounds");
            }
            return m_Children[index];
        }

        /// <summary>
        /// Finds a child by name, or a descendant by a path "a/b/c". On a blank placeholder a missing
        /// child is made, as the unwritten prefab would have held it.
        /// </summary>
        public Transform Find(string name)
        {
            return FindPath(name, true);
        }

        internal Transform FindPath(string path, bool allowPlaceholder)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.m_Name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    if (!allowPlaceholder || !current.m_GameObject.m_Placeholder)
                    {
                        return null;
                    }
                    next = EngineHost.MakePlaceholderChild(current, part).m_Transform;
                }
                current = next;
            }
            return current;
        }

        public void SetAsFirstSibling()
        {
            List<Transform> siblings = m_Parent == null ? null : m_Parent.m_Children;
            if (siblings == null)
            {
                EngineHost.MoveRoot(m_GameObject, true);
                return;
            }
            siblings.Remove(this);
            siblings.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            List<Transform> siblings = m_Parent == null ? null : m_Parent.m_Children;
            if (siblings == null)
            {
                EngineHost.MoveRoot(m_GameObject, false);
                return;
            }
            siblings.Remove(this);
            siblings.Add(this);
        }

        /// <summary>Moves along the transform's own axes (Unity's default Space.Self).</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        /// <summary>Turns about the transform's own axes (Unity's default Space.Self).</summary>
        public void Rotate(Vector3 eulerAngles)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
        }

        /// <summary>The children at the moment of the call, so the loop may move or destroy them.</summary>
        public IEnumerator GetEnumerator()
        {
            // Unity's enumerator reads the live list by index, so there a child moved out during
            // the loop causes the next one to be skipped; this copy visits every child present at
            // the start.
            return m_Children.ToArray().GetEnumerator();
        }

        // A point in this transform's local space, in world space.
        internal Vector3 PointToWorld(Vector3 point)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_Parent == null ? p : m_Parent.PointToWorld(p);
        }

        // A world point, in this transform's local space.
        internal Vector3 PointToLocal(Vector3 world)
        {
            Vector3 p = m_Parent == null ? world : m_Parent.PointToLocal(world);
            Vector3 r = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Divide(r.x, m_LocalScale.x), Divide(r.y, m_LocalScale.y), Divide(r.z, m_LocalScale.z));
        }

        // A zero scale flattens the axis; a point on it is taken at 0 rather than at infinity.
        static float Divide(float value, float scale)
        {
            return scale == 0f ? 0f : value / scale;
        }

        internal virtual void CopyLocalFrom(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>
        /// The anchors, pivot and size are stored apart from m_LocalPosition, so changing them, or
        /// the parent's size, keeps the local position and shifts anchoredPosition; Unity instead
        /// keeps anchoredPosition and sizeDelta and moves the box.
        /// </summary>
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta;

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>The pivot's position relative to the anchors' reference point in the parent's box.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                m_LocalPosition = new Vector3(value.x + reference.x, value.y + reference.y, m_LocalPosition.z);
            }
        }

        /// <summary>The lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 current = offsetMin;
                Vector2 change = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x - change.x, m_SizeDelta.y - change.y);
                anchoredPosition = new Vector2(a.x + change.x * (1f - m_Pivot.x), a.y + change.y * (1f - m_Pivot.y));
            }
        }

        /// <summary>The upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 current = offsetMax;
                Vector2 change = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x + change.x, m_SizeDelta.y + change.y);
                anchoredPosition = new Vector2(a.x + change.x * m_Pivot.x, a.y + change.y * m_Pivot.y);
            }
        }

        /// <summary>The box in local space, placed around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentSize();
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size - parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
            }
            else
            {
                m_SizeDelta.y = size - parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
            }
        }

        /// <summary>Fills the array with the box's corners in world space: lower left, upper left, upper right, lower right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // A null array, or one with fewer than four elements, throws here; Unity logs an error
            // and leaves the array unfilled.
            Rect r = rect;
            fourCornersArray[0] = PointToWorld(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = PointToWorld(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = PointToWorld(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = PointToWorld(new Vector3(r.x + r.width, r.y, 0f));
        }

        internal Vector2 Size()
        {
            Vector2 parentSize = ParentSize();
            return new Vector2(m_SizeDelta.x + parentSize.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + parentSize.y * (m_AnchorMax.y - m_AnchorMin.y));
        }

        Vector2 ParentSize()
        {
            RectTransform p = m_Parent as RectTransform;
            return p == null ? Vector2.zero : p.Size();
        }

        // The point of the parent's box, in the parent's local space, that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Vector2 size = p.Size();
            float minX = -p.m_Pivot.x * size.x;
            float minY = -p.m_Pivot.y * size.y;
            return new Vector2(
                minX + size.x * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                minY + size.y * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        internal override void CopyLocalFrom(Transform source)
        {
            base.CopyLocalFrom(source);
            RectTransform r = source as RectTransform;
            if (r != null)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_Pivot = r.m_Pivot;
                m_SizeDelta = r.m_SizeDelta;
            }
        }
    }
}
