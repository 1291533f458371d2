// Stand-in for a device: the Java BLE helper `com.brirelix.librarybluetooth.BluetoothLEHelper` that
// the app creates through the Android bridge, and the car's motor card it reaches over Bluetooth LE
// (a simulated car). The helper scans, connects and carries bytes; the card answers in the frames of
// `Trame` (A3, marker, length, command, data, CRC, 20), runs the zones of the last configuration in
// simulated time and gives back its report and its measures. Answers reach the app as the helper's
// do: UnitySendMessage to the manager's object, with lowercase hex text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The car's motor card: one card, whatever helper object talks to it.</summary>
public static class MotorCard
{
    public const string HelperClass = "com.brirelix.librarybluetooth.BluetoothLEHelper";
    /// <summary>The scene object the helper's messages go to.</summary>
    public const string Receiver = "Bluetooth_Manager_V2";

    /// <summary>The car's name and BLE address, as its scan answer gives them.</summary>
    public static string Name = "Gauche";
    public static string Mac = "00:1E:C0:12:34:56";
    /// <summary>The battery's voltage in mV (10200 shows a low battery).</summary>
    public static int BatteryMillivolts = 11500;
    /// <summary>The signal strength the phone reads, in dBm.</summary>
    public static int Rssi = -62;
    /// <summary>Whether the phone's Bluetooth is on.</summary>
    public static bool BluetoothOn = true;

    /// <summary>Seconds between a request and its answer, between a scan and its result, and to connect.</summary>
    public const float Latency = 0.04f, ScanTime = 0.3f, ConnectTime = 0.5f;
    /// <summary>Largest notification, in bytes.</summary>
    public const int NotificationSize = 20;
    /// <summary>The measures go in at most this many frames, so that the transfer ends well within
    /// the 5 s the app waits for each (one frame every 0.26 s or so: its F0 comes 0.2 s after a frame).</summary>
    public const int MaxMeasureFrames = 12;
    /// <summary>How many times a frame is sent again on F1 before the card gives up.</summary>
    public const int MaxResends = 3;
    /// <summary>How fast the car changes speed, in cm/s².</summary>
    public const double Acceleration = 800;

    static readonly byte[] s_HardwareVersion = { 1, 0 }, s_SoftwareVersion = { 2, 3 }, s_AttinyVersion = { 1, 0, 1, 4 };
    static readonly Trame s_Trame = new Trame();
    static readonly List<(double time, Action action)> s_Scheduled = new List<(double, Action)>();
    static bool s_Installed;

    static BleHelper s_Link;              // the helper connected to the card, if any
    static Config s_Config;               // the last configuration received
    static Run s_Run;                     // the last run started
    static bool s_Testing;                // self-test on: test data once a second
    static double s_NextTest;
    static byte[] s_LastSent;             // the last frame sent, sent again on F1
    static int s_Resends;                 // how many times it was sent again
    static bool s_ResendPending;
    static bool s_AwaitingAck;            // the report or a measure frame waits for the app's F0
    static readonly Queue<byte[]> s_MeasureFrames = new Queue<byte[]>();

    /// <summary>Makes the helper class known to the phone and switches the card on; a null name or
    /// address keeps the default.</summary>
    public static void Install(string name, string mac)
    {
        if (name != null) Name = name;
        if (mac != null) Mac = mac;
        Phone.Classes[HelperClass] = args => new BleHelper();
        if (!s_Installed) Engine.FrameStarted += Tick;
        s_Installed = true;
    }

    internal static void After(float seconds, Action action) => s_Scheduled.Add((Time.time + seconds - 1e-6, action));

    /// <summary>Every frame: what is due, the run, the self-test.</summary>
    static void Tick()
    {
        foreach (var due in s_Scheduled.Where(s => s.time <= Time.time).ToList())
        {
            s_Scheduled.Remove(due);
            due.action();
        }
        if (s_Run != null && s_Run.StopReason == 0)
        {
            s_Run.AdvanceTo(Time.time);
            if (s_Run.StopReason != 0) Debug.Log("MotorCard: run ended: " + s_Run);
        }
        if (s_Testing && Time.time >= s_NextTest - 1e-6)
        {
            s_NextTest += 1;
            Send(TestFrame(), false);
        }
    }

    // ---------------------------------------------------------------- the link

    internal static void Connected(BleHelper helper)
    {
        if (s_Link != null && s_Link != helper) s_Link.disconnect();
        s_Link = helper;
        Debug.Log("MotorCard: connected");
    }

    internal static void Disconnected(BleHelper helper)
    {
        if (s_Link != helper) return;
        s_Link = null;
        s_Testing = false;
        s_AwaitingAck = false;
        s_MeasureFrames.Clear();
        Debug.Log("MotorCard: disconnected");
    }

    /// <summary>One notification to the app, if it asked for them on this connection.</summary>
    static void Notify(byte[] bytes)
    {
        if (s_Link == null || !s_Link.m_Notifying)
        {
            Debug.Log("MotorCard: notifications off, not sent: " + Hex(bytes));
            return;
        }
        Engine.UnitySendMessage(Receiver, "setRead", Hex(bytes));
    }

    static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();

    /// <summary>Sends a frame after the latency, whole or cut into notifications.</summary>
    static void Send(byte[] frame, bool cut, bool again = false)
    {
        s_LastSent = frame;
        if (!again) s_Resends = 0;
        After(Latency, () =>
        {
            s_ResendPending = false;
            if (cut) foreach (byte[] part in Notifications(frame)) Notify(part);
            else Notify(frame);
        });
    }

    /// <summary>
    /// Cuts a frame into notifications of at most 20 bytes the way the app can put them together
    /// again: one after the first must not start with A3 or F0 (the app would read it as a frame of
    /// its own or as the acknowledgement of a configuration). A notification is made shorter when
    /// this would happen.
    /// </summary>
    static List<byte[]> Notifications(byte[] frame)
    {
        var parts = new List<byte[]>();
        for (int at = 0; at < frame.Length;)
        {
            int longest = Math.Min(NotificationSize, frame.Length - at), size = longest;
            while (size > 0 && !Fits(frame, at, size)) size--;
            if (size == 0)
            {
                Debug.LogWarning("MotorCard: no notification size fits at byte " + at + " of the frame");
                size = longest;
            }
            byte[] part = frame.Skip(at).Take(size).ToArray();
            parts.Add(part);
            at += size;
        }
        return parts;
    }

    /// <summary>Whether a notification of that size can go.</summary>
    static bool Fits(byte[] frame, int at, int size)
    {
        int rest = frame.Length - at - size;
        return !(rest > 0 && (frame[at + size] == Trame.HEADER || frame[at + size] == 0xF0));
    }

    // ---------------------------------------------------------------- what the card receives

    /// <summary>Bytes written by the app: a one-byte F0/F1, or a frame.</summary>
    internal static void Receive(byte[] bytes)
    {
        if (bytes.Length == 1)
        {
            if (bytes[0] == 0xF0) Acknowledged();
            else if (bytes[0] == 0xF1) Resend();
            else Debug.Log("MotorCard: unknown byte " + Hex(bytes));
            return;
        }
        if (bytes.Length < 8 || bytes[0] != Trame.HEADER || !s_Trame.VerifCRC(bytes))
        {
            Debug.Log("MotorCard: damaged frame refused: " + Hex(bytes));
            return;
        }
        byte command = bytes[4];
        byte[] data = bytes.Skip(5).Take(bytes.Length - 8).ToArray();
        switch (command)
        {
            case 0x10:
                Debug.Log("MotorCard: info asked");
                Send(InfoFrame(), false);
                break;
            case 0x50 when data.Length > 0 && data[0] == 0x01:
                Debug.Log("MotorCard: self-test started");
                s_Testing = true;
                s_NextTest = Time.time + 1;
                Send(TestFrame(), false);
                break;
            case 0x50 when data.Length > 0 && data[0] == 0x02:
                Debug.Log("MotorCard: self-test stopped");
                s_Testing = false;
                break;
            case 0x21:
                Configure(data);
                break;
            case 0x30 when data.Length > 0:
                Act(data[0]);
                break;
            case 0x42:
                Report();
                break;
            case 0x40:
                Measures();
                break;
            default:
                Debug.Log("MotorCard: command " + command.ToString("x2") + " not understood: " + Hex(bytes));
                break;
        }
    }

    static void Acknowledged()
    {
        s_AwaitingAck = false;
        if (s_MeasureFrames.Count > 0) SendMeasureFrame();
    }

    /// <summary>F1: the last frame again, once for the F1s of one frame's notifications (the app may
    /// send one per notification) and at most MaxResends times.</summary>
    static void Resend()
    {
        if (s_LastSent == null || s_ResendPending) return;
        if (s_Resends == MaxResends)
        {
            Debug.Log("MotorCard: F1, frame given up after " + MaxResends + " resends");
            return;
        }
        s_Resends++;
        s_ResendPending = true;
        Debug.Log("MotorCard: F1, frame sent again");
        Send(s_LastSent, s_LastSent[4] == 0x40, true);
    }

    static void Configure(byte[] data)
    {
        if (data.Length != Config.Length)
        {
            Debug.Log("MotorCard: configuration of " + data.Length + " bytes refused (" + Config.Length + " expected)");
            return;
        }
        s_Config = new Config(data);
        Debug.Log("MotorCard: configuration stored: " + s_Config);
        After(Latency, () => Notify(new byte[] { 0xF0 }));
    }

    static void Act(byte action)
    {
        switch (action)
        {
            case 0x02 when s_Config == null:
                Debug.Log("MotorCard: start refused: no configuration");
                break;
            case 0x02 when s_Run != null && s_Run.StopReason == 0:
                Debug.Log("MotorCard: start ignored: the car is running");
                break;
            case 0x02:
                s_Run = new Run(s_Config, Time.time);
                Debug.Log("MotorCard: run started");
                break;
            case 0x04 when s_Run != null && s_Run.StopReason == 0:
                s_Run.AdvanceTo(Time.time);
                if (s_Run.StopReason == 0) s_Run.StopReason = 3;
                Debug.Log("MotorCard: stop: run ended: " + s_Run);
                break;
            case 0x04:
                Debug.Log("MotorCard: stop: the car is not running");
                break;
            case 0x05:
                Debug.Log("MotorCard: slow reverse at " + (s_Config != null ? s_Config.SlowSpeed : 0) + " cm/s");
                break;
            default:
                Debug.Log("MotorCard: action " + action.ToString("x2") + " not understood");
                break;
        }
    }

    // ---------------------------------------------------------------- what the card sends

    static void PutU16(byte[] data, int at, double value)
    {
        int v = (int)Math.Round(Math.Clamp(value, 0, 65535));
        data[at] = (byte)(v >> 8);
        data[at + 1] = (byte)v;
    }

    static void PutI16(byte[] data, int at, double value)
    {
        short v = (short)Math.Round(Math.Clamp(value, short.MinValue, short.MaxValue));
        data[at] = (byte)v;
        data[at + 1] = (byte)(v >> 8);
    }

    static byte[] MacBytes(string mac)
    {
        string[] parts = mac.Split(':', '-');
        var bytes = new byte[6];
        for (int i = 0; i < 6 && i < parts.Length; i++)
            bytes[i] = byte.TryParse(parts[i], System.Globalization.NumberStyles.HexNumber, null, out byte b) ? b : (byte)0;
        return bytes;
    }

    /// <summary>0x10: versions (0-1 hardware, 2-3 software) and the battery in mV (20-21).</summary>
    static byte[] InfoFrame()
    {
        var data = new byte[22];
        s_HardwareVersion.CopyTo(data, 0);
        s_SoftwareVersion.CopyTo(data, 2);
        PutU16(data, 20, BatteryMillivolts);
        return s_Trame.EnvoiTrame(0x10, data);
    }

    /// <summary>0x50: the self-test, at rest: voltage, MACs (the Wi-Fi one is the BLE one less 2),
    /// chips found, versions, temperature, current, motor.</summary>
    static byte[] TestFrame()
    {
        const int current = 120;
        var data = new byte[48];
        data[0] = 1;
        PutU16(data, 1, BatteryMillivolts - current * Run.Resistance);
        byte[] ble = MacBytes(Mac), wifi = (byte[])ble.Clone();
        wifi[5] -= 2;
        wifi.CopyTo(data, 3);
        ble.CopyTo(data, 9);
        data[15] = 230;               // ADXL344 id
        data[16] = 1;                 // EEPROM
        data[25] = 1;                 // IO expander
        data[26] = 104;               // LSM9DS1 id
        s_AttinyVersion.CopyTo(data, 27);
        PutU16(data, 39, Run.Temperature);
        PutU16(data, 41, current);
        s_HardwareVersion.CopyTo(data, 43);
        s_SoftwareVersion.CopyTo(data, 45);
        data[47] = 1;                 // motor
        return s_Trame.EnvoiTrame(0x50, data);
    }

    /// <summary>0x42: time ms, distance cm, mean speed cm/s, (6-7 unused), mean current mA, mean
    /// power in tenths of W, start type, stop reason.</summary>
    static void Report()
    {
        var data = new byte[14];
        if (s_Run == null) Debug.Log("MotorCard: report asked: no run yet");
        else
        {
            s_Run.AdvanceTo(Time.time);
            List<Sample> samples = s_Run.Samples;
            PutU16(data, 0, s_Run.TimeMs);
            PutU16(data, 2, s_Run.DistanceCm);
            PutU16(data, 4, s_Run.TimeMs > 0 ? s_Run.DistanceCm * 1000 / s_Run.TimeMs : 0);
            if (samples.Count > 0)
            {
                PutU16(data, 8, samples.Average(s => s.CurrentMa));
                PutU16(data, 10, samples.Average(s => s.VoltageMv * s.CurrentMa) / 100000);
            }
            data[12] = 1;
            data[13] = (byte)s_Run.StopReason;
            Debug.Log("MotorCard: report sent: " + s_Run);
        }
        Send(s_Trame.EnvoiTrame(0x42, data), false);
        s_AwaitingAck = true;
    }

    /// <summary>0x40: the run's samples and a last one numbered 0, a few frames of whole samples,
    /// each frame after the app's F0 for the one before (the report counts as the first).</summary>
    static void Measures()
    {
        s_MeasureFrames.Clear();
        if (s_Run == null || s_Run.Samples.Count == 0)
        {
            Debug.Log("MotorCard: measures asked: no run yet");
            return;
        }
        List<byte[]> records = s_Run.Samples.Select(s => s.Encode()).ToList();
        records.Add(s_Run.EndMarker().Encode());
        int perFrame = Math.Max(2, (records.Count + MaxMeasureFrames - 1) / MaxMeasureFrames);
        for (int i = 0, take; i < records.Count; i += take)
        {
            take = Math.Min(perFrame, records.Count - i);
            if (records.Count - i - take == 1) take++;      // the sample numbered 0 never opens a frame
            s_MeasureFrames.Enqueue(s_Trame.EnvoiTrame(0x40, records.Skip(i).Take(take).SelectMany(r => r).ToArray()));
        }
        Debug.Log("MotorCard: measures asked: " + records.Count + " samples in " + s_MeasureFrames.Count + " frames");
        if (!s_AwaitingAck) SendMeasureFrame();
    }

    static void SendMeasureFrame()
    {
        byte[] frame = s_MeasureFrames.Dequeue();
        Send(frame, true);
        s_AwaitingAck = true;
        Debug.Log("MotorCard: measure frame sent: " + (frame.Length - 8) / Sample.Length + " samples, " + s_MeasureFrames.Count + " frames left");
    }

    // ---------------------------------------------------------------- the configuration and the run

    /// <summary>The 68 data bytes of 0x21, in the order the app writes them; two-byte values high byte first.</summary>
    class Config
    {
        public const int Length = 68;
        public readonly int TrackCm, Damier, WheelTenthsMm, PinionTeeth, CrownTeeth, Vehicle, RaceMode, PeriodMs;
        public readonly int MaxMs, VMin, VMax, SlowSpeed;
        public readonly byte[] Colours;           // start, intermediate 1 and 2, finish
        public readonly int[] ZoneSpeed = new int[10], ZoneMs = new int[10];
        readonly string m_Clock;

        public Config(byte[] d)
        {
            int U16(int at) => d[at] * 256 + d[at + 1];
            TrackCm = U16(0);
            Damier = d[2];
            WheelTenthsMm = U16(3);
            PinionTeeth = d[5];
            CrownTeeth = d[6];
            Vehicle = d[7];
            RaceMode = d[8];
            PeriodMs = Math.Max(1, (int)d[10]);
            Colours = d.Skip(11).Take(4).ToArray();
            MaxMs = U16(15);
            VMin = U16(17);
            VMax = U16(19);
            for (int i = 0; i < 10; i++)
            {
                ZoneSpeed[i] = U16(21 + 4 * i);
                ZoneMs[i] = U16(23 + 4 * i);
            }
            SlowSpeed = U16(61);
            m_Clock = d[63] + ":" + d[64] + ":" + d[65] + "." + U16(66);
        }

        /// <summary>The zone's speed at a time of the run, in cm/s (at most vmax); 0 after the last zone.</summary>
        public int SpeedAt(int ms)
        {
            for (int i = 0, end = 0; i < 10; i++)
                if (ms < (end += ZoneMs[i])) return VMax > 0 ? Math.Min(ZoneSpeed[i], VMax) : ZoneSpeed[i];
            return 0;
        }

        public int ZonesMs => ZoneMs.Sum();

        public override string ToString() =>
            "track " + TrackCm + " cm, wheel " + WheelTenthsMm / 10.0 + " mm, gears " + PinionTeeth + "/" + CrownTeeth +
            ", vehicle " + Vehicle + ", race " + RaceMode + ", period " + PeriodMs + " ms, colours " + string.Join("/", Colours) +
            ", max " + MaxMs + " ms, speeds " + VMin + ".." + VMax + ", zones " +
            string.Join(" ", Enumerable.Range(0, 10).Where(i => ZoneMs[i] > 0).Select(i => ZoneSpeed[i] + "cm/s*" + ZoneMs[i] + "ms")) +
            ", slow " + SlowSpeed + " cm/s, clock " + m_Clock;
    }

    /// <summary>One run: zone after zone, the speed following the zone's at a bounded acceleration,
    /// one sample every period, until the track length, the end of the zones, the max time or a stop.</summary>
    class Run
    {
        public const double Resistance = 0.25;     // battery and wiring, in ohms: mV lost per mA
        public const int Temperature = 245;       // at rest, in tenths of a degree
        public readonly List<Sample> Samples = new List<Sample>();
        public int TimeMs;
        public double SpeedCmS, DistanceCm;
        /// <summary>0 while running; 1 end of zones, 2 finish line, 3 stop, 4 max distance, 5 max time.</summary>
        public int StopReason;
        readonly Config m_Config;
        readonly double m_Start;

        public Run(Config config, double start) { m_Config = config; m_Start = start; }

        public void AdvanceTo(double now)
        {
            while (StopReason == 0 && TimeMs + m_Config.PeriodMs <= (now - m_Start) * 1000 + 0.5) Step();
        }

        void Step()
        {
            int dt = m_Config.PeriodMs;
            double before = SpeedCmS, target = m_Config.SpeedAt(TimeMs), most = Acceleration * dt / 1000;
            SpeedCmS += Math.Clamp(target - SpeedCmS, -most, most);
            DistanceCm += (before + SpeedCmS) / 2 * dt / 1000;
            TimeMs += dt;
            Samples.Add(State(Samples.Count + 1, SpeedCmS, (SpeedCmS - before) * 1000 / dt));
            if (m_Config.TrackCm > 0 && DistanceCm >= m_Config.TrackCm) StopReason = m_Config.RaceMode == 0 ? 2 : 4;
            else if (TimeMs >= m_Config.ZonesMs) StopReason = 1;
            else if (TimeMs >= (m_Config.MaxMs > 0 ? m_Config.MaxMs : 65535)) StopReason = 5;
        }

        /// <summary>The car now, at that speed (cm/s) and acceleration (cm/s²), numbered.</summary>
        Sample State(int number, double speed, double acceleration)
        {
            double wheelCm = m_Config.WheelTenthsMm / 100.0;
            double wheelRpm = wheelCm > 0 ? speed * 60 / (Math.PI * wheelCm) : 0;
            double current = 150 + 1.1 * speed + 0.15 * Math.Abs(acceleration);
            byte colour = DistanceCm < m_Config.Damier ? m_Config.Colours[0]
                : m_Config.TrackCm > 0 && DistanceCm >= m_Config.TrackCm ? m_Config.Colours[3] : (byte)0;
            return new Sample
            {
                Number = number,
                Index = Samples.Count + 1,
                TimeMs = TimeMs,
                AccelerationG = acceleration / 981,
                MotorRpm = m_Config.PinionTeeth > 0 ? wheelRpm * m_Config.CrownTeeth / m_Config.PinionTeeth : 0,
                SpeedCmS = speed,
                DistanceCm = DistanceCm,
                Colour = colour,
                CurrentMa = current,
                VoltageMv = BatteryMillivolts - current * Resistance,
                TemperatureTenths = Temperature + TimeMs / 400,
            };
        }

        /// <summary>The sample numbered 0 that closes the measures: the car at rest where it stopped.</summary>
        public Sample EndMarker() => State(0, 0, 0);

        public override string ToString() =>
            TimeMs + " ms, " + Math.Round(DistanceCm) + " cm, " + Samples.Count + " samples, stop " + StopReason;
    }

    /// <summary>One measure, 33 bytes: number, time ms, accelerations, gyroscope and magnetometer
    /// (int16, low byte first), motor rpm, speed cm/s, distance cm, colour, voltage mV, current mA,
    /// temperature in tenths; two-byte values high byte first otherwise.</summary>
    class Sample
    {
        public const int Length = 33;
        public int Number, Index, TimeMs;
        public double AccelerationG, MotorRpm, SpeedCmS, DistanceCm, CurrentMa, VoltageMv, TemperatureTenths;
        public byte Colour;

        /// <summary>Small steady noise of a sensor channel, the same for the same sample.</summary>
        int Jitter(int channel, int amplitude)
        {
            uint h = unchecked((uint)(Index * 7919 + channel * 104729) * 2654435761u);
            return (int)((h >> 16) % (uint)(2 * amplitude + 1)) - amplitude;
        }

        /// <summary>Noise that differs for any 2 × amplitude + 1 samples in a row. Accelerometer Y,
        /// gyroscope Z and magnetometer Y carry it.</summary>
        int Spread(int multiplier, int amplitude) => Index * multiplier % (2 * amplitude + 1) - amplitude;

        public byte[] Encode()
        {
            var b = new byte[Length];
            PutU16(b, 0, Number);
            PutU16(b, 2, TimeMs);
            PutI16(b, 4, AccelerationG * 16384 + Jitter(0, 40));     // 1 g = 16384
            PutI16(b, 6, Spread(71, 400));
            PutI16(b, 8, 16384 + Jitter(2, 60));
            PutI16(b, 10, Jitter(3, 30));
            PutI16(b, 12, Jitter(4, 30));
            PutI16(b, 14, Spread(97, 300));
            PutI16(b, 16, 1500 + Jitter(6, 20));
            PutI16(b, 18, -800 + Spread(53, 200));
            PutU16(b, 20, MotorRpm);
            PutU16(b, 22, SpeedCmS);
            PutU16(b, 24, DistanceCm);
            b[26] = Colour;
            PutU16(b, 27, VoltageMv);
            PutU16(b, 29, CurrentMa);
            PutU16(b, 31, TemperatureTenths);
            return b;
        }
    }
}

/// <summary>
/// The Java helper's stand-in, the peer of the app's AndroidJavaObject: one object per connection
/// the app opens, reaching the one card. Its members keep the Java names the app calls.
/// </summary>
public class BleHelper
{
    /// <summary>0 disconnected, 1 connected.</summary>
    public int mConnectionState;
    internal bool m_Notifying;
    bool m_Scanning, m_Connecting;
    readonly List<string> m_Found = new List<string>();     // addresses reported by the scan, by index

    static void Tell(string method, string text) => Engine.UnitySendMessage(MotorCard.Receiver, method, text);

    /// <summary>The Java constructor, called as a method by the app.</summary>
    public void BluetoothLEHelper(object activity) => Debug.Log("BluetoothLEHelper: created");

    public bool CheckActivated() => MotorCard.BluetoothOn;

    /// <summary>Scanning finds the car a moment later.</summary>
    public void scanLeDevice(bool enable)
    {
        m_Scanning = enable;
        Debug.Log("BluetoothLEHelper: scan " + (enable ? "on" : "off"));
        if (!enable) return;
        MotorCard.After(MotorCard.ScanTime, () =>
        {
            if (!m_Scanning) return;
            m_Found.Add(MotorCard.Mac);
            Tell("StoreDeviceName", MotorCard.Name);
            Tell("StoreMACAdress", MotorCard.Mac);
            Tell("StoreRSSI", MotorCard.Rssi.ToString());
        });
    }

    /// <summary>Connects to the device the scan reported at that index.</summary>
    public void connectViaUnity(int index)
    {
        if (index < 0 || index >= m_Found.Count)
        {
            Debug.Log("BluetoothLEHelper: connect: no device at index " + index);
            return;
        }
        if (mConnectionState == 1 || m_Connecting) return;
        m_Connecting = true;
        Debug.Log("BluetoothLEHelper: connecting to " + m_Found[index]);
        MotorCard.After(MotorCard.ConnectTime, () =>
        {
            if (!m_Connecting) return;
            m_Connecting = false;
            mConnectionState = 1;
            MotorCard.Connected(this);
        });
    }

    public void UnitySetNotif()
    {
        m_Notifying = mConnectionState == 1;
        Debug.Log("BluetoothLEHelper: notifications " + (m_Notifying ? "on" : "not set: not connected"));
    }

    /// <summary>Writes to the card; 0 when written. Without a connection the Java call fails.</summary>
    public byte writeUnityByte(byte[] data)
    {
        if (mConnectionState != 1) throw new AndroidJavaException("java.lang.NullPointerException: BluetoothLEHelper.writeUnityByte: no connection");
        MotorCard.Receive(data);
        return 0;
    }

    public void ReadRSSI()
    {
        if (mConnectionState == 1) Tell("CheckingRSSIsignal", MotorCard.Rssi.ToString());
    }

    public void disconnect()
    {
        bool was = mConnectionState == 1;
        mConnectionState = 0;
        m_Notifying = m_Connecting = m_Scanning = false;
        if (was) MotorCard.Disconnected(this);
        Debug.Log("BluetoothLEHelper: disconnected");
    }

    public void NotifSend() => Debug.Log("BluetoothLEHelper: NotifSend");

    public void NotifReceive() => Debug.Log("BluetoothLEHelper: NotifReceive");

    public void Logger(int code) => Debug.Log("BluetoothLEHelper: Logger " + code);
}
