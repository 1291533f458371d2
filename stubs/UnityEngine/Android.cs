// Stand-in for the phone behind Unity's Android bridge (AndroidJavaObject, AndroidJavaClass,
// UnityEngine.Android.Permission). It is not Java: each Java class the app names is a small C#
// object answering the calls the app makes, with the phone's plain values given to the start
// (Phone). A class nobody provides is refused as Java would refuse it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>The phone's values, given to the start.</summary>
    public static class Phone
    {
        public static int ApiLevel = 30;
        /// <summary>WifiManager.WIFI_STATE_*: 1 disabled, 3 enabled.</summary>
        public static int WifiState = 3;
        public static string Ssid = "\"Atelier\"";
        public static string PackageName = "com.app.robotcar";
        /// <summary>Permissions the user refuses when asked; every other one is granted when asked.</summary>
        public static readonly HashSet<string> Refused = new HashSet<string>();
        /// <summary>Permissions granted so far.</summary>
        public static readonly HashSet<string> Granted = new HashSet<string>();

        /// <summary>Java classes by name: a factory for new objects and a holder of static members.</summary>
        public static readonly Dictionary<string, Func<object[], object>> Classes = new Dictionary<string, Func<object[], object>>();
        public static readonly Dictionary<string, object> Statics = new Dictionary<string, object>();

        static Phone()
        {
            Statics["com.unity3d.player.UnityPlayer"] = new UnityPlayer();
            Statics["android.os.Build$VERSION"] = new BuildVersion();
            Statics["android.net.Uri"] = new UriClass();
            Classes["android.content.Intent"] = args => new Intent { Action = args.Length > 0 ? args[0] as string : null, Data = args.Length > 1 ? args[1] : null };
        }

        class UnityPlayer { public Activity currentActivity = new Activity(); }
        class BuildVersion { public int SDK_INT => ApiLevel; }
        class UriClass { public Uri fromParts(string scheme, string part, string fragment) => new Uri { Text = scheme + ":" + part }; }
        class Uri { public string Text; public override string ToString() => Text; }

        class Intent
        {
            public string Action; public object Data; public readonly List<string> Categories = new List<string>(); public int Flags;
            public Intent addCategory(string category) { Categories.Add(category); return this; }
            public Intent setFlags(int flags) { Flags = flags; return this; }
        }

        class Activity
        {
            public string getPackageName() => PackageName;
            public object getSystemService(string name) => name == "wifi" ? new WifiManager() : null;
            public void startActivity(object intent)
            {
                var i = (Intent)intent;
                Debug.Log("Phone: startActivity " + i.Action + " " + i.Data);
            }
        }

        class WifiManager
        {
            public int getWifiState() => WifiState;
            public WifiInfo getConnectionInfo() => new WifiInfo();
        }

        class WifiInfo { public string getSSID() => WifiState == 3 ? Ssid : "<unknown ssid>"; }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal object m_Peer;
        readonly string m_ClassName;

        internal AndroidJavaObject(object peer, string className) { m_Peer = peer; m_ClassName = className; }

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            if (!Phone.Classes.TryGetValue(className, out var factory))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            m_Peer = factory(Unwrap(args));
        }

        protected AndroidJavaObject(string className, bool isClass)
        {
            m_ClassName = className;
            if (!Phone.Statics.TryGetValue(className, out m_Peer))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        static object[] Unwrap(object[] args) => (args ?? new object[] { null }).Select(a => a is AndroidJavaObject j ? j.m_Peer : a).ToArray();

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default : (T)(object)new AndroidJavaObject(value, value.GetType().Name);
            if (value == null) return default;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        object Invoke(string name, object[] args)
        {
            object[] plain = Unwrap(args);
            // A method is picked by name and argument count alone, the first public C# method that
            // matches; Unity's bridge builds a JNI signature from the argument types, so it tells
            // apart overloads with the same number of arguments, and this stub does not.
            MethodInfo m = m_Peer.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == plain.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + name + "' in class " + m_ClassName);
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; i < plain.Length; i++)
                if (plain[i] != null && !ps[i].ParameterType.IsInstanceOfType(plain[i])) plain[i] = Convert.ChangeType(plain[i], ps[i].ParameterType);
            try { return m.Invoke(m_Peer, plain); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }

        object Read(string name)
        {
            Type t = m_Peer.GetType();
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public);
            if (f != null) return f.GetValue(m_Peer);
            PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null) return p.GetValue(m_Peer);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + name + "' in class " + m_ClassName);
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args));
        public T Get<T>(string fieldName) => Wrap<T>(Read(fieldName));
        public T GetStatic<T>(string fieldName) => Wrap<T>(Read(fieldName));
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args));
        /// <summary>
        /// Dispose releases nothing in this stub, unlike Unity, where it frees the Java reference
        /// the object holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}

namespace UnityEngine.Android
{
    public class PermissionCallbacks
    {
        public event Action<string> PermissionGranted;
        public event Action<string> PermissionDenied;
        /// <summary>
        /// This event is never raised in this stub, because Answer reports only granted or denied;
        /// Unity raises it when the user refuses and also chooses not to be asked again.
        /// </summary>
        public event Action<string> PermissionDeniedAndDontAskAgain;
        internal void Answer(string permission, bool granted)
        {
            if (granted) PermissionGranted?.Invoke(permission);
            else PermissionDenied?.Invoke(permission);
        }
    }

    /// <summary>Runtime permissions: granted when asked unless the start says the user refuses them.</summary>
    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA";
        public const string FineLocation = "android.permission.ACCESS_FINE_LOCATION";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        public static bool HasUserAuthorizedPermission(string permission) => Phone.Granted.Contains(permission);
        public static void RequestUserPermission(string permission) => RequestUserPermission(permission, null);
        public static void RequestUserPermission(string permission, PermissionCallbacks callbacks) => RequestUserPermissions(new[] { permission }, callbacks);
        public static void RequestUserPermissions(string[] permissions) => RequestUserPermissions(permissions, null);

        /// <summary>The user answers the dialog at the next frame.</summary>
        public static void RequestUserPermissions(string[] permissions, PermissionCallbacks callbacks)
        {
            // No dialog is shown here: each permission is answered on its own at the next frame,
            // from Phone.Refused alone, while Unity shows the system dialog and the answer comes
            // whenever the user gives it.
            foreach (string permission in permissions)
                Engine.Post(() =>
                {
                    bool granted = !Phone.Refused.Contains(permission);
                    if (granted) Phone.Granted.Add(permission);
                    Debug.Log("Phone: permission " + permission + (granted ? " granted" : " refused"));
                    callbacks?.Answer(permission, granted);
                });
        }
    }
}
