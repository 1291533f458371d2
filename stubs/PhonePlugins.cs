// Stand-ins for the phone plugins the scripts call: NativeShare (the phone's share sheet),
// AndroidRuntimePermissions (the permission dialogs) and BluetoothLEHardwareInterface (the other
// BLE plugin, which the app only names). Plain stand-ins: they report what they are asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>The share sheet: reports the files shared; a file that does not exist fails visibly.</summary>
public class NativeShare
{
    readonly List<string> m_Files = new List<string>();

    public NativeShare AddFile(string filePath, string mime = null)
    {
        m_Files.Add(filePath);
        return this;
    }

    public void Share()
    {
        foreach (string f in m_Files)
            if (!File.Exists(f))
            {
                Debug.LogError("NativeShare: file does not exist: " + f);
                return;
            }
        Debug.Log("NativeShare: sharing " + string.Join(", ", m_Files));
    }
}

public static class AndroidRuntimePermissions
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    /// <summary>Asks the phone for each permission, as its dialogs would.</summary>
    public static Permission[] RequestPermissions(params string[] permissions)
    {
        UnityEngine.Android.Permission.RequestUserPermissions(permissions);
        return Array.ConvertAll(permissions, p => Phone.Refused.Contains(p) ? Permission.Denied : Permission.Granted);
    }
}

public static class BluetoothLEHardwareInterface
{
    public static void Log(string message) => Debug.Log("BluetoothLEHardwareInterface: " + message);

    public static void Initialize(bool asCentral, bool asPeripheral, Action action, Action<string> errorAction) => action?.Invoke();

    public static void WriteCharacteristic(string name, string service, string characteristic, byte[] data, int length, bool withResponse, Action<string> action)
    {
        Log("write " + BitConverter.ToString(data, 0, length) + " to " + name);
        action?.Invoke(characteristic);
    }
}
