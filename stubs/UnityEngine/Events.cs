// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityEvent<T>. Listeners set in
// the scene (persistent calls, kept by Instantiate and by RemoveAllListeners) run first, then those
// added at run time. As in Unity, an exception goes to the caller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<(Object target, string method)> m_PersistentCalls = new List<(Object, string)>();
        /// <summary>A call set in the scene: the target's public method without arguments.</summary>
        public void AddPersistentCall(Object target, string methodName) => m_PersistentCalls.Add((target, methodName));
        protected void InvokePersistent()
        {
            foreach (var (target, method) in m_PersistentCalls.ToList())
                if (target != null)
                    try { target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null); }
                    catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public override void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public override void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
