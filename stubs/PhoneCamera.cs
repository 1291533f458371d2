// Stand-in for the phone's camera (a device): it sees what the user holds in front of it. The start's
// `scan TEXT` holds the QR code of TEXT there, drawn with ZXing.Net's writer, until the app stops
// scanning; otherwise the camera sees a blank grey frame.
using UnityEngine;
using ZXing;
using ZXing.QrCode;

public static class PhoneCamera
{
    public const int Size = 300;
    static Color32[] s_Frame;

    /// <summary>Holds the QR code of text in front of the camera.</summary>
    public static void Show(string text)
    {
        var writer = new BarcodeWriterPixelData
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions { Width = Size, Height = Size, Margin = 2 }
        };
        ZXing.Rendering.PixelData data = writer.Write(text);
        var frame = new Color32[Size * Size];
        for (int i = 0; i < frame.Length && i * 4 + 3 < data.Pixels.Length; i++)
            frame[i] = new Color32(data.Pixels[i * 4 + 2], data.Pixels[i * 4 + 1], data.Pixels[i * 4], 255);
        s_Frame = frame;
    }

    public static void Clear() => s_Frame = null;

    public static Color32[] Frame()
    {
        if (s_Frame != null) return s_Frame;
        var grey = new Color32[Size * Size];
        for (int i = 0; i < grey.Length; i++) grey[i] = new Color32(128, 128, 128, 255);
        return grey;
    }
}
