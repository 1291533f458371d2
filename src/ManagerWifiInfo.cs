/*
 * Reads the Android API level once at Start and offers a polling coroutine that copies the
 * connected Wi-Fi SSID into AppState every half second. The SSID query runs only when the level is
 * below 31. APILevel is -1 if the native lookup fails and 0 before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManagerWifiInfo : MonoBehaviour
{
    public int APILevel { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        try 
        {
            using (AndroidJavaClass buildVersion = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                APILevel = buildVersion.GetStatic<int>("SDK_INT");
                Debug.Log("[LANMEREX] UnityMWI1 : API Level " + APILevel);
            }


        } 
        catch 
        {
            APILevel = -1;
        }
    }

    /// <summary>
    /// Loops forever; a caller must start it with StartCoroutine and stop it.
    /// </summary>
    public IEnumerator CheckWifiName(){
        while(true){
            UpdateWifiSSID();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void UpdateWifiSSID(){
        // -1 and 0 also pass this test, so the native query is still attempted; any failure is
        // logged and leaves AppState unchanged.
        if (APILevel < 31) {
        try 
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject unityObject = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject wifiManager = unityObject.Call<AndroidJavaObject>("getSystemService", "wifi"))
                {
                            using (AndroidJavaObject info = wifiManager.Call<AndroidJavaObject>("getConnectionInfo"))
                            AppState.Instance.ConnectedWifiName =  info.Call<string>("getSSID");
                }
            }
        }
        catch 
        {
            Debug.Log("[LANMEREX] UnityMWI2: Could not get SSID");
        }
        }
    }
}
