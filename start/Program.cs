// The start: plays Unity's part for this app. It builds the app's scene from the real classes, runs
// the frame loop in simulated time and reads the user's taps as typed commands, one per line:
//   panels | get NAME | click NAME | type NAME TEXT | pick NAME INDEX | slide NAME VALUE
//   call TYPE.METHOD [ARG] | scan TEXT | wait SECONDS | quit
// NAME is an object's name or a path A/B; the first match active in the hierarchy is used. One frame
// runs after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the app without Unity: it parses options, builds and starts the scene, then executes one
/// command per input line and advances one frame after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed to standard error whenever an argument is not recognised. Because "server" is only
    /// checked as the first argument, it also triggers this message in any other position.
    /// </summary>
    const string Usage = "usage: App [--data DIR] [--log FILE | --log-console] [--server URL] [--api N] [--wifi on|off]\n" +
        "           [--ssid NAME] [--location on|off] [--refuse PERMISSION[,PERMISSION...]]\n" +
        "           [--car-name NAME] [--car-mac MAC] [--car-battery MILLIVOLTS] | server [--port N] [--replay 0|1] [--modif-carto true|false]";

    /// <summary>
    /// With "server" first, everything is handed to RaceServer.Run with the remaining arguments.
    /// Otherwise the method returns 2 on a bad option and 0 when input ends, "quit" is read, or the
    /// app asks to quit.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "server") return RaceServer.Run(args.Skip(1).ToArray());
        // The invariant culture makes "wait" and "slide" parse a dot as the decimal separator
        // (e.g. "slide X 0.5"). Numbers printed in replies use the same format.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string server = "http://127.0.0.1:5000/api/", log = null, carName = null, carMac = null;
        bool console = false;
        for (int i = 0; i < args.Length; i++)
        {
            // value is null when the option is the last argument. Each option that takes a value
            // skips it by advancing i.
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--data": Application.persistentDataPath = Path.GetFullPath(value); i++; break;
                case "--log": log = Path.GetFullPath(value); i++; break;
                case "--log-console": console = true; break;
                case "--server": server = value; i++; break;
                case "--api": Phone.ApiLevel = int.Parse(value); i++; break;
                // Only "off" gives 1. "on" or any other word gives 3.
                case "--wifi": Phone.WifiState = value == "off" ? 1 : 3; i++; break;
                // The SSID is stored wrapped in double quotes.
                case "--ssid": Phone.Ssid = "\"" + value + "\""; i++; break;
                // Location stays enabled for any value except "off".
                case "--location": Input.location.isEnabledByUser = value != "off"; i++; break;
                // A comma-separated list adds each name separately, and repeating the option adds
                // more names.
                case "--refuse": foreach (string p in value.Split(',')) Phone.Refused.Add(p); i++; break;
                case "--car-name": carName = value; i++; break;
                case "--car-mac": carMac = value; i++; break;
                case "--car-battery": MotorCard.BatteryMillivolts = int.Parse(value); i++; break;
                default: Console.Error.WriteLine(Usage); return 2;
            }
        }
        // The data directory must exist before the default log file is opened inside it.
        // CreateDirectory does nothing when the directory already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        log ??= Path.Combine(Application.persistentDataPath, "app.log");
        // AutoFlush writes each log line to the file immediately.
        Debug.Output = console ? Console.Out : new StreamWriter(log, false) { AutoFlush = true };

        // The motor card is installed before the scene is built. One frame then runs before
        // "ready" is printed, so the first command sees the scene after its start.
        MotorCard.Install(carName, carMac);
        AppScene.Build(server);
        Engine.StartScene();
        Engine.Frame();
        Console.WriteLine("ready (data: " + Application.persistentDataPath + (console ? ")" : ", log: " + log + ")"));

        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped entirely and do not advance a
            // frame.
            if (line == "" || line.StartsWith("#")) continue;
            if (line == "quit") break;
            string answer;
            try { answer = Run(line); }
            catch (Exception e)
            {
                // Methods called through reflection surface their exceptions wrapped in
                // TargetInvocationException, so the inner exception is what gets logged and
                // printed. A failed command still gets an answer line and a frame.
                Exception inner = e is TargetInvocationException t ? t.InnerException : e;
                Debug.LogException(inner);
                answer = "error: " + inner.GetType().Name + ": " + inner.Message;
            }
            Console.WriteLine(answer);
            Engine.Frame();
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>
    /// Splits the line into a verb, rest (everything after the first space), name (the first word
    /// of rest) and arg (what follows that word). For "type TeamNameTop My Team" that gives name
    /// "TeamNameTop" and arg "My Team".
    /// </summary>
    static string Run(string line)
    {
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        string name = rest.Split(' ')[0];
        // When rest is just the name, arg is empty.
        string arg = rest.Length > name.Length ? rest.Substring(name.Length + 1) : "";
        switch (verb)
        {
            case "panels":
                // Lists every active object whose name starts with "Panel", including nested ones
                // such as PanelAddRaceButtons, in scene order.
                return "panels: " + string.Join(", ", SceneLoader.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith("Panel")).Select(g => g.name));
            case "get":
                // "get" uses the whole rest as the path and falls back to an inactive match.
                GameObject any = Find(rest, true);
                return any == null ? "no object " + rest : Describe(any);
            case "wait":
                // Main runs one more frame after the command, so the loop starts at 1 and the
                // total is round(seconds / frame length). "wait 0" rounds to 0 and runs only
                // Main's frame.
                int frames = (int)Math.Round(float.Parse(rest) / Time.FrameLength);
                for (int i = 1; i < frames && !Application.QuitRequested; i++) Engine.Frame();
                return "waited " + rest + " s";
            case "scan":
                PhoneCamera.Show(rest);
                return "camera shows the QR code of: " + rest;
            case "call":
                // The target is the first word and the argument is the rest, so a call target
                // cannot contain spaces.
                return Call(name, arg);
        }
        // "click" takes the whole rest as the name, so paths with spaces work. The other verbs use
        // only the first word.
        if (verb == "click") name = rest;
        // Only active objects count here. With a missing object the answer is "no active object"
        // even when the verb is unknown.
        GameObject g = Find(name, false);
        if (g == null) return "no active object " + name;
        switch (verb)
        {
            case "click":
                var button = g.GetComponent<Button>();
                var toggle = g.GetComponent<Toggle>();
                // A Button takes precedence over a Toggle on the same object.
                Selectable target = (Selectable)button ?? toggle;
                if (target == null) return name + " is neither a button nor a toggle";
                // A clickable must be active, enabled and interactable. Otherwise nothing is
                // invoked.
                if (!target.isActiveAndEnabled || !target.interactable) return name + " is not interactable";
                // A button fires its onClick listeners, while a toggle just flips isOn.
                if (button != null) button.onClick.Invoke();
                else toggle.isOn = !toggle.isOn;
                return "clicked " + name;
            case "type":
                var input = g.GetComponent<InputField>();
                if (input == null) return name + " is not an input field";
                if (!input.interactable) return name + " is not interactable";
                input.text = arg;
                // onEndEdit receives the text as read back from the field, and the reply shows
                // that same value.
                input.onEndEdit.Invoke(input.text);
                return "typed into " + name + ": " + input.text;
            case "pick":
                var dropdown = g.GetComponent<Dropdown>();
                if (dropdown == null) return name + " is not a dropdown";
                dropdown.value = int.Parse(arg);
                return "picked " + name + ": " + dropdown.options[dropdown.value].text;
            case "slide":
                var slider = g.GetComponent<Slider>();
                if (slider == null) return name + " is not a slider";
                // The reply shows the value read back from the slider after it was set.
                slider.value = float.Parse(arg);
                return "slid " + name + " to " + slider.value;
        }
        // Reached only for a verb that none of the cases handle, after its object was found.
        return "unknown command: " + verb;
    }

    /// <summary>The first object of that name or path active in the hierarchy (or any, when asked).</summary>
    static GameObject Find(string path, bool orInactive)
    {
        // Matching works from the last segment up through parents, so the path only needs to match
        // the end of an object's ancestry. "Panel menu/ButtonExit" matches a ButtonExit whose
        // parent is "Panel menu", whatever lies above it.
        string[] parts = path.Split('/');
        bool Matches(GameObject g)
        {
            Transform t = g.transform;
            // Running out of parents before the segments are used up means no match.
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }
        var all = SceneLoader.SceneObjects().Where(Matches).ToList();
        // An active match wins. An inactive one is returned only when orInactive is set, and
        // otherwise the result is null.
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? (orInactive ? all.FirstOrDefault() : null);
    }

    /// <summary>
    /// Builds a comma-separated line: name and active state first, then one item per recognised
    /// component on the object.
    /// </summary>
    static string Describe(GameObject g)
    {
        var parts = new List<string> { g.name + ": " + (g.activeInHierarchy ? "active" : "inactive") };
        // Rotation is shown only when its z angle is nonzero, with at most two decimals.
        if (g.transform.localEulerAngles.z != 0) parts.Add("rotation=" + g.transform.localEulerAngles.z.ToString("0.##"));
        // InputField is checked before Text, so an input field reports its own text rather than
        // that of a plain Text.
        if (g.GetComponent<InputField>() is InputField input) parts.Add("text=\"" + Escape(input.text) + "\"");
        else if (g.GetComponent<Text>() is Text text) parts.Add("text=\"" + Escape(text.text) + "\"" + ColourOf(text.color));
        // The label comes from the first Text found, inactive children included. For a "Label"
        // entry this is the "Text" child the scene adds.
        if (g.GetComponent<Button>() is Button button && button.GetComponentInChildren<Text>(true) is Text label) parts.Add("label=\"" + label.text + "\"");
        if (g.GetComponent<Toggle>() is Toggle toggle) parts.Add("isOn=" + toggle.isOn.ToString().ToLower());
        if (g.GetComponent<Slider>() is Slider slider) parts.Add("value=" + slider.value + " (" + slider.minValue + ".." + slider.maxValue + ")");
        if (g.GetComponent<Dropdown>() is Dropdown dropdown)
            parts.Add("value=" + dropdown.value + " options=[" + string.Join("|", dropdown.options.Select(o => o.text + (o.image != null ? "*" : ""))) + "]");
        if (g.GetComponent<Image>() is Image image) parts.Add("sprite=" + (image.sprite != null ? image.sprite.name : "none") + ColourOf(image.color));
        if (g.GetComponent<UnityEngine.UI.Extensions.UILineRenderer>() is UnityEngine.UI.Extensions.UILineRenderer line) parts.Add("points=" + line.Points.Length);
        if (g.GetComponent<ScrollSnapRect>() is ScrollSnapRect scroll) parts.Add("page=" + scroll.CurrentPage);
        // Reported as true only when the selectable is both interactable and enabled.
        if (g.GetComponent<Selectable>() is Selectable selectable) parts.Add("interactable=" + (selectable.interactable && selectable.enabled).ToString().ToLower());
        return string.Join(", ", parts);
    }

    /// <summary>
    /// Only newlines are escaped, so a value stays on one output line.
    /// </summary>
    static string Escape(string text) => text.Replace("\n", "\\n");

    static string ColourOf(Color c)
    {
        // White prints nothing. Other colours print a name when they exactly equal one of the
        // listed colours, and the raw Color value otherwise.
        if (c == Color.white) return "";
        var named = new Dictionary<string, Color> { ["black"] = Color.black, ["red"] = Color.red, ["green"] = Color.green, ["blue"] = Color.blue, ["yellow"] = Color.yellow, ["grey"] = Color.grey };
        string n = named.FirstOrDefault(p => p.Value == c).Key;
        return ", color=" + (n ?? c.ToString());
    }

    /// <summary>What the scene's inspector wiring does: a public method of the scene's component of
    /// that type (the one on object NAME with NAME/TYPE; an active one first), or of the named
    /// object, with at most one argument.</summary>
    static string Call(string target, string arg)
    {
        // The method name is whatever follows the last dot. Without a dot, only the command's form
        // is returned.
        int dot = target.LastIndexOf('.');
        if (dot < 0) return "call TYPE.METHOD [ARG]";
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1), on = null;
        // A slash in the type part splits off an object path. "PanelTests/Test1/Test1.M" looks for
        // a Test1 component on the object at "PanelTests/Test1".
        if (typeName.Contains('/')) (on, typeName) = (typeName.Substring(0, typeName.LastIndexOf('/')), typeName.Substring(typeName.LastIndexOf('/') + 1));
        // Inactive components are searched too, with active ones ordered first. When no component
        // type matches, the receiver is a GameObject found by that name.
        object receiver = Object.FindObjectsOfType<MonoBehaviour>(true)
            .Where(c => c.GetType().Name == typeName && (on == null || c.gameObject == Find(on, true)))
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault()
            ?? (object)Find(typeName, true);
        if (receiver == null) return "no component or object " + typeName;
        // Takes the first public instance method with that name that accepts no parameters when no
        // argument is given, or exactly one otherwise.
        MethodInfo method = receiver.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == "" ? 0 : 1));
        if (method == null) return "no public method " + methodName + " on " + typeName;
        // The single argument is converted to the parameter's type.
        object[] values = arg == "" ? null : new[] { Argument(arg, method.GetParameters()[0].ParameterType) };
        method.Invoke(receiver, values);
        return "called " + target + (arg == "" ? "" : " " + arg);
    }

    /// <summary>
    /// string, bool, int and float arguments are parsed from text. Any other type treats the text
    /// as an object path and passes the GameObject itself, or its component of the requested type,
    /// or null when either is absent.
    /// </summary>
    static object Argument(string arg, Type type)
    {
        if (type == typeof(string)) return arg;
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(int)) return int.Parse(arg);
        if (type == typeof(float)) return float.Parse(arg);
        GameObject g = Find(arg, true);
        return type == typeof(GameObject) ? g : (object)g?.GetComponent(type);
    }
}
