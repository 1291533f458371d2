// The start's scene: what the app's Unity scene file holds, built from the real classes. The panels
// and the objects whose place matters are laid out here; the loader fills every other field by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds the app's scene in code: one object per manager type, a canvas holding the Layout
/// hierarchy, and five prefabs. It then sets the references that SceneLoader.Fill does not set,
/// calls Fill, adjusts a few slider ranges that only exist after Fill, and hides the Hidden objects
/// last.
/// </summary>
public static class AppScene
{
    /// <summary>
    /// Root that every Layout path is resolved against. Build assigns it before any call to Obj, so
    /// Obj, Get and anything that uses them only work once Build has started.
    /// </summary>
    static GameObject s_Canvas;

    // The UI, as paths under the canvas with their components; "Label" adds a Text child named Text.
    static readonly string[] Layout =
    {
        "PanelHomeScreen",
        "PanelHomeScreen/TeamNameTop:InputField",
        "PanelHomeScreen/TextCurrentModeOnHomeScreen:Text",
        "PanelHomeScreen/TextWifiName:Text",
        "PanelHomeScreen/TextClock:Text,TimeNow",
        "PanelHomeScreen/ButtonOpenMenu:Button",
        "PanelHomeScreen/ButtonJoinRaceBlueButton:Button,Label",
        "PanelHomeScreen/ButtonConnectEngineHomeScreen:Button",
        "PanelHomeScreen/ButtonLaunchRaceFromHomeScreen:Button",
        "PanelHomeScreen/ButtonThreeDotsConfigRace:Button",
        "PanelHomeScreen/ButtonEditRace:Button",
        "PanelHomeScreen/ButtonJoinRaceHomeScreen:Button",
        "PanelHomeScreen/ButtonOpenAddRaceButtons:Button",
        "PanelHomeScreen/PanelAddRaceButtons",
        "PanelHomeScreen/PanelAddRaceButtons/ButtonCreateNewRace:Button",
        "PanelHomeScreen/PanelAddRaceButtons/ButtonLoadDefaultRace:Button",
        "PanelHomeScreen/PanelAddRaceButtons/ButtonJoinRace:Button",
        "PanelHomeScreen/PanelAddRaceButtons/ButtonCloseAddRaceButtons:Button",
        "PanelHomeScreen/ButtonOpenAddCartoButtons:Button",
        "PanelHomeScreen/PanelAddCartoButtons",
        "PanelHomeScreen/PanelAddCartoButtons/ButtonCreateNewCarto:Button",
        "PanelHomeScreen/PanelAddCartoButtons/ButtonLoadCarto:Button",
        "PanelHomeScreen/PanelAddCartoButtons/ButtonCloseAddCartoButtons:Button",
        "PanelHomeScreen/ButtonEditCartoFromHomeScreen:Button",
        "PanelHomeScreen/TextHintRace:Text",
        "PanelHomeScreen/ArrowHintRace:Image",
        "PanelHomeScreen/TextHintCarto:Text",
        "PanelHomeScreen/ArrowHintCarto:Image",
        "PanelHomeScreen/ImgEngineCoIndicator:Image",
        "PanelHomeScreen/TxtEngineName:Text",
        "PanelHomeScreen/BatteryMotorConnected",
        "PanelHomeScreen/BatteryMotorConnected/BatteryChargeSlider:Slider",
        "PanelHomeScreen/BatteryMotorConnected/BatteryCharge:Text",
        "PanelHomeScreen/BatteryMotorNotConnected",
        "PanelHomeScreen/ObjectSliderConnexionState",
        "PanelHomeScreen/ObjectSliderConnexionState/ConnexionState:Slider",
        "PanelHomeScreen/ObjectSliderConnexionState/LevelOfConnexion:Text",
        "PanelHomeScreen/DisconnectButton:Button",
        "PanelHomeScreen/ButtonReconnect:Button",
        "PanelTuto:AnimationControl_V2",
        "PanelTuto/HighlighterTuto:Image",
        "PanelTuto/FirstStepTuto:Image",
        "PanelTuto/ContainerDot",
        "PanelTuto/ContainerDot/Dot1:Image",
        "PanelTuto/ContainerDot/Dot2:Image",
        "PanelTuto/ContainerDot/Dot3:Image",
        "PanelTuto/ButtonPasser:Button",
        "PanelScrollView:ScrollRect,ScrollSnapRect",
        "PanelScrollView/PanelScrollViewContent",
        "PanelScrollView/PanelScrollViewContent/Panel accueil",
        "PanelScrollView/PanelScrollViewContent/Panel accueil/TeamNameScrollView:InputField",
        "PanelScrollView/PanelScrollViewContent/Panel accueil/TextScrollViewActiveRace:Text",
        "PanelScrollView/PanelScrollViewContent/Panel accueil/TextScrollViewActiveCarto:Text",
        "PanelScrollView/PanelScrollViewContent/Panel accueil/TxtEngineNameScrollview:Text",
        "PanelScrollView/PanelScrollViewContent/Panel menu",
        "PanelScrollView/PanelScrollViewContent/Panel menu/RetourModeWeb:Text",
        "PanelScrollView/PanelScrollViewContent/Panel menu/URLEntry:InputField",
        "PanelScrollView/PanelScrollViewContent/Panel menu/ButtonOpenTestSensor:Button",
        "PanelScrollView/PanelScrollViewContent/Panel menu/ButtonOpenEngineConfig:Button",
        "PanelScrollView/PanelScrollViewContent/Panel menu/TextVersion:Text,Version",
        "PanelScrollView/PanelScrollViewContent/Panel menu/ButtonExit:Button,Exit_Script",
        "PanelScrollView/PanelScrollViewContent/Panel menu/ExitConfirmation",
        "PanelScrollView/PanelScrollViewContent/Panel menu/PanelWifi:TestWifi",
        "PanelRaceInfoTraining",
        "PanelRaceInfoTraining/TextRaceInfoTrainingName:Text",
        "PanelRaceInfoTraining/TextRaceInfoTrainingStartMode:Text",
        "PanelRaceInfoTraining/TextRaceInfoTrainingRaceMode:Text",
        "PanelRaceInfoTraining/TextRaceInfoTrainingRaceLength:Text",
        "PanelRaceInfoTraining/TextRaceInfoTrainingRaceMaxTime:Text",
        "PanelRaceInfoCompetition",
        "PanelCartoDisplay:CartomoteurV2_V2",
        "PanelConfigRace",
        "PanelConfigRace/TextRaceConfigName:Text",
        "PanelConfigRace/InputRaceConfigName:InputField",
        "PanelConfigRace/TextRaceConfigStartMode:Text",
        "PanelConfigRace/DropdownRaceConfigStartMode:Dropdown",
        "PanelConfigRace/DropdownRaceConfigStopMode:Dropdown",
        "PanelConfigRace/DropdownRaceConfigRaceMode:Dropdown",
        "PanelConfigRace/TextRaceConfigRaceLength:Text",
        "PanelConfigRace/InputRaceConfigRaceLength:InputField",
        "PanelConfigRace/TextRaceConfigRaceMaxTime:Text",
        "PanelConfigRace/InputRaceConfigRaceMaxTime:InputField",
        "PanelCartoEdit:CartomoteurV2_V2",
        "PanelSaveCartoYesNo",
        "PanelSaveCartoName",
        "PanelSaveCartoName/InputEditCartoSaveDiscardName:InputField",
        "PanelEditCartoSaveDiscard",
        "PanelRename",
        "PanelFailureNoEngine",
        "PanelLoadCartoList",
        "PanelLoadCartoList/ContainerSavedCarto",
        "PanelLoadCartoList/AlertNoSave",
        "PanelScanQR",
        "PanelScanQR/back:RawImage,AspectRatioFitter,aspect_filter",
        "PanelScanQR/PanelScanQRBluetooth",
        "PanelScanQR/PanelScanQRBluetooth/DetectQR:Image",
        "PanelScanQR/PanelScanQRBluetooth/ReturnNameInterfaceConfig:Text",
        "PanelScanQR/PanelScanQRBluetooth/ValidateQrscan:Button",
        "PanelScanQR/PanelScanQRBluetooth/ValidateQrscanText:Text",
        "PanelScanQR/PanelScanQRBluetooth/ExitQRscanButton:Button",
        "PanelScanQR/PanelScanQRBluetooth/BleConnexionTentative",
        "PanelScanQR/PanelScanQRCloud",
        "PanelScanQR/PanelScanQRCloud/DetectQRCodeCourse:Image",
        "PanelScanQR/PanelScanQRCloud/Validation_Button:Button",
        "PanelScanQR/PanelScanQRCloud/TentativeConnexion",
        "PanelScanQR/PanelScanQRCloud/RetourNomCourse:Text",
        "PanelScanQR/PanelScanQRCloud/RetourModeCourse:Text",
        "PanelScanQR/PanelScanQRCloud/RetourLongueurCourse:Text",
        "PanelScanQR/PanelScanQRCloud/RetourModeDepartCourse:Text",
        "PanelScanQR/PanelScanQRCloud/RetourTempsMaxCourse:Text",
        "PanelScanQR/PanelScanQRTDC",
        "PanelScanQR/PanelScanQRTDC/DetectQRCodeRasp:Image",
        "PanelScanQR/PanelScanQRTDC/ValidationQRcodeRasp:Button",
        "PanelScanQR/PanelScanQRTDC/TentativeConnexionRasp",
        "PanelLaunchRace",
        "PanelLaunchRace/TextLaunchRaceNameRace:Text",
        "PanelLaunchRace/TextLaunchRaceGO:Text",
        "PanelLaunchRace/TextLaunchRaceWAIT:Text",
        "PanelLaunchRace/ButtonLaunchRaceQuitRace:Button",
        "PanelLaunchRace/ButtonLaunchRaceReady:Button",
        "PanelLaunchRace/ButtonLaunchRaceStart:Button",
        "PanelLaunchRace/ButtonLaunchRaceStartAuto:Button",
        "PanelLaunchRace/ButtonLaunchRaceStop:Button",
        "PanelLaunchRace/ButtonLaunchRaceEndRaceCircle:Button",
        "PanelLaunchRace/ButtonLaunchRacePositionAuto:Button",
        "PanelLaunchRace/ButtonLaunchRaceEndRaceText:Button",
        "PanelLaunchRace/PanelLaunchRaceStartingLights",
        "PanelLaunchRace/PanelLaunchRaceStartingLights/Light1:Toggle",
        "PanelLaunchRace/PanelLaunchRaceStartingLights/Light2:Toggle",
        "PanelLaunchRace/PanelLaunchRaceStartingLights/Light3:Toggle",
        "PanelLaunchRace/PanelLaunchRaceStartingLights/Light4:Toggle",
        "PanelLaunchRace/PanelLaunchRaceStartingLights/Light5:Toggle",
        "PanelResults",
        "PanelResults/TextResultsRaceName:Text",
        "PanelResults/TextResultsRank:Text",
        "PanelResults/ImageResultsMedalRank:Image",
        "PanelResults/TextResultsStopType:Text",
        "PanelResults/TextResultsRaceLength:Text",
        "PanelResults/TextResultsStartMode:Text",
        "PanelResults/TextResultsMeasuredTime:Text",
        "PanelResults/TextResultsMeasuredDistance:Text",
        "PanelResults/TextResultsAccelerationX:Text",
        "PanelResults/TextResultsAccelerationY:Text",
        "PanelResults/TextResultsSpeed:Text",
        "PanelResults/TextResultsEnergy:Text",
        "PanelResults/TextResultsReactionTime:Text",
        "PanelResults/ZoneGraph",
        "PanelResults/ZoneGraph/Origin",
        "PanelResults/ZoneGraph/GraphConstructor:UILineRenderer",
        "PanelResults/ZoneGraph/GraphconnectConstruct:UILineRenderer",
        "PanelResults/ZoneGraph/GraphPointConnector:UILineConnector",
        "PanelResults/ButtonResultSenderOnResultPanel:Button",
        "PanelResults/ButtonShare:Button,ShareButton_Function",
        "PanelResults/ButtonCloseResults:Button",
        "PanelLoadingResults",
        "PanelLoadingResults/ImageResultsLoadingWaitingMesure:Image,SimpleRotate",
        "PanelLoadingResults/ButtonResultSenderOnLoadingPanel:Button",
        "PanelLoadingResults/TextAskingResult:Text",
        "PanelLoadingResults/TextDescriptionAskingResult:Text",
        "PanelWaitingResp",
        "PanelWaitingResp/MessageAttente:Text",
        "PanelWaitingResp/IndicationText:Text",
        "PanelWaitingResp/IndicationLoadingWaitingResp:Image",
        "PanelWaitingResp/TextWaitingAnswer:Text",
        "PanelWaitingResp/TextDescriptionWaitingAnswer:Text",
        "PanelWaitingResp/ButtonReturn:Button,Label",
        "PanelTestSensor",
        "PanelTestSensor/VersionSoftwareCarteMere:Text", "PanelTestSensor/Tension:Text", "PanelTestSensor/MACADRESSWifi:Text",
        "PanelTestSensor/MACADRESSBluetooth:Text", "PanelTestSensor/ID_ADXL:Text", "PanelTestSensor/Etat_EEPROM:Text",
        "PanelTestSensor/Etat_IO_EXPANDER:Text", "PanelTestSensor/ID_LSM9D:Text", "PanelTestSensor/VersionHWSW:Text",
        "PanelTestSensor/Capteur_Temp:Text", "PanelTestSensor/Courant:Text", "PanelTestSensor/Version_STM32:Text",
        "PanelTestSensor/Etat_Moteur:Text", "PanelTestSensor/Numero_Serie:Text",
        "PanelConfigMoteur:DropdownItemColorInit",
        "PanelConfigMoteur/WheelDiameterTitle:Text",
        "PanelConfigMoteur/WheelDiameter:InputField",
        "PanelConfigMoteur/NombreDentsPignonTitle:Text",
        "PanelConfigMoteur/NombreDentsAxeTitle:Text",
        "PanelConfigMoteur/NumberDentPignon:InputField",
        "PanelConfigMoteur/NumberDentAxe:InputField",
        "PanelConfigMoteur/MotricityType:Dropdown",
        "PanelConfigMoteur/ColorStartEnd:Dropdown",
        "PanelConfigMoteur/ColorInter1:Dropdown",
        "PanelConfigMoteur/ColorInter2:Dropdown",
        "PanelCalibration",
        "PanelCalibration/CalibCountdownText:Text",
        "PanelCalibration/ValidCalib:Toggle",
        "PanelCalibration/CloseWindowsCalib:Button",
        "PanelCalibration/CalibNon_OK_Text:Text",
        "PanelCalibration/Calib_OK_Text:Text",
        "PanelCalibration/CalibSliderGameObject",
        "PanelCalibration/CalibSliderGameObject/CalibSlider:Slider",
        "PanelColourPicker:ColourPicker",
        "PanelColourPicker/InvertMask:InvertMask",
        "PanelTests",
        "PanelTests/Test1:Test1",
        "PanelTests/Test2:Test2",
        "PanelTests/Test3:Test3",
        "PanelTests/TestEvents:TestEvents",
        "PanelTests/TestEvents2:TestEvents2",
        "PanelTests/TestOnClick:TestOnClick",
        "PanelTests/buttonDoOnClick:Button,Label",
        "PanelTests/NewTest:NewTest",
        "PanelPermissionsChecks:PermissionsCheck",
        "PanelPermissionsChecks/PanelPermissionsCheck",
        "PanelPermissionsChecks/PanelPermissionsCheck/TextfilesAuth:Text",
        "PanelPermissionsChecks/PanelPermissionsCheck/TextCameraAuth:Text",
        "PanelPermissionsChecks/PanelPermissionsCheck/TextPositionAuth:Text",
        "PanelPermissionsChecks/PanelPermissionsCheck/TextBluetoothAuth:Text",
        "PanelPermissionsChecks/PanelPermissionsCheck/TextPositionEnab:Text",
        "PanelPermissionsChecks/PanelPermissionsCheck/ButtonCheckPermissions:Button,Label",
        "PanelPermissionsChecks/PanelBeforeQuit",
        "PanelAlertNoTransmission", "PanelSuccessTransmission", "PanelAlertRaceConfigNotConfigured",
        "PanelAlertRaceConfigWrongTime", "PanelAlertRaceConfigWrongLength", "PanelAlertNoRace",
        "PanelAlertFalseStartSelf", "PanelAlertFalseStartOpponent", "PanelAlertNoPoint",
        "PanelAlertCartoNotReceivedByEngine", "PanelAlertSendingCartoToEngine", "PanelAlertLowBattery",
        "PanelAlertValueDiameter", "PanelAlertValueDentPignon", "PanelAlertValueDentsCouronne",
        "AlertDisconnected", "AlertNoConnexion", "AlertNoConnexionPanel", "AlertNoWebConnect",
        "EventSystem:EventSystem",
    };

    // Objects the saved scene keeps hidden that no script hides at start.
    static readonly string[] Hidden =
    {
        "ExitConfirmation", "AlertNoSave", "PanelBeforeQuit", "PanelAlertLowBattery", "PanelAlertValueDiameter",
        "PanelAlertValueDentPignon", "PanelAlertValueDentsCouronne", "AlertDisconnected", "AlertNoConnexion",
        "AlertNoConnexionPanel", "AlertNoWebConnect", "BleConnexionTentative", "TentativeConnexion",
        "TentativeConnexionRasp", "TextLaunchRaceGO", "TextLaunchRaceWAIT", "PanelConfigMoteur", "PanelCalibration",
        "ButtonReturn", "PanelColourPicker",
    };

    // The managers, each on its own object, in the scene's order: the singletons run first, then
    // StartAppGestion_V2, which sets the panels for the start of the day, so that each manager's
    // Start then shows what its mode needs.
    static readonly Type[] Managers =
    {
        typeof(AppState), typeof(UIDirectory), typeof(InitFileManager), typeof(StartAppGestion_V2), typeof(InitFileContent),
        typeof(ManagerCourse_V2), typeof(WebExchangeManager), typeof(Bluetooth_Manager_V2), typeof(QRCodeManager_V2),
        typeof(LancementCourse_V2), typeof(ResultManager_V2), typeof(SavingCarto), typeof(saving_scene),
        typeof(ManagerDifferencesTrainingCompetition), typeof(ManagerUIDifferencesConnectionState),
        typeof(BTNameAndStatusManager), typeof(ManagerUiConnected), typeof(ManagerWifiInfo), typeof(TextUI_V2),
        typeof(OpenMenu_V2), typeof(UIButtonAddCarto_V2), typeof(UIButtonCreateCourse_V2), typeof(UIEditCarto),
        typeof(Asking_Permission), typeof(PinToSafeArea),
    };

    /// <summary>
    /// Maps each Component type's simple name in AppState's assembly to its Type, so Layout entries
    /// can name components as plain strings. If two types share a simple name, GroupBy plus First
    /// keeps only the first one GetTypes returns. A Layout name missing from this map makes Build
    /// throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, Type> Types = typeof(AppState).Assembly.GetTypes()
        .Where(t => typeof(Component).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

    /// <summary>
    /// Returns the object at a canvas-relative path, creating it and any missing ancestors on the
    /// way. This means Layout order never needs parents listed first, and repeated paths reuse one
    /// object. For "PanelHomeScreen/TextClock": Find fails, slash is 15, a "TextClock" object is
    /// made and parented to Obj("PanelHomeScreen"), which is found or created the same way.
    /// </summary>
    public static GameObject Obj(string path)
    {
        // Transform.Find takes a slash-separated path relative to the canvas, so names containing
        // spaces such as "Panel accueil" work as path segments.
        Transform t = s_Canvas.transform.Find(path);
        if (t != null) return t.gameObject;
        // With no slash the path is a top-level child. Otherwise everything before the last slash
        // is the parent path, resolved recursively.
        int slash = path.LastIndexOf('/');
        var g = new GameObject(path.Substring(slash + 1));
        // worldPositionStays false keeps the new object's local transform values unchanged under
        // its parent.
        g.transform.SetParent(slash < 0 ? s_Canvas.transform : Obj(path.Substring(0, slash)).transform, false);
        return g;
    }

    /// <summary>
    /// Because Obj creates any path that is missing, a wrong path does not fail here. It yields a
    /// fresh empty object, and GetComponent then returns null, so the error surfaces later where
    /// the result is used.
    /// </summary>
    static T Get<T>(string path) where T : Component => Obj(path).GetComponent<T>();

    /// <summary>
    /// Builds an object tree outside the canvas. Each part is a slash path below the root plus the
    /// components to add there. The finished root is handed to Engine.MakePrefab before being
    /// returned.
    /// </summary>
    static GameObject Prefab(string name, params (string path, Type[] types)[] parts)
    {
        var root = new GameObject(name);
        foreach (var (path, types) in parts)
        {
            GameObject g = root;
            // An empty path puts the components on the root itself. For example,
            // "screenshot/MiniCartoRender" creates a bare "screenshot" child, then
            // "MiniCartoRender" under it.
            if (path != "")
                foreach (string part in path.Split('/'))
                {
                    // Reuses an existing child of that name, so two parts that share a prefix
                    // build one branch instead of duplicates.
                    Transform child = g.transform.Find(part);
                    if (child == null) { child = new GameObject(part).transform; child.SetParent(g.transform, false); }
                    g = child.gameObject;
                }
            // Components are added in the order listed for each part.
            foreach (Type t in types) g.AddComponent(t);
        }
        Engine.MakePrefab(root);
        return root;
    }

    /// <summary>
    /// Gives a dropdown separate Text children for its caption and its item, then adds the options.
    /// Option indices follow argument order, which is what the "pick" command's index refers to. At
    /// least one option is required, because options[0] is read.
    /// </summary>
    static void Options(Dropdown d, params string[] options)
    {
        d.captionText = new GameObject("Label").AddComponent<Text>();
        d.captionText.transform.SetParent(d.transform, false);
        d.itemText = new GameObject("Item Label").AddComponent<Text>();
        d.itemText.transform.SetParent(d.transform, false);
        // The item text starts as the first option, matching a dropdown whose value is index 0.
        d.itemText.text = options[0];
        d.AddOptions(options.ToList());
    }

    /// <summary>
    /// Writes an instance field by name through reflection, whether it is public or not, as long as
    /// it is declared on the runtime type. A private field declared on a base class is not found by
    /// GetField this way. A name that does not exist makes GetField return null, and SetValue then
    /// throws NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>Builds the scene; it wakes with Engine.StartScene.</summary>
    public static void Build(string serverUrl)
    {
        Engine.Loading = true;
        // These three types get the lowest values in the table, in the order AppState,
        // UIDirectory, InitFileManager. These are the singletons the Managers comment says must
        // run first.
        Engine.ExecutionOrder[typeof(AppState)] = -3;
        Engine.ExecutionOrder[typeof(UIDirectory)] = -2;
        Engine.ExecutionOrder[typeof(InitFileManager)] = -1;

        // Each manager object is named after its type and carries it as its only script. That name
        // is what the PinToSafeArea lookup below and the manager dictionary rely on.
        var managers = Managers.Select(t => new GameObject(t.Name, t)).ToList();
        s_Canvas = new GameObject("Canvas");
        ((RectTransform)s_Canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // PinToSafeArea is the one manager placed under the canvas. Single throws if no manager,
        // or more than one, has that name.
        managers.Single(m => m.name == nameof(PinToSafeArea)).transform.SetParent(s_Canvas.transform, false);
        // Each entry is "path" or "path:Comp1,Comp2". For "PanelHomeScreen/TextClock:Text,TimeNow"
        // the object is found or created, then a Text and a TimeNow are added in that order.
        foreach (string entry in Layout)
        {
            // Entries without a colon give a single part, so only a plain object is created, with
            // no components.
            string[] parts = entry.Split(':');
            GameObject g = Obj(parts[0]);
            foreach (string type in parts.Length > 1 ? parts[1].Split(',') : new string[0])
            {
                // The "Label" pseudo-component makes a child named "Text" with a Text component
                // instead of adding anything to the object itself.
                if (type == "Label") Obj(parts[0] + "/Text").AddComponent<Text>();
                else g.AddComponent(Types[type]);
            }
        }

        // Prefabs the scripts instantiate.
        GameObject point = Prefab("PrefabPoint", ("", new[] { typeof(Image), typeof(Button), typeof(PointNumber) }), ("Text", new[] { typeof(Text) }));
        // Registers selectedPoint as a persistent listener on the point prefab's button, so the
        // call is part of the prefab rather than added by a script later.
        point.GetComponent<Button>().onClick.AddPersistentCall(point.GetComponent<PointNumber>(), nameof(PointNumber.selectedPoint));
        // The line prefab is just an Image. The carto graphs receive it below, together with the
        // point prefab.
        GameObject line = Prefab("PrefabLine", ("", new[] { typeof(Image) }));
        // The graph point prefab carries a "ZoneNumber" child Text beside its Point_GraphResult
        // script.
        GameObject graphPoint = Prefab("PrefabPointGraph", ("", new[] { typeof(Image), typeof(Point_GraphResult) }), ("ZoneNumber", new[] { typeof(Text) }));
        // The saved-carto entry has text children for name and date, a nested line renderer for
        // the thumbnail, and a second Button on "Button poubelle".
        GameObject savedCarto = Prefab("PrefabCartoSave", ("", new[] { typeof(Image), typeof(Button) }),
            ("Nom de la carto", new[] { typeof(Text) }), ("Date", new[] { typeof(Text) }),
            ("screenshot/MiniCartoRender", new[] { typeof(UILineRenderer) }), ("Button poubelle", new[] { typeof(Button) }));
        // A bare Text prefab, given to the Bluetooth manager as TextPrefab.
        GameObject crcText = Prefab("TextPrefab", ("", new[] { typeof(Text) }));

        // What the scene sets beyond the loader: the two carto graphs, prefabs, shared objects.
        var display = Get<CartomoteurV2_V2>("PanelCartoDisplay");
        // Both graphs are CartomoteurV2_V2 components on separate panels. Only the edit one has
        // its "editable" field set to true here.
        var edit = Get<CartomoteurV2_V2>("PanelCartoEdit");
        Set(edit, "editable", true);
        // Both graphs share the same point and line prefabs.
        foreach (var carto in new[] { display, edit })
        {
            carto.PrefabPoint = point;
            carto.PrefabLine = line;
        }
        // Collects every MonoBehaviour on the manager objects, keyed by runtime type. ToDictionary
        // would throw if two had the same type, so each manager type may appear only once in
        // Managers.
        var manager = managers.Select(m => m.GetComponents<MonoBehaviour>()).SelectMany(c => c).ToDictionary(c => c.GetType());
        // The course manager sets up races on the edit graph and shows them on the display graph.
        var course = (ManagerCourse_V2)manager[typeof(ManagerCourse_V2)];
        course.CartoSetup = edit;
        course.CartoDisplay = display;
        ((SavingCarto)manager[typeof(SavingCarto)]).Cartomanager = display;
        ((UIButtonAddCarto_V2)manager[typeof(UIButtonAddCarto_V2)]).CartoManager = edit;
        ((SavingCarto)manager[typeof(SavingCarto)]).PrefabCartoSave = savedCarto;
        // The Bluetooth manager is given the edit graph, the graph-point and text prefabs, the
        // stop-mode dropdown, and the results graph origin.
        var bluetooth = (Bluetooth_Manager_V2)manager[typeof(Bluetooth_Manager_V2)];
        bluetooth.TakeConfiguration = edit;
        bluetooth.PrefabPointGraph = graphPoint;
        bluetooth.TextPrefab = crcText;
        bluetooth.ModeArret = Get<Dropdown>("PanelConfigRace/DropdownRaceConfigStopMode");
        // The cast requires the Origin object's transform to be a RectTransform; otherwise it
        // throws InvalidCastException.
        bluetooth.Origin = (RectTransform)Obj("PanelResults/ZoneGraph/Origin").transform;
        ((LancementCourse_V2)manager[typeof(LancementCourse_V2)]).buttonQuitRace = Obj("PanelLaunchRace/ButtonLaunchRaceQuitRace");
        // The connection-state manager receives the join-race button from the add-race panel and
        // the five training race-info texts.
        var connection = (ManagerUIDifferencesConnectionState)manager[typeof(ManagerUIDifferencesConnectionState)];
        connection.ButtonJoinRaceThreeDotsButton = Get<Button>("PanelHomeScreen/PanelAddRaceButtons/ButtonJoinRace");
        connection.textRaceName = Get<Text>("PanelRaceInfoTraining/TextRaceInfoTrainingName");
        connection.textRaceMode = Get<Text>("PanelRaceInfoTraining/TextRaceInfoTrainingRaceMode");
        connection.textRaceLength = Get<Text>("PanelRaceInfoTraining/TextRaceInfoTrainingRaceLength");
        connection.textRaceStartMode = Get<Text>("PanelRaceInfoTraining/TextRaceInfoTrainingStartMode");
        connection.textRaceDuration = Get<Text>("PanelRaceInfoTraining/TextRaceInfoTrainingRaceMaxTime");
        ((ManagerUiConnected)manager[typeof(ManagerUiConnected)]).objectsOnlyEnabledWhenConnected.AddRange(new[]
        {
            Obj("PanelScrollView/PanelScrollViewContent/Panel menu/ButtonOpenTestSensor"),
            Obj("PanelScrollView/PanelScrollViewContent/Panel menu/ButtonOpenEngineConfig"),
        });
        // Both the cloud URL field and the Rasp URL field are set to the single URL Program passes
        // from --server, or its default.
        var web = (WebExchangeManager)manager[typeof(WebExchangeManager)];
        Set(web, "URLCeCloud", serverUrl);
        Set(web, "URLRasp", serverUrl);
        // The QR manager gets the web manager and the aspect-ratio fitter on the camera backdrop
        // "PanelScanQR/back".
        var qr = (QRCodeManager_V2)manager[typeof(QRCodeManager_V2)];
        qr.MyExchangeMan = web;
        qr.fit = Get<AspectRatioFitter>("PanelScanQR/back");
        // The three colour dropdowns are assigned in the order start/end, intermediate 1,
        // intermediate 2.
        var swatches = Get<DropdownItemColorInit>("PanelConfigMoteur");
        swatches.MyDropdown = Get<Dropdown>("PanelConfigMoteur/ColorStartEnd");
        swatches.MyDropdown2 = Get<Dropdown>("PanelConfigMoteur/ColorInter1");
        swatches.MyDropdown3 = Get<Dropdown>("PanelConfigMoteur/ColorInter2");
        // Obj resolves the three tutorial targets in the order listed: add race, add carto, launch
        // race.
        var tuto = Get<AnimationControl_V2>("PanelTuto");
        tuto.TargetButtons.AddRange(new[] { "PanelHomeScreen/ButtonOpenAddRaceButtons", "PanelHomeScreen/ButtonOpenAddCartoButtons", "PanelHomeScreen/ButtonLaunchRaceFromHomeScreen" }.Select(Obj));
        // dotOn is a 4-by-4 region of the shared white texture. It is named so that "get" reports
        // it as sprite=dotOn, and Dot1 starts with it, marking the first tutorial step.
        tuto.dotOn = Sprite.Create(Texture2D.whiteTexture, new UnityEngine.Rect(0, 0, 4, 4), Vector2.zero);
        tuto.dotOn.name = "dotOn";
        Get<Image>("PanelTuto/ContainerDot/Dot1").sprite = tuto.dotOn;
        // SimpleRotate is handed the RectTransform of the very object it sits on.
        Get<SimpleRotate>("PanelLoadingResults/ImageResultsLoadingWaitingMesure").rtransform = (RectTransform)Obj("PanelLoadingResults/ImageResultsLoadingWaitingMesure").transform;
        // The exit button's script gets the confirmation object. That object is listed in Hidden,
        // so it starts inactive.
        Get<Exit_Script>("PanelScrollView/PanelScrollViewContent/Panel menu/ButtonExit").ExitConfirmation = Obj("PanelScrollView/PanelScrollViewContent/Panel menu/ExitConfirmation");
        // The camera backdrop's aspect filter measures against the whole scan panel.
        Get<aspect_filter>("PanelScanQR/back").viewportOBJ = Obj("PanelScanQR");
        // The scroll view's content is its first child in the Layout.
        Get<ScrollRect>("PanelScrollView").content = (RectTransform)Obj("PanelScrollView/PanelScrollViewContent").transform;

        // Dropdown values are option indices. For example, picking 2 on the race-mode dropdown
        // selects "ECO".
        Options(Get<Dropdown>("PanelConfigRace/DropdownRaceConfigStartMode"), "Manuel", "Auto");
        Options(Get<Dropdown>("PanelConfigRace/DropdownRaceConfigStopMode"), "Ligne d'arrivée", "Fin des zones");
        Options(Get<Dropdown>("PanelConfigRace/DropdownRaceConfigRaceMode"), "Standard", "Dragster", "ECO", "KO");
        Options(Get<Dropdown>("PanelConfigMoteur/MotricityType"), "Propulsion", "Traction");
        // All three colour dropdowns get the same eight options in the same order, so an index
        // means the same colour in each.
        foreach (string colours in new[] { "ColorStartEnd", "ColorInter1", "ColorInter2" })
            Options(Get<Dropdown>("PanelConfigMoteur/" + colours), "Noir", "Bleu", "Vert", "Cyan", "Rouge", "Magenta", "Jaune", "Blanc");
        // The picker's slider sits on "PanelColourPicker/ColorSelector", which is not in Layout,
        // so Obj creates that object here.
        var colourPicker = Get<ColourPicker>("PanelColourPicker");
        colourPicker.ColorSelector = Obj("PanelColourPicker/ColorSelector").AddComponent<Slider>();
        // With wholeNumbers on and a maximum of 255, the slider yields integers up to 255.
        colourPicker.ColorSelector.maxValue = 255;
        colourPicker.ColorSelector.wholeNumbers = true;

        // Fill receives every root built here: the manager objects, the canvas and the five
        // prefabs.
        SceneLoader.Fill(managers.Concat(new[] { s_Canvas, point, line, graphPoint, savedCarto, crcText }));
        // SliderSpeed, CalibSlider and ConnexionState are assigned nowhere above, so their ranges
        // are set only after Fill has run.
        foreach (var carto in new[] { display, edit }) carto.SliderSpeed.maxValue = 1200;
        // Only the calibration slider's maximum is changed. Its minimum is left as it was.
        bluetooth.CalibSlider.maxValue = 4;
        bluetooth.ConnexionState.minValue = 0;
        // The connection-state slider runs from 0 to 4.
        bluetooth.ConnexionState.maxValue = 4;

        // Hiding comes last, after every object exists. First matches by name only, so the first
        // scene object with that name is the one hidden. A name absent from the scene makes First
        // throw InvalidOperationException.
        foreach (string name in Hidden)
            SceneLoader.SceneObjects().First(g => g.name == name).SetActive(false);
    }
}
