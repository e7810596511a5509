// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent, lists of listeners called in the
// order they were added. Only run-time listeners exist (AddListener); there are no listeners from scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal abstract void Clear();

        public void RemoveAllListeners() => Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners = new List<UnityAction>(_listeners) { call };

        public void RemoveListener(UnityAction call)
        {
            List<UnityAction> list = new List<UnityAction>(_listeners);
            list.Remove(call);
            _listeners = list;
        }

        internal override void Clear() => _listeners = new List<UnityAction>();

        // A listener added or removed while the event runs takes effect from the next Invoke.
        public void Invoke()
        {
            foreach (UnityAction call in _listeners)
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners = new List<UnityAction<T0>>(_listeners) { call };

        public void RemoveListener(UnityAction<T0> call)
        {
            List<UnityAction<T0>> list = new List<UnityAction<T0>>(_listeners);
            list.Remove(call);
            _listeners = list;
        }

        internal override void Clear() => _listeners = new List<UnityAction<T0>>();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _listeners)
                call(arg0);
        }
    }
}
