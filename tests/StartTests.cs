/*
 * Drives the app as a script through AppSession.Run and checks the returned strings. Run gets one
 * command per entry: "panels", "get", "call Class.Method args", "click", "type" and "wait". It
 * returns the entries in command order, so each index matches its command. Runs given a fresh
 * NewDataDir read their start-up files, and their log can be fetched afterwards. Some checks build
 * GameObjects directly, change Screen.safeArea and step Engine.Frame to test layout behaviours
 * outside a script.
 */
using System.Text.RegularExpressions;
using UnityEngine;

// The start-up screen, the tutorial and menu, the team name, exit and the
// small behaviours, through the scene the start builds (a second scene load and the screen helpers
// through the classes themselves).
public class StartTests
{
    /// <summary>
    /// With no data directory, start-up shows the home, tutorial and permission panels at once and
    /// fills the default training race.
    /// </summary>
    [Fact]
    public void StartUpShowsHomeTutorialPermissionsDefaultRaceAndCarto()
    {
        // Each command, a call included, yields one entry in a, so a[i] is the result of the i-th
        // command.
        string[] a = AppSession.Run(new[]
        {
            "panels", "get TextRaceInfoTrainingName", "get TextRaceInfoTrainingRaceLength", "get TextRaceInfoTrainingRaceMaxTime",
            "get TextRaceInfoTrainingStartMode", "get TextScrollViewActiveRace", "get TextScrollViewActiveCarto",
            "get PanelCartoDisplay/TextNameCartoBottom", "get TextVersion", "get TextClock",
        });
        Assert.Contains("PanelHomeScreen", a[0]);
        Assert.Contains("PanelTuto", a[0]);
        Assert.Contains("PanelPermissionsChecks", a[0]);
        Assert.Contains("text=\"Entrainement\"", a[1]);
        Assert.Contains("text=\"15 m\"", a[2]);
        Assert.Contains("text=\"5 s\"", a[3]);
        Assert.Contains("text=\"Manuel\"", a[4]);
        Assert.Contains("text=\"Entrainement\"", a[5]);
        // The expected carto names keep a trailing space, and the assertion includes it.
        Assert.Contains("text=\"Entrainement \"", a[6]);
        Assert.Contains("text=\"Entrainement \"", a[7]);
        Assert.Contains("text=\"CeC Version:1.0\"", a[8]);
        // The clock depends on when the test runs, so only its two-digit hours and minutes shape
        // is checked.
        Assert.Matches(new Regex("text=\"\\d\\d:\\d\\d\""), a[9]);

        // The scene loaded again: a second AppState and InitFileManager leave the first ones the
        // singletons; AppState's setters need no listener.
        AppState.Instance = null;
        InitFileManager.Instance = null;
        var state = new GameObject("AppState", typeof(AppState)).GetComponent<AppState>();
        var files = new GameObject("InitFileManager", typeof(InitFileManager)).GetComponent<InitFileManager>();
        // One object carrying both components stands for the reloaded scene; the Assert.Same
        // checks show it replaced neither singleton created just above.
        new GameObject("Reloaded", typeof(AppState), typeof(InitFileManager));
        Assert.Same(state, AppState.Instance);
        Assert.Same(files, InitFileManager.Instance);
        state.BluetoothConnected = true;
        state.ConnectedEngineName = "Gauche";
        Assert.Equal("Gauche", state.ConnectedEngineName);
    }

    /// <summary>
    /// The saved session sets the tutorial as done and the race fields, and includes one unparsable
    /// value.
    /// </summary>
    [Fact]
    public void StartUpReadsTheLastSessionsRace()
    {
        // NewDataDir gives this run its own directory; passing it to Run makes start-up read the
        // file written below.
        string data = AppSession.NewDataDir();
        Directory.CreateDirectory(Path.Combine(data, "CeC"));
        File.WriteAllLines(Path.Combine(data, "CeC", "LastSession.txt"),
            new[] { "tutoDone=1", "rname=Sprint", "rmode=Standard", "rstartmode=Auto", "rlength=30", "rmduration=not a number" });
        string[] a = AppSession.Run(data, new[]
        {
            "get TextRaceInfoTrainingName", "get TextRaceInfoTrainingRaceLength", "get TextRaceInfoTrainingRaceMaxTime",
            "get TextRaceInfoTrainingStartMode", "get PanelCartoDisplay",
        });
        // A get entry starts with the object name followed by active or inactive.
        Assert.StartsWith("TextRaceInfoTrainingName: active", a[0]);
        Assert.Contains("text=\"Sprint\"", a[0]);
        Assert.StartsWith("TextRaceInfoTrainingRaceLength: active", a[1]);
        Assert.Contains("text=\"30 m\"", a[1]);
        // The unparsable rmduration leaves the maximum time at 5 s, the same value as the default
        // race.
        Assert.Contains("text=\"5 s\"", a[2]);
        Assert.Contains("text=\"Auto\"", a[3]);
        // With a saved race, the carto display panel is active at start.
        Assert.StartsWith("PanelCartoDisplay: active", a[4]);
    }

    [Fact]
    public void TutorialHintsAndMenuPage()
    {
        // PlayAnime then Passer close the tutorial; hiding both race and carto panels before
        // FunctionShowIndicIf brings the hints up.
        string[] a = AppSession.Run(new[]
        {
            "get TextHintRace", "call AnimationControl_V2.PlayAnime", "call AnimationControl_V2.Passer", "panels",
            "get TextHintRace", "call PanelRaceInfoTraining.SetActive false", "call PanelCartoDisplay.SetActive false",
            "call AnimationControl_V2.FunctionShowIndicIf", "get TextHintRace", "get ArrowHintCarto", "click ButtonOpenMenu", "get PanelScrollView",
        });
        // Before the tutorial is passed, the race hint is hidden.
        Assert.Contains("inactive", a[0]);
        // a[3] is the panel list taken right after Passer.
        Assert.DoesNotContain("PanelTuto", a[3]);
        Assert.Contains("PanelScrollView", a[3]);
        // The hints show only where no race or carto is shown.
        Assert.Contains("inactive", a[4]);
        Assert.StartsWith("TextHintRace: active", a[8]);
        Assert.StartsWith("ArrowHintCarto: active", a[9]);
        // Opening the menu shows the scroll view on its first page.
        Assert.Contains("page=1", a[11]);
    }

    [Fact]
    public void TeamNameFillsBothFields()
    {
        // Typed text reaches the scroll view only through TeamNameRetranscription, while setting
        // AppState.TeamName updates both fields.
        string[] a = AppSession.Run(new[]
        {
            "type TeamNameTop Les Rapides", "call TextUI_V2.TeamNameRetranscription", "get TeamNameScrollView",
            "call AppState.set_TeamName Bolides", "get TeamNameTop", "get TeamNameScrollView",
        });
        Assert.Contains("text=\"Les Rapides\"", a[2]);
        Assert.Contains("text=\"Bolides\"", a[4]);
        Assert.Contains("text=\"Bolides\"", a[5]);
    }

    [Fact]
    public void ExitAsksThenEndsTheProgram()
    {
        // exitButton only shows the confirmation; exitApp ends the program.
        string[] a = AppSession.Run(new[]
        {
            "get ExitConfirmation", "call Exit_Script.exitButton", "get ExitConfirmation", "call Exit_Script.exitApp", "panels",
        });
        Assert.Contains("inactive", a[0]);
        Assert.StartsWith("ExitConfirmation: active", a[2]);
        // Only three entries come back: once exitApp ends the run, neither its own entry nor the
        // "panels" after it is returned.
        Assert.Equal(3, a.Length);
    }

    [Fact]
    public void SmallBehaviours()
    {
        // The loading image is read after one wait, the colour options after the engine
        // configuration panel opens, and the material after two ButtonPlus presses and
        // changeCOLOUR.
        string[] a = AppSession.Run(new[]
        {
            "call PanelLoadingResults.SetActive true", "wait 1", "get ImageResultsLoadingWaitingMesure",
            "call PanelConfigMoteur.SetActive true", "get ColorInter2",
            "call ColourPicker.ButtonPlus", "call ColourPicker.ButtonPlus", "call ColourPicker.changeCOLOUR", "get MatATTACHED",
        });
        Assert.Contains("rotation=-1.53", a[2]);
        // All eight colour options are listed, each marked with a star.
        Assert.Contains("options=[Noir*|Bleu*|Vert*|Cyan*|Rouge*|Magenta*|Jaune*|Blanc*]", a[4]);
        // 2 is 00000010: red 0, green 0, blue 2/3.
        Assert.Contains("color=RGBA(0.000, 0.000, 0.667, 1.000)", a[8]);

        // The safe area of a notched phone (50 px each side, 100 below, 200 above), then another one;
        // the QR scan's back takes its panel's size.
        var canvas = new GameObject("Canvas");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // Stretched over the canvas with a zero size, the pin's offsets come only from the safe
        // area.
        var pin = (RectTransform)new GameObject("SafeArea", typeof(PinToSafeArea)).transform;
        pin.SetParent(canvas.transform, false);
        pin.anchorMin = Vector2.zero;
        pin.anchorMax = new Vector2(1, 1);
        pin.sizeDelta = Vector2.zero;
        var panel = new GameObject("PanelScanQR");
        ((RectTransform)panel.transform).sizeDelta = new Vector2(800, 600);
        var back = new GameObject("back", typeof(aspect_filter));
        back.transform.SetParent(panel.transform, false);
        back.GetComponent<aspect_filter>().viewportOBJ = panel;
        UnityEngine.Rect full = Screen.safeArea;
        // A rect of x 50, y 100, width W-100 and height H-300 ends at W-50 and H-200, so the
        // expected offsets are (50,100) and (-50,-200).
        Screen.safeArea = new UnityEngine.Rect(50, 100, Screen.width - 100, Screen.height - 300);
        // One frame lets the components react to the new safe area and panel size.
        Engine.Frame();
        Assert.Equal(new Vector2(50, 100), pin.offsetMin);
        Assert.Equal(new Vector2(-50, -200), pin.offsetMax);
        // The back, given the panel as its viewport, takes the panel's 800 by 600.
        Assert.Equal(new Vector2(800, 600), ((RectTransform)back.transform).rect.size);
        // This area, at y 80 with height H-230, ends at H-150, so the top offset becomes -150 and
        // the sides 0.
        Screen.safeArea = new UnityEngine.Rect(0, 80, Screen.width, Screen.height - 230);
        Engine.Frame();
        // The full area is restored before the assertions so that a failure leaves Screen
        // unchanged for other tests.
        Screen.safeArea = full;
        Assert.Equal(new Vector2(0, 80), pin.offsetMin);
        Assert.Equal(new Vector2(0, -150), pin.offsetMax);
    }

    [Fact]
    public void TestBehaviours()
    {
        string data = AppSession.NewDataDir();
        string[] a = AppSession.Run(data, new[]
        {
            "call Test2.RetrieveFromTest1 2", "get Test3/version", "call TestEvents.OnButtonClicked", "get TestEvents2/testText",
            "click buttonDoOnClick", "call TestOnClick.SwitchOnClick", "click buttonDoOnClick", "get TestOnClick/textOnClick",
            "call TestOnClick.SwitchOnClick", "click buttonDoOnClick", "get TestOnClick/textOnClick", "call NewTest.DisplayStrTest",
        });
        Assert.Contains("text=\"Version\\n1.0\"", a[1]);
        Assert.Matches(new Regex("text=\"Valeur : \\d+\""), a[3]);
        // Between clicks, SwitchOnClick alternates the text between the one and zero forms.
        Assert.Matches(new Regex("text=\"onclick1 one : \\d+\""), a[7]);
        Assert.Matches(new Regex("text=\"onclick0 zero: \\d+\""), a[10]);
        // Log reads the run's log from its data directory; RetrieveFromTest1 with index 2 and
        // DisplayStrTest each write a line.
        string log = AppSession.Log(data);
        Assert.Contains("RETRIEVING : 0.98 / index 2", log);
        Assert.Contains("\nHello\n", log);
    }
}
