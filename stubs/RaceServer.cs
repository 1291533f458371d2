// Stand-in for the race server, a game's server that cannot be had here: a plain stand-in on
// 127.0.0.1 that answers only what the app calls (ping, raceqrcode, raceready, racefalsestart,
// racevalues, racecheck, racefinish, raceafter) under http://127.0.0.1:PORT/api/, keeping each
// race's teams, ready flags, false starts and values in memory. Written from the app's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public sealed class RaceServer : IDisposable
{
    sealed class Race
    {
        public string Label;
        public readonly List<int> Teams = new List<int>();
        public readonly HashSet<int> Ready = new HashSet<int>();
        public readonly HashSet<int> FalseStarts = new HashSet<int>();
        public readonly Dictionary<int, double[]> Values = new Dictionary<int, double[]>(); // distance, chrono, timeReact, energyConso, typeFin
        public long DateStart;
    }

    sealed class BadRequest : Exception
    {
        public readonly int Status;
        public BadRequest(int status, string message) : base(message) { Status = status; }
    }

    static readonly string[] ResultFields = { "distance", "chrono", "timeReact", "energyConso", "typeFin" };

    readonly object _lock = new object();
    readonly Dictionary<int, Race> _races = new Dictionary<int, Race>();
    readonly HttpListener _listener = new HttpListener();

    /// <summary>Base URL, like http://127.0.0.1:5123/api/</summary>
    public string Url { get; }
    /// <summary>raceafter's replay decision: 0 = none, 1 = replay (to race N+1).</summary>
    public int Replay { get; set; }
    /// <summary>raceafter's flagModifCarto.</summary>
    public bool ModifCarto { get; set; }
    /// <summary>Where each request is logged, one line; null = no log.</summary>
    public TextWriter Log { get; set; }

    RaceServer(int port, int replay, bool modifCarto)
    {
        Replay = replay;
        ModifCarto = modifCarto;
        Url = $"http://127.0.0.1:{port}/api/";
        _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        _listener.Start();
        Task.Run(Loop);
    }

    /// <summary>Starts serving on 127.0.0.1:port (0 = a free port).</summary>
    public static RaceServer Start(int port = 0, int replay = 0, bool modifCarto = false)
    {
        if (port != 0) return new RaceServer(port, replay, modifCarto);
        for (int attempt = 0; ; attempt++)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            try { return new RaceServer(free, replay, modifCarto); }
            catch (HttpListenerException) when (attempt < 5) { }
        }
    }

    public void Stop() { try { _listener.Close(); } catch (ObjectDisposedException) { } }
    public void Dispose() => Stop();

    /// <summary>Command line: --port N (5000), --replay 0|1, --modif-carto true|false. Serves until
    /// stdin closes or Ctrl-C.</summary>
    public static int Run(string[] args)
    {
        int port = 5000, replay = 0;
        bool carto = false;
        try
        {
            for (int i = 0; i < args.Length; i++)
            {
                string option = args[i], value = i + 1 < args.Length ? args[++i] : throw new FormatException();
                switch (option)
                {
                    case "--port": port = int.Parse(value); break;
                    case "--replay": replay = int.Parse(value); break;
                    case "--modif-carto": carto = bool.Parse(value); break;
                    default: throw new FormatException();
                }
            }
        }
        catch (Exception e) when (e is FormatException || e is OverflowException)
        {
            Console.Error.WriteLine("usage: App server [--port N] [--replay 0|1] [--modif-carto true|false]");
            return 2;
        }
        RaceServer server;
        try { server = Start(port, replay, carto); }
        catch (HttpListenerException e)
        {
            Console.Error.WriteLine($"cannot listen on 127.0.0.1:{port}: {e.Message}");
            return 1;
        }
        server.Log = Console.Out;
        Console.WriteLine(server.Url);
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
        new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
        done.Wait();
        server.Stop();
        return 0;
    }

    async Task Loop()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
            _ = Task.Run(() => Serve(ctx));
        }
    }

    void Serve(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        int status = 200;
        string reply;
        try { reply = Handle(req.HttpMethod, req.Url.AbsolutePath, req); }
        catch (BadRequest e) { status = e.Status; reply = Json(new { err = true, data = "", msg = e.Message }); }
        catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException) { status = 400; reply = Json(new { err = true, data = "", msg = e.Message }); }
        catch (Exception e) { status = 500; reply = Json(new { err = true, data = "", msg = e.Message }); }
        Log?.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {req.HttpMethod} {req.Url.PathAndQuery} -> {status}");
        try
        {
            byte[] body = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
        catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException) { }
    }

    string Handle(string method, string path, HttpListenerRequest req)
    {
        string name = path.StartsWith("/api/") ? path.Substring(5) : null;
        bool post = name is "raceqrcode" or "raceready" or "racefalsestart" or "racevalues";
        bool get = name is "ping" or "racecheck" or "racefinish" or "raceafter";
        if (!post && !get) throw new BadRequest(404, "unknown path");
        if (method != (post ? "POST" : "GET")) throw new BadRequest(405, "wrong method");
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        if (name == "ping") return Json(new { err = false, data = "", msg = "pong" });

        if (post)
        {
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            JsonElement data;
            using (JsonDocument outer = JsonDocument.Parse(body))
            using (JsonDocument inner = JsonDocument.Parse(outer.RootElement.GetProperty("data").GetString() ?? ""))
                data = inner.RootElement.Clone();
            int idRace = Int(data, "idRace"), idTeam = Int(data, "idTeam");
            lock (_lock)
            {
                Race race = Get(idRace);
                bool wasReady = IsReady(race);
                if (!race.Teams.Contains(idTeam)) race.Teams.Add(idTeam);
                switch (name)
                {
                    case "raceqrcode":
                        foreach (string key in new[] { "LibRace", "libRace" })
                            if (data.TryGetProperty(key, out JsonElement lib) && lib.ValueKind == JsonValueKind.String) race.Label = lib.GetString();
                        break;
                    case "raceready":
                        race.Ready.Add(idTeam);
                        if (!wasReady && IsReady(race)) race.DateStart = now;
                        break;
                    case "racefalsestart": race.FalseStarts.Add(idTeam); break;
                    case "racevalues":
                        JsonElement results = data.GetProperty("results");
                        race.Values[idTeam] = ResultFields.Select(f => results.TryGetProperty(f, out JsonElement v) ? v.GetDouble() : 0).ToArray();
                        break;
                }
            }
            return Json(new { err = false, data = "", msg = "ok" });
        }

        int raceId = Query(req, "idRace");
        lock (_lock)
        {
            Race race = _races.TryGetValue(raceId, out Race known) ? known : new Race { Label = "Course " + raceId };
            if (name == "racecheck")
            {
                bool ready = IsReady(race);
                return Json(new { err = false, data = new { dateServer = now, raceReady = ready, dateStart = ready ? race.DateStart : 0 }, msg = "" });
            }
            int team = Query(req, "idTeam");
            if (name == "racefinish")
            {
                bool finished = race.Teams.Count > 0 && race.Teams.All(t => race.Values.ContainsKey(t) || race.FalseStarts.Contains(t));
                bool falseStart = race.FalseStarts.Any(t => t != team);
                double[] mine = race.Values.TryGetValue(team, out double[] v) ? v : new double[ResultFields.Length];
                int position = race.Values.ContainsKey(team) ? 1 + race.Values.Values.Count(o => o[1] < mine[1]) : 0;
                var result = new { distance = mine[0], chrono = mine[1], timeReact = mine[2], energyConso = mine[3], typeFin = mine[4] };
                return Json(new { err = false, data = new { finished, isFalseStart = falseStart, result = new { position, idTeam = team, result } }, msg = "" });
            }
            int replay = Replay;
            int newRace = replay == 1 ? raceId + 1 : raceId;
            if (replay == 1 && !_races.ContainsKey(newRace)) Get(newRace).Label = race.Label;
            return Json(new { err = false, data = new { IdTeam = team, IdRace = newRace, LibRace = race.Label, flagModifCarto = ModifCarto }, replay });
        }
    }

    Race Get(int id)
    {
        if (!_races.TryGetValue(id, out Race race)) _races[id] = race = new Race { Label = "Course " + id };
        return race;
    }

    static bool IsReady(Race race) => race.Teams.Count > 0 && race.Teams.All(race.Ready.Contains);

    static int Int(JsonElement obj, string key)
    {
        if (obj.ValueKind != JsonValueKind.Object || !obj.TryGetProperty(key, out JsonElement v) || v.ValueKind != JsonValueKind.Number)
            throw new BadRequest(400, "missing " + key);
        return (int)v.GetDouble();
    }

    static int Query(HttpListenerRequest req, string key) =>
        int.TryParse(req.QueryString[key], out int v) ? v : throw new BadRequest(400, "missing " + key);

    static string Json(object value) => JsonSerializer.Serialize(value);
}
