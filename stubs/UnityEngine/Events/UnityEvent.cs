// Stand-in for the Unity engine's UnityEngine.Events: UnityAction and a UnityEvent that keeps its
// runtime listeners in order and calls each on Invoke. As in Unity, runtime listeners are not
// serialized, so a copied event starts without them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        List<UnityAction> m_Listeners;

        List<UnityAction> Listeners
        {
            get
            {
                if (m_Listeners == null)
                {
                    m_Listeners = new List<UnityAction>();
                }
                return m_Listeners;
            }
        }

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        public void Invoke()
        {
            // A listener may add or remove listeners; the calls of this Invoke are fixed first.
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }
}
