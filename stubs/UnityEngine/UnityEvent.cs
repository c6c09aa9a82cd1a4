// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime (non-persistent) listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Runtime listeners are not serialized: a copy made by Instantiate starts with none.
    // Invoke calls the listeners present when it starts, in the order they were added; an exception
    // from a listener propagates to the caller (later listeners are not called).
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> calls;
        List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in Calls.ToArray()) c(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> calls;
        List<UnityAction<T0>> Calls { get { return calls ?? (calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Calls.RemoveAll(c => c == call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls.ToArray()) c(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1>
    {
        [NonSerialized] List<UnityAction<T0, T1>> calls;
        List<UnityAction<T0, T1>> Calls { get { return calls ?? (calls = new List<UnityAction<T0, T1>>()); } }

        public void AddListener(UnityAction<T0, T1> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Calls.RemoveAll(c => c == call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls.ToArray()) c(arg0, arg1); }
    }

    // The project only derives an event type from it; no listener is added or invoked.
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2>
    {
    }
}
