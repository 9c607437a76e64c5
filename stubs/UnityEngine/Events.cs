// Stand-in for Unity's UnityEngine.Events (the engine can't be had here): events with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Holds only listeners added at runtime; unlike Unity there are no persistent listeners set in
    /// the Inspector, so RemoveAllListeners clears every listener the event calls.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Listeners = new List<Delegate>();

        public void RemoveAllListeners() => m_Listeners.Clear();

    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_Listeners.Add(call);

        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);

        public void Invoke()
        {
            foreach (var listener in m_Listeners.ToArray())
                ((UnityAction)listener)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => m_Listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in m_Listeners.ToArray())
                ((UnityAction<T0>)listener)(arg0);
        }
    }
}
