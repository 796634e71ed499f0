// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        // Runtime listeners are not part of what Unity serializes or copies with an object.
        [NonSerialized] private List<Delegate> m_Calls = new List<Delegate>();

        internal void Add(Delegate call) { if (call != null) Calls.Add(call); }
        internal void Remove(Delegate call) => Calls.RemoveAll(c => c.Equals(call));
        /// <summary>A snapshot, so listeners added or removed while invoking take effect next time.</summary>
        internal Delegate[] Snapshot() => Calls.ToArray();
        private List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        public void RemoveAllListeners() => Calls.Clear();
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction c in Snapshot()) c(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Snapshot()) c(arg0); }
    }
}
