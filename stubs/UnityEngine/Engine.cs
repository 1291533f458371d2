// Stand-in for the Unity engine's player loop: the scene's objects, the scripts' lifecycle (Awake,
// OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, Invoke, SendMessage,
// Instantiate and Destroy, and the frame loop in simulated time. A script's exception is logged and
// the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double time)> s_ToDestroy = new List<(Object, double)>();
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        static readonly ConcurrentQueue<(string obj, string method, string message)> s_Messages = new ConcurrentQueue<(string, string, string)>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>While the scene is being built, nothing runs; StartScene wakes it.</summary>
        public static bool Loading { get; set; }
        /// <summary>Script execution order (lower runs first; 0 by default).</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
        /// <summary>Called at the start of every frame, before the scripts: devices simulated beside the app.</summary>
        public static event Action FrameStarted;

        internal class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Repeat;
        }

        internal static void Register(GameObject g) => s_Objects.Add(g);

        internal static IEnumerable<GameObject> Roots => s_Objects.Where(g => !g.m_Destroyed && !g.m_IsPrefab && g.transform.parent == null);

        /// <summary>Marks an object tree as a prefab asset: outside the scene, only cloned.</summary>
        public static void MakePrefab(GameObject root)
        {
            foreach (GameObject g in root.SelfAndDescendants(true)) g.m_IsPrefab = true;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.m_Order = ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0;
                s_Behaviours.Add(b);
                if (!Loading && b.gameObject.activeInHierarchy) Refresh(b);
            }
        }

        /// <summary>Wakes the built scene: Awake and OnEnable of the active scripts in execution order.</summary>
        public static void StartScene()
        {
            Loading = false;
            foreach (MonoBehaviour b in Ordered()) Refresh(b);
        }

        /// <summary>
        /// Scripts with the same execution order run in the order they were added, so the order is
        /// fixed here; Unity gives no such guarantee among them.
        /// </summary>
        static List<MonoBehaviour> Ordered() =>
            s_Behaviours.Where(b => !b.m_Destroyed).Select((b, i) => (b, i)).OrderBy(x => x.b.m_Order).ThenBy(x => x.i).Select(x => x.b).ToList();

        // ---------------------------------------------------------------- lifecycle

        internal static void ActivationChanged(GameObject g, bool before)
        {
            if (Loading || g.m_IsPrefab || before == g.activeInHierarchy) return;
            bool active = g.activeInHierarchy;
            foreach (GameObject o in g.SelfAndDescendants(true).ToList())
                foreach (MonoBehaviour b in o.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    if (!active) StopCoroutines(b, c => true);
                    Refresh(b);
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!Loading && b is MonoBehaviour m && b.gameObject != null && !b.gameObject.m_IsPrefab) Refresh(m);
        }

        /// <summary>Brings a script's Awake/OnEnable/OnDisable state in line with its object.</summary>
        static void Refresh(MonoBehaviour b)
        {
            if (b.m_Destroyed || b.gameObject == null) return;
            if (!b.m_Awoken && b.gameObject.activeInHierarchy)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
            bool shouldBe = b.m_Awoken && b.m_Enabled && b.gameObject.activeInHierarchy && !b.m_Destroyed;
            if (shouldBe != b.m_EnabledNotified)
            {
                b.m_EnabledNotified = shouldBe;
                Call(b, shouldBe ? "OnEnable" : "OnDisable");
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_Methods[(type, name)] = m;
        }

        /// <summary>Calls a script's message (Awake, Update...) if it has one; exceptions are logged.</summary>
        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            object result = Invoke(b, m, null);
            // Any message that returns an IEnumerator is started as a coroutine, Awake, OnEnable
            // and Update included; Unity does this for Start, but it does not run an enumerator
            // returned by Awake or Update.
            if (result is IEnumerator e && b.gameObject.activeInHierarchy) StartCoroutine(b, e, name);
        }

        internal static object CallByName(MonoBehaviour b, string name, object value, out bool found)
        {
            MethodInfo m = Method(b.GetType(), name);
            found = m != null;
            if (m == null) return null;
            return Invoke(b, m, m.GetParameters().Length == 1 ? value : null);
        }

        static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { Convert(arg, m.GetParameters()[0].ParameterType) } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Runs an action of a script or of the user; an exception is logged, as Unity does.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void SendMessage(GameObject g, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            if (g.activeInHierarchy)
                foreach (MonoBehaviour b in g.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    CallByName(b, method, value, out bool found);
                    received |= found;
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        /// <summary>A message from Java (UnitySendMessage): delivered to the named object at the next frame.</summary>
        public static void UnitySendMessage(string objectName, string method, string message) => s_Messages.Enqueue((objectName, method, message));

        /// <summary>Work handed to the main thread (a device's or the phone's answer): run at the next frame.</summary>
        public static void Post(Action action) => s_Posted.Enqueue(action);

        // ---------------------------------------------------------------- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = b, m_Routine = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour b, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.m_Owner == b && !c.m_Done && which(c)).ToList())
            {
                c.m_Done = true;
                s_Coroutines.Remove(c);
            }
        }

        /// <summary>Runs a coroutine up to its next wait.</summary>
        static void Step(Coroutine c)
        {
            c.m_Wait = null;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = current;
                c.m_ResumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds w) c.m_ResumeTime = Time.s_Time + w.m_Seconds - 1e-6;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            if (c.m_Done) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= c.m_ResumeTime;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount >= c.m_ResumeFrame;
            }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat) =>
            Invokes.Add(new InvokeEntry { Owner = b, Method = method, Time = Time.s_Time + Math.Max(0, time) - 1e-6, Repeat = repeat });

        // ---------------------------------------------------------------- web requests

        internal static void AddPending(AsyncOperation op) { lock (s_Pending) s_Pending.Add(op); }

        // ---------------------------------------------------------------- the frame

        /// <summary>One frame of 20 ms: devices, messages, Start, Update, Invoke, coroutines, destroys.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Time moves in fixed steps of FrameLength per frame, not with the clock. If
            // FrameLength is 0.02, frame 50 gives Time.s_Time 1.0 however long the frame really
            // took, unlike Unity, where time follows the real clock.
            Time.s_Time = Time.frameCount * (double)Time.FrameLength;

            List<AsyncOperation> done;
            lock (s_Pending) { done = s_Pending.ToList(); s_Pending.Clear(); }
            foreach (AsyncOperation op in done)
            {
                // The frame waits on each pending request's task for up to 30 seconds, then
                // finishes the request whether or not the task has ended; in Unity, requests run
                // in the background while frames go on.
                try { op.m_Task?.Wait(TimeSpan.FromSeconds(30)); } catch (AggregateException) { }
                Guard(op.Finish);
            }

            Guard(() => FrameStarted?.Invoke());
            for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out Action posted); n--) Guard(posted);
            while (s_Messages.TryDequeue(out var msg))
            {
                GameObject target = GameObject.Find(msg.obj);
                if (target != null) Guard(() => SendMessage(target, msg.method, msg.message, SendMessageOptions.DontRequireReceiver));
            }

            List<MonoBehaviour> ordered = Ordered();
            foreach (MonoBehaviour b in ordered)
                if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in ordered)
                if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed) Call(b, "Update");

            foreach (InvokeEntry i in Invokes.Where(i => i.Time <= Time.s_Time).ToList())
            {
                if (!Invokes.Contains(i) || i.Owner.m_Destroyed) continue;
                if (i.Repeat > 0) i.Time += i.Repeat; else Invokes.Remove(i);
                CallByName(i.Owner, i.Method, null, out bool found);
                if (!found) Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
            }

            foreach (Coroutine c in s_Coroutines.ToList()) if (Ready(c)) Step(c);

            foreach (var d in s_ToDestroy.Where(d => d.time <= Time.s_Time).ToList())
            {
                s_ToDestroy.Remove(d);
                DestroyNow(d.obj);
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            s_ToDestroy.Add((obj, Time.s_Time + delay - 1e-6));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (GameObject o in g.SelfAndDescendants(true).Reverse().ToList())
                    foreach (Component c in o.m_Components.ToList()) DestroyComponent(c);
                foreach (GameObject o in g.SelfAndDescendants(true).ToList()) o.m_Destroyed = true;
                g.transform.m_Parent?.m_Children.Remove(g.transform);
                s_Objects.RemoveAll(o => o.m_Destroyed);
            }
            else if (obj is Component c && !(c is Transform)) { DestroyComponent(c); c.gameObject.m_Components.Remove(c); }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.m_EnabledNotified) { b.m_EnabledNotified = false; Call(b, "OnDisable"); }
                if (b.m_Awoken) Call(b, "OnDestroy");
                StopCoroutines(b, x => true);
                Invokes.RemoveAll(i => i.Owner == b);
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }

        /// <summary>Ends the program as Unity does on quit: OnApplicationQuit, then OnDisable and OnDestroy.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is called here. Unity goes on to disable and destroy the
            // scene's objects, which calls OnDisable and OnDestroy, and this stub does not.
            foreach (MonoBehaviour b in Ordered()) if (b.m_Awoken) Call(b, "OnApplicationQuit");
        }

        // ---------------------------------------------------------------- find

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject root in Roots.ToList())
                foreach (GameObject g in root.SelfAndDescendants(includeInactive))
                {
                    if (!includeInactive && !g.activeInHierarchy) continue;
                    if (type == typeof(GameObject)) { yield return g; continue; }
                    foreach (Component c in g.m_Components)
                        if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
                }
        }

        internal static GameObject Find(string name) =>
            Roots.SelectMany(r => r.SelfAndDescendants(false)).FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        // ---------------------------------------------------------------- instantiate

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            // An Object that is neither a GameObject nor a Component comes back as the same
            // instance, not a copy, unlike Unity's Instantiate, which makes a new object, for
            // example from a ScriptableObject.
            if (source == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool loading = Loading;
            Loading = true;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            Loading = loading;
            Transform t = copy.transform, st = source.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (!Loading && copy.activeInHierarchy)
                foreach (GameObject o in copy.SelfAndDescendants(false).ToList())
                    foreach (MonoBehaviour b in o.m_Components.OfType<MonoBehaviour>().ToList()) Refresh(b);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { m_ActiveSelf = source.m_ActiveSelf };
            map[source] = copy;
            var srt = (RectTransform)source.transform;
            var rt = (RectTransform)copy.transform;
            map[srt] = rt;
            rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot; rt.sizeDelta = srt.sizeDelta;
            foreach (Component c in source.m_Components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                copy.m_Components.Add(cc);
                map[c] = cc;
                ComponentAdded(cc);
            }
            foreach (Transform child in srt.m_Children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.m_Parent = rt;
                rt.m_Children.Add(cg.transform);
                cg.transform.localPosition = child.localPosition;
                cg.transform.localRotation = child.localRotation;
                cg.transform.localScale = child.localScale;
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: for the project's scripts their public and [SerializeField]
        /// fields, for the engine's own components all their state but event listeners added at run
        /// time. References into the copied tree point at the copies.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly && t.Namespace != null &&
            (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("DG.") || t.Namespace.StartsWith("BarcodeScanner"));

        static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !IsEngineType(t)) continue;
                    if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (value == null || value is string || type.IsPrimitive || type.IsEnum || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Events.UnityEventBase ev)
            {
                var fresh = (Events.UnityEventBase)Activator.CreateInstance(value.GetType());
                fresh.m_PersistentCalls = ev.m_PersistentCalls.Select(p => ((Object)CopyValue(p.target, typeof(Object), map), p.method)).ToList();
                return fresh;
            }
            if (value is Delegate) return null;
            if (map.TryGetValue(value, out object done)) return done;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[value] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), a.GetType().GetElementType(), map), i);
                return copy;
            }
            Type vt = value.GetType();
            if (value is IList list && vt.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(vt);
                map[value] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, vt.GetGenericArguments()[0], map));
                return copy;
            }
            // A struct is returned as a whole value, so any object references inside it still
            // point into the original tree; Unity serializes a [Serializable] struct field by
            // field and points references into the copied tree at the copies.
            if (vt.IsValueType) return value;
            // An object of a class that is neither [Serializable] nor an engine type is shared by
            // reference between the original and the clone; Unity does not serialize such a field
            // at all, so it never hands the original's object to the clone.
            if (!vt.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(vt)) return value;
            object clone = Activator.CreateInstance(vt, true);
            map[value] = clone;
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
