// The start's scene loader: what Unity's scene file does for the fields the scene does not set.
// Each public or [SerializeField] field of a UnityEngine.Object type left null is filled with the
// scene's object of the field's name that has the right component (the component's own object tree
// first), else with the scene's only script of that type, else with a new object named after the
// field under the component's object. A prefab only refers to its own objects. A null
// [Serializable] plain class gets a new instance.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneLoader
{
    // Objects the loader made for a field, with the component they were made for.
    static readonly Dictionary<GameObject, Component> s_Owner = new Dictionary<GameObject, Component>();
    static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

    public static IEnumerable<FieldInfo> SceneFields(Type type)
    {
        for (Type t = type; t != null && !Engine.IsEngineType(t) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
                    yield return f;
    }

    /// <summary>Fills the null fields of the project's scripts in the given objects' trees, in order.</summary>
    public static void Fill(IEnumerable<GameObject> roots)
    {
        foreach (GameObject root in roots.ToList())
            foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true).Where(s => !Engine.IsEngineType(s.GetType())).ToList())
                Fill(script);
    }

    public static void Fill(MonoBehaviour script)
    {
        foreach (FieldInfo f in SceneFields(script.GetType()))
        {
            object value = f.GetValue(script);
            Type t = f.FieldType;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (value is Component c && c.gameObject != null) continue;
                if (value != null && !(value is Component)) continue;
                f.SetValue(script, Resolve(script, f.Name, t));
            }
            else if (value == null && t.IsClass && !t.IsAbstract && t.Assembly == typeof(SceneLoader).Assembly && !Engine.IsEngineType(t) && t.IsDefined(typeof(SerializableAttribute), false))
                f.SetValue(script, Activator.CreateInstance(t, true));
        }
    }

    static bool Fits(GameObject g, Type t) => t == typeof(GameObject) || g.GetComponent(t) != null;

    static Object Pick(GameObject g, Type t) => t == typeof(GameObject) ? (Object)g : g.GetComponent(t);

    static Object Resolve(Component owner, string name, Type t)
    {
        if (typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || t == typeof(Material))
            return Asset(name, t);
        GameObject home = owner.gameObject;
        bool inPrefab = home.m_IsPrefab;
        GameObject found = home.GetComponentsInChildren<Transform>(true).Select(x => x.gameObject).FirstOrDefault(g => g.name == name && Fits(g, t));
        if (found == null && !inPrefab)
            found = SceneObjects().FirstOrDefault(g => g.name == name && Fits(g, t) && !OwnedByTwin(g, owner));
        if (found != null) return Pick(found, t);
        if (inPrefab) return null;
        if (typeof(MonoBehaviour).IsAssignableFrom(t) && !Engine.IsEngineType(t))
        {
            var scripts = SceneObjects().Select(g => g.GetComponent(t)).Where(c => c != null).ToList();
            if (scripts.Count == 1) return scripts[0];
            throw new InvalidOperationException("the scene must set " + owner.GetType().Name + "." + name + ": " + scripts.Count + " " + t.Name + " in the scene");
        }
        var made = new GameObject(name);
        made.transform.SetParent(home.transform, false);
        s_Owner[made] = owner;
        if (t == typeof(GameObject)) return made;
        Type concrete = t == typeof(Graphic) || t == typeof(MaskableGraphic) ? typeof(Image) : t == typeof(Selectable) ? typeof(Button) : t;
        return concrete == typeof(RectTransform) || concrete == typeof(Transform) ? made.transform : made.AddComponent(concrete);
    }

    static bool OwnedByTwin(GameObject g, Component owner)
    {
        for (Transform t = g.transform; t != null; t = t.parent)
            if (s_Owner.TryGetValue(t.gameObject, out Component o)) return o != owner && o.GetType() == owner.GetType();
        return false;
    }

    public static IEnumerable<GameObject> SceneObjects() =>
        Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject);

    /// <summary>Missing art: a blank placeholder named after the field.</summary>
    static Object Asset(string name, Type t)
    {
        if (s_Assets.TryGetValue(name + "|" + t.Name, out Object a)) return a;
        var texture = new Texture2D(4, 4) { name = name };
        Object made = typeof(Sprite).IsAssignableFrom(t) ? Sprite.Create(texture, new UnityEngine.Rect(0, 0, 4, 4), Vector2.zero)
            : t == typeof(Material) ? new Material(Shader.Find("UI/Default")) : (Object)texture;
        made.name = name;
        return s_Assets[name + "|" + t.Name] = made;
    }
}
