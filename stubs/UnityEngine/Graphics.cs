// Stand-in for the Unity engine (UnityEngine): textures, sprites, materials, camera, screen and
// input, with no rendering. Textures keep their pixels; missing art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_Pixels = new Color32[width * height];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                var t = new Texture2D(4, 4);
                t.SetPixels32(Array.ConvertAll(t.m_Pixels, _ => (Color32)Color.white));
                return t;
            }
        }

        public void SetPixels32(Color32[] colors) => m_Pixels = (Color32[])colors.Clone();
        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
        public void SetPixel(int x, int y, Color color) => m_Pixels[x + y * width] = color;
        public Color GetPixel(int x, int y) => m_Pixels[x + y * width];
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Reinitialize(int w, int h) { width = w; height = h; m_Pixels = new Color32[w * h]; return true; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { color = source.color; shader = source.shader; m_Values = new Dictionary<string, float>(source.m_Values); }
        public void SetInt(string name, int value) => m_Values[name] = value;
        public int GetInt(string name) => m_Values.TryGetValue(name, out float v) ? (int)v : 0;
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out float v) ? v : 0;
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
        public bool HasProperty(string name) => true;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectOfType<Camera>();
        public Color backgroundColor { get; set; }
        public bool enabledCamera { get; set; } = true;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 2340;
        public static float dpi { get; set; } = 400;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1080, 2340);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum KeyCode { None = 0, Escape = 27, Return = 13, Space = 32 }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public class LocationService
    {
        /// <summary>Whether the phone's location switch is on (a value given to the start).</summary>
        public bool isEnabledByUser { get; set; } = true;
        public LocationServiceStatus status { get; private set; }
        public void Start() => status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }

    /// <summary>The phone's input: no real touch screen; keys pressed are set for one frame by the start.</summary>
    public static class Input
    {
        public static readonly LocationService location = new LocationService();
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKey(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButtonDown(int button) => false;
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => SceneManager.s_Name;
        public int buildIndex => 0;
        public bool isLoaded => true;
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>One scene only: the one the start builds. Loading another scene is reported, not done.</summary>
    public static class SceneManager
    {
        internal static string s_Name = "Main";
        public static Scene GetActiveScene() => new Scene();
        public static void LoadScene(string sceneName) => Debug.LogWarning("SceneManager.LoadScene(" + sceneName + "): this app has one scene.");
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex.ToString());
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            var op = new AsyncOperation();
            op.m_Done = true;
            return op;
        }
    }
}
