// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: a component belongs to one
// GameObject and reaches its siblings through it; a Behaviour can be switched off (a script gets
// OnEnable/OnDisable for it); a MonoBehaviour is a script, whose messages (Awake, Start, Update, ...)
// the engine sends by name, and which runs coroutines and Invoke calls.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        /// <summary>Unity 4's shortcut for GetComponent&lt;Renderer&gt;().</summary>
        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        internal override string GetName()
        {
            return m_GameObject != null ? m_GameObject.name : m_Name;
        }

        internal override void SetName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
            else
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Unity also has GetComponent(Type) and GetComponent(string); this stub has only the
        /// generic form.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return m_GameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }
    }

    /// <summary>
    /// Unity's Behaviour also has isActiveAndEnabled; this stub has none, so a script here must
    /// test enabled and gameObject.activeInHierarchy itself.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        // OnEnable has been sent and OnDisable not yet.
        internal bool m_EnableSent;
        internal bool m_Started;

        /// <summary>
        /// Unity's MonoBehaviour can also start and stop a coroutine by method name; this stub
        /// takes only an IEnumerator.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineHost.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvokes(this, methodName);
        }

        public bool IsInvoking()
        {
            return EngineHost.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineHost.IsInvoking(this, methodName);
        }
    }
}
