// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (coroutines, Invoke, print), the
// coroutine yields, Time and AsyncOperation. The frame loop that runs them is Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnabledNotified;
        internal int m_Order;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.CallByName(this, methodName, value, out bool found);
            if (!found) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return result is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
        }
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.m_Routine == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_MethodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
        public bool IsInvoking(string methodName) => Engine.Invokes.Any(i => i.Owner == this && i.Method == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }


    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double m_End;
        public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time - 1e-6; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_End;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    /// <summary>An operation done in the background; it is seen done at the start of a frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Task m_Task;
        internal bool m_Done;
        /// <summary>
        /// Only isDone is offered here. Unity's AsyncOperation also reports progress and raises a
        /// completed event.
        /// </summary>
        public bool isDone => m_Done;
        internal void Finish() => m_Done = true;
    }

    /// <summary>Simulated time: each frame lasts 20 ms.</summary>
    public static class Time
    {
        public const float FrameLength = 0.02f;
        public static int frameCount { get; internal set; }
        internal static double s_Time;
        /// <summary>
        /// time, realtimeSinceStartup and deltaTime all come from the simulated 20 ms frames. In
        /// Unity, realtimeSinceStartup follows the wall clock and deltaTime varies from frame to
        /// frame.
        /// </summary>
        public static float time => (float)s_Time;
        public static float realtimeSinceStartup => (float)s_Time;
        public static float deltaTime => FrameLength;
    }
}
