// Stand-in for the Unity engine (UnityEngine): textures, sprites, materials, camera, screen and
// input, with no rendering. Textures keep their pixels; missing art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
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
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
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
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { color = source.color; shader = source.shader; m_Values = new Dictionary<string, float>(source.m_Values); }
        public void SetInt(string name, int value) => m_Values[name] = value;
    }

    public class Camera : Behaviour
    {
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 2340;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1080, 2340);
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public class LocationService
    {
        /// <summary>Whether the phone's location switch is on (a value given to the start).</summary>
        public bool isEnabledByUser { get; set; } = true;
    }

    /// <summary>The phone's input: no touch screen and no key pressed (the start types the taps).</summary>
    public static class Input
    {
        public static readonly LocationService location = new LocationService();
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => false;
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
}

namespace UnityEngine.SceneManagement
{
    // Named by the scripts' usings only: the app has one scene, the one the start builds.
}
