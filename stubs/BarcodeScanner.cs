// Stand-in for the barcode scanner library (BarcodeScanner, BarcodeScanner.Scanner,
// Wizcorp.Utils.Logger): a small working replacement with the members the app calls. It reads the
// camera's frames and decodes QR codes in them with ZXing.Net, calling back with each code found
// while scanning, at most every half second.
using System;
using UnityEngine;
using ZXing;
using ZXing.Common;

namespace BarcodeScanner
{
    public enum ScannerStatus { Initialize, Paused, Running }

    public interface IWebcam
    {
        Texture Texture { get; }
        int Width { get; }
        int Height { get; }
        void Play();
        void Stop();
        void Destroy();
        bool IsReady();
        Vector3 GetEulerAngles();
        bool IsVerticalyMirrored();
        Color32[] GetPixels();
    }

    public interface IScanner
    {
        event EventHandler OnReady;
        event EventHandler StatusChanged;
        IWebcam Camera { get; }
        ScannerStatus Status { get; }
        void Scan(Action<string, string> callback);
        void Stop();
        void Update();
        void Destroy();
    }

    /// <summary>The phone's back camera, through PhoneCamera.</summary>
    public class UnityWebcam : IWebcam
    {
        bool m_Playing;
        readonly Texture2D m_Texture = new Texture2D(PhoneCamera.Size, PhoneCamera.Size);
        public Texture Texture { get { m_Texture.SetPixels32(PhoneCamera.Frame()); return m_Texture; } }
        public int Width => PhoneCamera.Size;
        public int Height => PhoneCamera.Size;
        public void Play() => m_Playing = true;
        /// <summary>Stopping the camera also ends what it was shown.</summary>
        public void Stop() { m_Playing = false; PhoneCamera.Clear(); }
        public void Destroy() => Stop();
        public bool IsReady() => m_Playing;
        /// <summary>
        /// Here the camera never reports a rotation or a mirror, whatever the device does; the
        /// library's webcam reads both from its WebCamTexture.
        /// </summary>
        public Vector3 GetEulerAngles() => Vector3.zero;
        public bool IsVerticalyMirrored() => false;
        public Color32[] GetPixels() => PhoneCamera.Frame();
    }
}

namespace BarcodeScanner.Scanner
{
    public class Scanner : IScanner
    {
        const float DecodeInterval = 0.5f;
        readonly BarcodeReaderGeneric m_Reader = new BarcodeReaderGeneric
        {
            Options = new DecodingOptions { PossibleFormats = new[] { BarcodeFormat.QR_CODE }, TryHarder = true }
        };
        Action<string, string> m_Callback;
        float m_NextDecode;
        ScannerStatus m_Status = ScannerStatus.Initialize;

        public event EventHandler OnReady;
        public event EventHandler StatusChanged;
        public IWebcam Camera { get; } = new UnityWebcam();

        public ScannerStatus Status
        {
            get => m_Status;
            private set
            {
                if (m_Status == value) return;
                m_Status = value;
                StatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Scan(Action<string, string> callback)
        {
            m_Callback = callback;
            Status = ScannerStatus.Running;
        }

        /// <summary>Stops decoding; the user then takes the code away from the camera.</summary>
        public void Stop()
        {
            m_Callback = null;
            Status = ScannerStatus.Paused;
            PhoneCamera.Clear();
        }

        public void Destroy()
        {
            Stop();
            Camera.Destroy();
        }

        public void Update()
        {
            if (Status == ScannerStatus.Initialize)
            {
                if (!Camera.IsReady()) return;
                Status = ScannerStatus.Paused;
                OnReady?.Invoke(this, EventArgs.Empty);
                return;
            }
            if (Status != ScannerStatus.Running || Time.time < m_NextDecode) return;
            m_NextDecode = Time.time + DecodeInterval;
            Color32[] pixels = Camera.GetPixels();
            var rgba = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                rgba[i * 4] = pixels[i].r;
                rgba[i * 4 + 1] = pixels[i].g;
                rgba[i * 4 + 2] = pixels[i].b;
                rgba[i * 4 + 3] = pixels[i].a;
            }
            ZXing.Result result = m_Reader.Decode(new RGBLuminanceSource(rgba, Camera.Width, Camera.Height, RGBLuminanceSource.BitmapFormat.RGBA32));
            if (result != null) m_Callback?.Invoke(result.BarcodeFormat.ToString(), result.Text);
        }
    }
}

namespace Wizcorp.Utils.Logger
{
    public static class Log
    {
        public static void Warning(object message) => UnityEngine.Debug.LogWarning(message);
    }
}
