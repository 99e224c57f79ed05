// Stand-in for the Unity engine's GameObject: a named node of the scene tree holding its Transform and
// components, with its own active flag, tag and layer. Find and FindGameObjectsWithTag search the
// active objects of the scene; GetComponent and friends search the components. A blank placeholder
// (an object that stands for unwritten scene or prefab content) gains a missing component on
// GetComponent<T>, as its prefab would have held it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // True while the object is in the scene, active in the hierarchy and its scripts are woken.
        internal bool m_Live;
        // Stands for unwritten scene or prefab content (see EngineHost).
        internal bool m_Placeholder;
        // Not part of the scene: a prefab-like asset that is only copied from.
        internal bool m_Asset;
        // A scene root made while a scene loads; it wakes when the scene's roots all exist.
        internal bool m_HoldWake;
        internal bool m_KeepOnLoad;
        string m_Tag = "Untagged";

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Transform())
        {
            EngineHost.AddRoot(this);
            EngineHost.Refresh(this);
        }

        internal GameObject(string name, Transform transform)
        {
            m_Name = name;
            m_Transform = transform;
            transform.m_GameObject = this;
            m_Components.Add(transform);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return ActiveChain() && !Root().m_Asset; }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>Unity 4's shortcut for GetComponent&lt;AudioSource&gt;().</summary>
        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            m_ActiveSelf = value;
            EngineHost.Refresh(this);
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)EngineHost.AddComponent(this, typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineHost.AddComponent(this, componentType);
        }

        public T GetComponent<T>() where T : Component
        {
            T found = FindComponent<T>();
            if (found == null && m_Placeholder)
            {
                found = EngineHost.AddPlaceholderComponent(this, typeof(T)) as T;
            }
            return found;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = FindInChildren<T>(this);
            if (found == null && m_Placeholder)
            {
                found = EngineHost.AddPlaceholderComponent(this, typeof(T)) as T;
            }
            return found;
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.ActiveChain())
                {
                    T found = t.m_GameObject.FindComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            CollectComponents(list);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        public void SendMessage(string methodName)
        {
            EngineHost.SendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            EngineHost.SendMessage(this, methodName, value, true);
        }

        public static GameObject Find(string name)
        {
            return EngineHost.Find(name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.FindWithTag(tag);
        }

        // Active by its own flag and every parent's, whether in the scene or in an asset.
        internal bool ActiveChain()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.m_ActiveSelf)
                {
                    return false;
                }
            }
            return true;
        }

        internal GameObject Root()
        {
            Transform t = m_Transform;
            while (t.m_Parent != null)
            {
                t = t.m_Parent;
            }
            return t.m_GameObject;
        }

        internal T FindComponent<T>() where T : class
        {
            foreach (Component c in m_Components)
            {
                T found = c as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        void CollectComponents<T>(List<T> list) where T : class
        {
            foreach (Component c in m_Components)
            {
                T found = c as T;
                if (found != null)
                {
                    list.Add(found);
                }
            }
        }

        static T FindInChildren<T>(GameObject go) where T : class
        {
            if (!go.ActiveChain())
            {
                return null;
            }
            T found = go.FindComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                found = FindInChildren<T>(child.m_GameObject);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list) where T : class
        {
            if (!includeInactive && !go.ActiveChain())
            {
                return;
            }
            go.CollectComponents(list);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectInChildren(child.m_GameObject, includeInactive, list);
            }
        }
    }
}
