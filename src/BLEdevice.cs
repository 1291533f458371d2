using System.Collections.Concurrent;
using Color = UnityEngine.Color;
using Rect = UnityEngine.Rect;


#if UNITY_ANDROID
using UnityEngine.Android;
#endif
public class BLEdevice
{

    public string name;
    public string macAdress;
    public int rssi;

}
