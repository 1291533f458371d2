/*
 * Shows the Android API level and the current Wi-Fi state and SSID in three Text fields. Start
 * reads Build.VERSION.SDK_INT through the Java bridge into APILevel. RetrieveInfos repeats that
 * read only while APILevel is still -1, then queries the WifiManager obtained from Unity's current
 * activity. Every Java call needs an Android device; failures to read the level are logged and
 * rethrown, while Wi-Fi failures are only logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestWifi : MonoBehaviour
{
    /// <summary>
    /// -1 marks "not read yet". RetrieveInfos uses it to decide whether to read the level again.
    /// </summary>
    public int APILevel = -1;
    public Text textSSID;
    public Text textWifiState;
    public Text textAPI;


    // Start is called before the first frame update
    void Start()
    {
        try
        {
            Debug.Log("CEC unityTW: WHY");
            // The using block disposes the Java class wrapper once the static field has been read.
            using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                APILevel = version.GetStatic<int>("SDK_INT");
                Debug.Log("[CEC] unityTW : API Level " + APILevel.ToString());
                this.textAPI.text = "API Level " + APILevel.ToString();
            }
        }
        catch
        {
            Debug.Log("[CEC] unityTW : Could not get API level");
            throw new System.Exception("[CEC] unityTW : Could not get API level");
        }

    }

    //Time to retrieve ssid and api level
    public void RetrieveInfos()
    {
        if (APILevel == -1)
        {
            try
            {
                using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
                {
                    APILevel = version.GetStatic<int>("SDK_INT");
                    Debug.Log("[CEC] unityTW : API Level " + APILevel.ToString());
                    this.textAPI.text = "API Level " + APILevel.ToString();
                }
            }
            catch
            {
                Debug.Log("[CEC] unityTW : Could not get API level");
                throw new System.Exception("[CEC] unityTW : Could not get API level");
            }

            // Both branches end in the same Wi-Fi query; this one only refreshes the API level
            // first.
            GetSSIDDepOnAPILevel();
        }
        else
        {
            GetSSIDDepOnAPILevel();
        }
    }

    





    // Retrieve SSID dep on API level
    private void GetSSIDDepOnAPILevel()
    {
        // These defaults reach the labels whenever a Java call throws, because the catch below
        // only logs.
        string lastSSID = "Non connecté";
        string lastWifiState = "Wifi désactivé";

        try
        {
            Debug.Log("[CEC] unityTW : Try Entrance");

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                Debug.Log("[CEC] unityTW : First using");

                // "wifi" is the Android service name that returns the WifiManager.
                using (AndroidJavaObject wifiManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "wifi"))
                {

                    int wifiState = wifiManager.Call<int>("getWifiState");

                    lastWifiState = WifiStateToText(wifiState);

                    // 3 is WifiManager.WIFI_STATE_ENABLED; only in that state is the connection
                    // info asked for an SSID.
                    if (wifiState == 3)
                    {
                        Debug.Log("[CEC] unityTW : second using");
                        AndroidJavaObject connectionInfo = wifiManager.Call<AndroidJavaObject>("getConnectionInfo");
                        lastSSID = connectionInfo.Call<string>("getSSID");
                        Debug.Log("[CEC] unityTW : post bozo");
                        
                    }
                    else
                    {
                        lastSSID = "Wifi not connected";
                    }

                    

                }
            }

        }
        catch (System.Exception e) {

            Debug.Log("Error unityTW : " + e);
            Debug.Log("[CEC] unityTW : Could not get SSID");
        }

        // Placed after the try/catch so that the labels are updated on success and failure alike.
        this.textSSID.text = lastSSID;
        this.textWifiState.text = lastWifiState;

    }

    // Convert Wifi State to text
    private string WifiStateToText(int ws)
    {
        // Cases 0 to 4 match WifiManager's DISABLING, DISABLED, ENABLING, ENABLED and UNKNOWN
        // states; any other value falls to default.
        switch (ws)
        {
            case 0: return "Wifi disabling...";

            case 1: return "Wifi disabled...";

            case 2: return "Wifi enabling...";

            case 3: return "Wifi enabled...";

            case 4: return "Wifi state unknown...";

            default: return "Wifi info unavailable";

        }
    }
}
