using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

// The app's mode, and competition through the race server stand-in (started here, on
// a free port); another team of the race is played by the test's own requests.
public class CompetitionTests
{
    const string RaceQr = "scan IdTeam:5;IdRace:3;LibRace:Finale;Longueur:20;TempsMax:5;GoMode:AUTO;RaceCat:DRAG;Temps_rand:1500";

    static readonly HttpClient s_Http = new HttpClient();

    /// <summary>Another team's message to the server, as the app sends its own.</summary>
    static void Post(RaceServer server, string type, string data) =>
        s_Http.PostAsync(server.Url + type, new StringContent(JsonSerializer.Serialize(new { err = false, data, msg = type }), Encoding.UTF8, "application/json"))
            .Result.EnsureSuccessStatusCode();

    static string Team(int team, int race = 3) => "{\"idTeam\":" + team + ",\"idRace\":" + race + "}";

    static string Get(RaceServer server, string query) => s_Http.GetStringAsync(server.Url + query).Result;

    /// <summary>Connected to the car, in cloud mode, joined to race 3 by its QR code, carto sent: the launch screen.</summary>
    static readonly string[] Joined = CarTests.With(CarTests.Connect,
        "call Bluetooth_Manager_V2.SetNotif", "call PanelScanQR.SetActive false", "call WebExchangeManager.ChoiceModeUser 1",
        "click ButtonJoinRaceBlueButton", "wait 0.5", RaceQr, "wait 1", "get RetourNomCourse", "get RetourModeCourse", "get Validation_Button",
        "call PanelScanQR.SetActive false", "call UIEditCarto.OpenCartoEdit true",
        "call Bluetooth_Manager_V2.WriteOnDeviceTRAMECONFIGAUTO ToggleSaveAndSendToMotor", "wait 1", "get TextLaunchRaceNameRace");

    [Fact]
    public void AppModeShapesTheHomeScreen()
    {
        string[] a = AppSession.Run(new[]
        {
            "call WebExchangeManager.ChoiceModeUser 2", "get TextCurrentModeOnHomeScreen", "get TextWifiName", "get RetourModeWeb",
            "get ButtonJoinRaceHomeScreen", "get ButtonLoadDefaultRace", "get PanelRaceInfoTraining",
            "call WebExchangeManager.ChoiceModeUser 1", "get TextCurrentModeOnHomeScreen", "get TextWifiName", "get RetourModeWeb",
            "call WebExchangeManager.ChoiceModeUser 0", "get TextCurrentModeOnHomeScreen", "get ButtonJoinRaceHomeScreen", "click ButtonOpenAddRaceButtons", "get ButtonLoadDefaultRace",
        }, "--ssid", "Piste");
        Assert.Contains("text=\"COMPETITION TDC\"", a[1]);
        Assert.StartsWith("TextWifiName: active, text=\"\"Piste\"\"", a[2]);
        Assert.Contains("text=\"Mode Tour\"", a[3]);
        Assert.StartsWith("ButtonJoinRaceHomeScreen: active", a[4]);
        Assert.StartsWith("ButtonLoadDefaultRace: inactive", a[5]);
        Assert.StartsWith("PanelRaceInfoTraining: inactive", a[6]);
        Assert.Contains("text=\"COMPETITION CLOUD\"", a[8]);
        Assert.StartsWith("TextWifiName: inactive", a[9]);
        Assert.Contains("text=\"Mode Cloud\"", a[10]);
        Assert.Contains("text=\"ENTRAÎNEMENT\"", a[12]);
        Assert.StartsWith("ButtonJoinRaceHomeScreen: inactive", a[13]);
        Assert.StartsWith("ButtonLoadDefaultRace: active", a[15]);
    }

    [Fact]
    public void CompetitionRaceRankAndReplay()
    {
        using var server = RaceServer.Start(0, 1, false);
        Post(server, "raceqrcode", Team(9));
        Post(server, "raceready", Team(9));
        Post(server, "racevalues", "{\"idRace\":3,\"idTeam\":9,\"results\":{\"distance\":20,\"chrono\":9.9,\"timeReact\":0,\"energyConso\":1,\"typeFin\":2}}");
        var a = new Session(AppSession.NewDataDir(), CarTests.With(Joined,
            "click ButtonLaunchRaceReady", "wait 1", "get TextLaunchRaceGO", "get ButtonLaunchRaceStop", "wait 6",
            "click ButtonLaunchRaceEndRaceText", "wait 8", "get TextResultsRank", "get ImageResultsMedalRank", "get ButtonReturn",
            "call ResultManager_V2.CloseResult", "panels", "call ResultManager_V2.ApplyRunValueOnReplay", "wait 1", "panels"),
            "--server", server.Url);
        Assert.Contains("text=\"Finale\"", a["get RetourNomCourse"]);
        Assert.Contains("text=\"Dragster\"", a["get RetourModeCourse"]);
        Assert.Contains("interactable=true", a["get Validation_Button"]);
        Assert.Contains("text=\"Finale\"", a["get TextLaunchRaceNameRace"]);
        Assert.StartsWith("TextLaunchRaceGO: active", a["get TextLaunchRaceGO"]);
        Assert.StartsWith("ButtonLaunchRaceStop: active", a["get ButtonLaunchRaceStop"]);
        Assert.Contains("text=\"1\"", a["get TextResultsRank"]);
        Assert.DoesNotContain("color=black", a["get ImageResultsMedalRank"]);
        Assert.Contains("label=\"Rejouer\"", a["get ButtonReturn"]);
        Assert.Contains("PanelWaitingResp", a["panels"]);
        Assert.Contains("PanelLaunchRace", a["panels", 2]);
        Assert.DoesNotContain("PanelResults", a["panels", 2]);
        // The replay's new race (3 + 1) was joined again.
        Assert.Contains("\"raceReady\":false", Get(server, "racecheck?idRace=4"));
        Assert.Contains("\"position\":2", Get(server, "racefinish?idRace=3&idTeam=9"));
    }

    [Fact]
    public void ReplayWithoutDataGoesHome()
    {
        // A server that answers every call alike: raceafter says replay, with no data.
        using HttpListener listener = ServerAnswering("{\"err\":false,\"msg\":\"\",\"replay\":1}", out string url);
        var a = new Session(AppSession.NewDataDir(), CarTests.With(CarTests.Connect, "call PanelScanQR.SetActive false",
            "call WebExchangeManager.ChoiceModeUser 1", "click ButtonJoinRaceBlueButton", "wait 0.5", RaceQr, "wait 1",
            "call ResultManager_V2.CloseResult", "call ResultManager_V2.ApplyRunValueOnReplay", "wait 1", "panels"), "--server", url);
        Assert.Contains("PanelHomeScreen", a["panels"]);
        Assert.DoesNotContain("PanelWaitingResp", a["panels"]);
    }

    [Fact]
    public void FalseStartsAndForcedStop()
    {
        using var server = RaceServer.Start(0, 0, false);
        // Race 3: the other team joined but is not ready; a start before GO is a false start.
        Post(server, "raceqrcode", Team(9));
        // Race 4: the other team made a false start.
        Post(server, "raceqrcode", Team(8, 4));
        Post(server, "raceready", Team(8, 4));
        Post(server, "racefalsestart", Team(8, 4));
        string manual = RaceQr.Replace("GoMode:AUTO", "GoMode:MANUEL");
        // First a start before the reply to raceready: no racecheck follows the false start.
        var a = new Session(AppSession.NewDataDir(), CarTests.With(Joined,
            "click ButtonLaunchRaceReady", "click ButtonLaunchRaceStart", "wait 1", "call Bluetooth_Manager_V2.WriteOnDeviceTRAMECONFIGAUTO ToggleSaveAndSendToMotor",
            "wait 1", "get TextLaunchRaceWAIT",
            "click ButtonLaunchRaceReady", "wait 1", "get TextLaunchRaceWAIT", "click ButtonLaunchRaceStart", "get PanelAlertFalseStartSelf",
            "wait 0.5", "panels").Select(c => c == RaceQr ? manual : c).ToArray(), "--server", server.Url);
        Assert.StartsWith("TextLaunchRaceWAIT: inactive", a["get TextLaunchRaceWAIT"]);
        Assert.StartsWith("TextLaunchRaceWAIT: active", a["get TextLaunchRaceWAIT", 2]);
        Assert.StartsWith("PanelAlertFalseStartSelf: active", a["get PanelAlertFalseStartSelf"]);
        Assert.DoesNotContain("PanelLaunchRace", a["panels"]);
        Assert.Contains("\"isFalseStart\":true", Get(server, "racefinish?idRace=3&idTeam=9"));

        var b = new Session(AppSession.NewDataDir(), CarTests.With(Joined,
            "click ButtonLaunchRaceReady", "wait 2", "click ButtonLaunchRaceStop", "wait 1", "get PanelAlertFalseStartOpponent")
            .Select(c => c == RaceQr ? RaceQr.Replace("IdRace:3", "IdRace:4") : c).ToArray(), "--server", server.Url);
        Assert.StartsWith("PanelAlertFalseStartOpponent: active", b["get PanelAlertFalseStartOpponent"]);
        // The forced stop's result: 300 s, stop type 3.
        Assert.Contains("\"chrono\":300", Get(server, "racefinish?idRace=4&idTeam=5"));
        Assert.Contains("\"typeFin\":3", Get(server, "racefinish?idRace=4&idTeam=5"));
    }

    [Fact]
    public void RacecheckRepliesWithoutDataKeepPolling()
    {
        // A server whose replies carry no data entry: the race is never reported ready.
        using HttpListener server = ServerAnswering("{\"err\":false,\"msg\":\"\"}", out string url);
        var a = new Session(AppSession.NewDataDir(), CarTests.With(Joined, "click ButtonLaunchRaceReady", "wait 1", "get TextLaunchRaceWAIT"), "--server", url);
        Assert.StartsWith("TextLaunchRaceWAIT: active", a["get TextLaunchRaceWAIT"]);
    }

    /// <summary>A server on a free port that gives every call the same reply.</summary>
    static HttpListener ServerAnswering(string reply, out string url)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/api/";
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(() =>
        {
            try { while (true) { HttpListenerContext c = server.GetContext(); c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply)); c.Response.Close(); } }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { }
        });
        return server;
    }

    [Fact]
    public void ServerAddressByQrOrTyped()
    {
        using var server = RaceServer.Start(0, 0, false);
        var log = new StringWriter();
        server.Log = TextWriter.Synchronized(log);
        string address = server.Url.Replace("http://", "").Replace("/api/", "");
        // The race code is read first with a wrong address typed, then stays in view while the address is mended.
        var a = new Session(AppSession.NewDataDir(), CarTests.With(CarTests.Connect,
            "call PanelScanQR.SetActive false", "call WebExchangeManager.ChoiceModeUser 2", "call PanelScanQR.SetActive true",
            "call QRCodeManager_V2.StartCam 2", "wait 0.5", "scan " + address, "wait 1", "get RetourModeWeb", "get ValidationQRcodeRasp",
            "call PanelScanQR.SetActive false", "type URLEntry 127.0.0.1:9", "click ButtonJoinRaceBlueButton", "get PanelScanQRTDC", "wait 0.5", RaceQr,
            "wait 1", "type URLEntry " + address, "wait 1", "get RetourNomCourse", "get TextRaceInfoTrainingName"), "--server", "http://127.0.0.1:9/api/");
        Assert.Contains("text=\"Mode Tour\"", a["get RetourModeWeb"]);
        Assert.Contains("interactable=true", a["get ValidationQRcodeRasp"]);
        Assert.StartsWith("PanelScanQRTDC: active", a["get PanelScanQRTDC"]);
        Assert.Single(log.ToString().Split('\n'), l => l.Contains("POST /api/raceqrcode"));
        Assert.Contains("text=\"Finale\"", a["get RetourNomCourse"]);
        Assert.Contains("text=\"Finale\"", a["get TextRaceInfoTrainingName"]);
        Assert.Contains("\"raceReady\":false", Get(server, "racecheck?idRace=3"));
    }

    [Fact]
    public void RaceQrFields()
    {
        using var server = RaceServer.Start(0, 0, false);
        var a = new Session(AppSession.NewDataDir(), CarTests.With(CarTests.Connect,
            "call PanelScanQR.SetActive false", "call WebExchangeManager.ChoiceModeUser 1", "click ButtonJoinRaceBlueButton", "wait 0.5",
            "scan IdTeam:7;IdRace:12;LibRace:Grand:Prix;Longueur:12.5;TempsMax:3;GoMode:auto;RaceCat:XYZ;Temps_rand:800", "wait 1",
            "get RetourNomCourse", "get RetourModeCourse", "get RetourModeDepartCourse", "get RetourLongueurCourse", "get RetourTempsMaxCourse"),
            "--server", server.Url);
        Assert.Contains("text=\"Grand:Prix\"", a["get RetourNomCourse"]);
        Assert.Contains("text=\"standard\"", a["get RetourModeCourse"]);
        Assert.Contains("text=\"Manuel\"", a["get RetourModeDepartCourse"]);
        Assert.Contains("text=\"12.5\"", a["get RetourLongueurCourse"]);
        Assert.Contains("text=\"3\"", a["get RetourTempsMaxCourse"]);
        Assert.Contains("\"raceReady\":false", Get(server, "racecheck?idRace=12"));
    }

    [Fact]
    public void ServerRepliesParse()
    {
        using var server = RaceServer.Start(0, 1, true);
        Post(server, "raceqrcode", Team(5));
        Post(server, "raceready", Team(5));
        Post(server, "racevalues", "{\"idRace\":3,\"idTeam\":5,\"results\":{\"distance\":15.1,\"chrono\":3.22,\"timeReact\":235,\"energyConso\":8,\"typeFin\":4}}");
        var check = UnityEngine.JsonUtility.FromJson<ReceivedMessageRacecheck>(Get(server, "racecheck?idRace=3"));
        Assert.True(check.data.raceReady);
        Assert.True(check.data.dateStart > 0);
        var finish = UnityEngine.JsonUtility.FromJson<ReceivedMessageRacefinish>(Get(server, "racefinish?idRace=3&idTeam=5"));
        Assert.True(finish.data.finished);
        Assert.False(finish.data.isFalseStart);
        Assert.Equal(1, finish.data.result.position);
        Assert.Equal(3.22, finish.data.result.result.chrono);
        var after = UnityEngine.JsonUtility.FromJson<ReceivedMessageRaceRetry>(Get(server, "raceafter?idRace=3&idTeam=5"));
        Assert.Equal(1, after.replay);
        Assert.Equal(4, after.data.IdRace);
        Assert.True(after.data.flagModifCarto);
    }
}
