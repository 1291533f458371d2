// The engine connection, its settings, sending the carto and race, and the
// sensor test, calibration and slow reverse, with the simulated car behind the BLE helper.
public class CarTests
{
    /// <summary>
    /// The shared opening for the tests below: it joins, scans one simulated car and waits; its
    /// four commands give answers 0 to 3, so the answers to a test's own commands start at index 4.
    /// </summary>
    public static readonly string[] Connect =
    {
        "wait 1", "click ButtonJoinRaceBlueButton", "scan 1.0 AA:BB:CC:DD:EE:01 00:1E:C0:12:34:56 Gauche", "wait 2",
    };

    /// <summary>
    /// The first list's commands run before the rest, which matters because answers are read back
    /// by position.
    /// </summary>
    public static string[] With(string[] first, params string[] then) => first.Concat(then).ToArray();

    [Fact]
    public void EngineConnectionBatterySignalDisconnectReconnect()
    {
        // Each answer sits at its command's index, so a[6] is the second look at the join button,
        // taken after the scan and 2 seconds; its label goes from "Connexion moteur" to "Rejoindre
        // une course" and is back after Disconnect (a[19]).
        string[] a = AppSession.Run(new[]
        {
            "get ButtonJoinRaceBlueButton", "click ButtonJoinRaceBlueButton", "panels", "wait 1",
            "scan 1.0 AA:BB:CC:DD:EE:01 00:1E:C0:12:34:56 Gauche", "wait 2",
            "get ButtonJoinRaceBlueButton", "get DetectQR", "get ValidateQrscan", "get TxtEngineName", "get ButtonOpenTestSensor",
            "get ButtonLaunchRaceFromHomeScreen", "get LevelOfConnexion", "call Bluetooth_Manager_V2.SetNotif", "get BatteryCharge",
            "wait 21", "get BatteryCharge", "call Bluetooth_Manager_V2.Disconnect", "wait 1", "get ButtonJoinRaceBlueButton",
            "get TxtEngineName", "call Bluetooth_Manager_V2.Reconnect", "wait 6", "get TxtEngineName",
        });
        Assert.Contains("label=\"Connexion moteur\"", a[0]);
        Assert.Contains("PanelScanQRBluetooth", a[2]);
        Assert.Contains("label=\"Rejoindre une course\"", a[6]);
        Assert.Contains("sprite=ChangeQR", a[7]);
        Assert.Contains("interactable=true", a[8]);
        Assert.Contains("text=\"Gauche\", color=green", a[9]);
        Assert.StartsWith("ButtonOpenTestSensor: active", a[10]);
        Assert.Contains("interactable=true", a[11]);
        Assert.Contains("text=\"-62dBm\", color=green", a[12]);
        // Right after notifications are turned on the battery text is not yet 75% (a[14]); 21
        // seconds later it is (a[16]).
        Assert.DoesNotContain("75%", a[14]);
        Assert.Contains("text=\"75%\"", a[16]);
        Assert.Contains("label=\"Connexion moteur\"", a[19]);
        Assert.Contains("text=\"Non connecté\"", a[20]);
        Assert.Contains("text=\"Gauche\", color=green", a[23]);
    }

    [Fact]
    public void LowBatteryAlert()
    {
        // Taking 10200 as millivolts, the 10..12 V scale noted in the next test gives (10.2 - 10)
        // / 2 = 10%, the text checked in a[7], and the low battery panel is then active.
        string[] a = AppSession.Run(With(Connect, "call Bluetooth_Manager_V2.SetNotif", "call Bluetooth_Manager_V2.WriteAskInfo", "wait 1",
            "get BatteryCharge", "get PanelAlertLowBattery"), "--car-battery", "10200");
        Assert.Contains("text=\"10%\"", a[7]);
        Assert.StartsWith("PanelAlertLowBattery: active", a[8]);
    }

    [Fact]
    public void InfoFrameCrcAndBatteryPercentage()
    {
        // The card's info answer: battery in mV at data bytes 20-21; 10.6 V is 30% of 10..12 V.
        var data = new byte[22];
        // 10600 is 0x2968, stored high byte first: byte 20 gets 0x29 (41) and byte 21 gets 0x68
        // (104), and 41 * 256 + 104 = 10600.
        data[20] = 10600 >> 8;
        data[21] = 10600 & 0xFF;
        byte[] frame = new Trame().EnvoiTrame(0x10, data);
        // The good frame's hex is taken before the flip below, because the flip changes this same
        // array.
        string hex = Convert.ToHexString(frame).ToLowerInvariant();
        // One bit of frame byte 22 is flipped so the frame no longer passes its check; the damaged
        // frame is sent first, so a 30% in a[3] can only come from the good one.
        frame[22] ^= 1;
        string damaged = Convert.ToHexString(frame).ToLowerInvariant();
        string[] a = AppSession.Run(new[]
        {
            "call Bluetooth_Manager_V2.setRead " + damaged, "get BatteryCharge", "call Bluetooth_Manager_V2.setRead " + hex, "get BatteryCharge",
        });
        Assert.DoesNotContain("30%", a[1]);
        Assert.Contains("text=\"30%\"", a[3]);
    }

    [Fact]
    public void EngineSettingsCheckedAndCarriedByTheConfig()
    {
        string data = AppSession.NewDataDir();
        // WheelDiameter 7000 and NumberDentAxe 300 are refused: both alerts open, the axle title
        // turns red and the engine panel stays open (a[8] to a[11]). The values typed from a[12]
        // on pass ControlValue and close the panel (a[17]). In the log, 12.8 and 5.12 become 1280
        // cm and 5120 ms, and the five zones of 1024 ms add up to that 5120 ms.
        string[] a = AppSession.Run(data, With(Connect,
            "call PanelConfigMoteur.SetActive true", "type WheelDiameter 7000", "type NumberDentAxe 300", "call Bluetooth_Manager_V2.ControlValue",
            "get PanelAlertValueDiameter", "get PanelAlertValueDentsCouronne", "get NombreDentsAxeTitle", "get PanelConfigMoteur",
            "type WheelDiameter 28.8", "type NumberDentPignon 15", "type NumberDentAxe 45", "pick MotricityType 1",
            "call Bluetooth_Manager_V2.ControlValue", "get PanelConfigMoteur", "call PanelConfigRace.SetActive true",
            "type InputRaceConfigRaceLength 12.8", "type InputRaceConfigRaceMaxTime 5.12", "call ManagerCourse_V2.EndButtonFuction",
            "call UIEditCarto.OpenCartoEdit true", "call Bluetooth_Manager_V2.WriteOnDeviceTRAMECONFIGAUTO ToggleSaveAndSendToMotor"));
        Assert.StartsWith("PanelAlertValueDiameter: active", a[8]);
        Assert.StartsWith("PanelAlertValueDentsCouronne: active", a[9]);
        Assert.Contains("color=red", a[10]);
        Assert.StartsWith("PanelConfigMoteur: active", a[11]);
        Assert.StartsWith("PanelConfigMoteur: inactive", a[17]);
        // The 0x21 frame as the card read it: the race, the engine settings and the carto's zones
        // (the default carto's zones rescaled from 5 s to the race's 5.12 s; 1280 cm and 5120 ms each have a zero byte).
        Assert.Contains("configuration stored: track 1280 cm, wheel 28.8 mm, gears 15/45, vehicle 5, race 1, period 20 ms, colours 4/4/4/4, max 5120 ms, speeds 1500..1200, " +
            "zones 240cm/s*1024ms 480cm/s*1024ms 720cm/s*1024ms 960cm/s*1024ms 1200cm/s*1024ms", AppSession.Log(data));
    }

    [Fact]
    public void SendingTheCartoOpensTheLaunchScreenOrAlerts()
    {
        // The first send comes before SetNotif, and 5 seconds later the not-received alert is open
        // while the launch panel is closed (a[7], a[8]); sent again with notifications on, the
        // launch panel opens within a second and names the race "Entrainement".
        string[] a = AppSession.Run(With(Connect,
            "call UIEditCarto.OpenCartoEdit true", "call Bluetooth_Manager_V2.WriteOnDeviceTRAMECONFIGAUTO ToggleSaveAndSendToMotor", "wait 5",
            "get PanelAlertCartoNotReceivedByEngine", "get PanelLaunchRace", "call Bluetooth_Manager_V2.SetNotif",
            "call Bluetooth_Manager_V2.WriteOnDeviceTRAMECONFIGAUTO ToggleSaveAndSendToMotor", "wait 1", "get PanelLaunchRace",
            "get TextLaunchRaceNameRace"));
        Assert.StartsWith("PanelAlertCartoNotReceivedByEngine: active", a[7]);
        Assert.StartsWith("PanelLaunchRace: inactive", a[8]);
        Assert.StartsWith("PanelLaunchRace: active", a[12]);
        Assert.Contains("text=\"Entrainement\"", a[13]);
    }

    [Fact]
    public void SensorTestCalibrationSlowReverse()
    {
        string data = AppSession.NewDataDir();
        // The test answer fills the sensor fields (a[7] to a[11]), the MAC being the scan's second
        // address written with dashes, and ResetTestDisplayValues puts "---" back. After 1.5
        // seconds of calibration the slider is at 1 while ValidCalib is still off; 3 seconds later
        // it is on and the OK text shows. The slow reverse is checked only in the log.
        string[] a = AppSession.Run(data, With(Connect,
            "call Bluetooth_Manager_V2.SetNotif", "call Bluetooth_Manager_V2.WriteAskForTest", "wait 1", "get Tension", "get MACADRESSBluetooth",
            "get ID_ADXL", "get ID_LSM9D", "get Courant", "call Bluetooth_Manager_V2.ResetTestDisplayValues", "get Tension",
            "call PanelCalibration.SetActive true", "call Bluetooth_Manager_V2.WriteOnDeviceTRAMECalibration", "wait 1.5", "get CalibSlider", "get ValidCalib", "wait 3",
            "get ValidCalib", "get Calib_OK_Text", "call Bluetooth_Manager_V2.WriteOnDeviceTRAMERETOURAR", "wait 0.2"));
        Assert.Contains("text=\"11.47\"", a[7]);
        Assert.Contains("text=\"00-1E-C0-12-34-56\"", a[8]);
        Assert.Contains("text=\"Detecté\"", a[9]);
        Assert.Contains("text=\"Détecté\"", a[10]);
        Assert.Contains("text=\"0.120\"", a[11]);
        Assert.Contains("text=\"---\"", a[13]);
        Assert.Contains("value=1", a[17]);
        Assert.Contains("isOn=false", a[18]);
        Assert.Contains("isOn=true", a[20]);
        Assert.StartsWith("Calib_OK_Text: active", a[21]);
        Assert.Contains("MotorCard: slow reverse", AppSession.Log(data));
    }
}
