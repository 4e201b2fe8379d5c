// Stand-in for the engine's UnityEngine.Events (UnityEvent, UnityAction), for the game's scripts to
// build and run without the engine. Listeners are kept in order and called on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Shared listener list of the UnityEvent family.</summary>
    public abstract class UnityEventBase
    {
        // Instantiate copies the listeners; those whose target is a component inside the copied
        // object then call the copy's component (as inspector-set listeners do in the engine).
        private List<Delegate> listeners = new List<Delegate>();

        private List<Delegate> List
        {
            get
            {
                if (listeners == null)
                    listeners = new List<Delegate>();
                return listeners;
            }
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
                List.Add(call);
        }

        protected void RemoveDelegate(Delegate call)
        {
            if (call != null)
                List.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners()
        {
            List.Clear();
        }

        /// <summary>Stand-in only: how many listeners are attached.</summary>
        public int ListenerCount
        {
            get { return List.Count; }
        }

        /// <summary>The listeners at the moment of the call; ones added or removed during Invoke
        /// take effect from the next Invoke.</summary>
        protected Delegate[] Snapshot()
        {
            return List.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
