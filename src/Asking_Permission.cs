/*
 * Asks Android at start for a fixed list of camera, storage, location, Bluetooth and network
 * permissions through AndroidRuntimePermissions.
 */
using UnityEngine;

public class Asking_Permission : MonoBehaviour
{
    void Start()
    {
        // Start runs once per component, so the request repeats each time a scene that holds this
        // object loads.
        AndroidRuntimePermissions.RequestPermissions(new string[]
        {
            "android.permission.CAMERA",
            "android.hardware.camera.autofocus",
            "android.permission.READ_EXTERNAL_STORAGE",
            "android.permission.WRITE_EXTERNAL_STORAGE",
            "android.permission.ACCESS_FINE_LOCATION",
            "android.permission.BLUETOOTH",
            "android.permission.BLUETOOTH_ADMIN",
            "android.permission.ACCESS_COARSE_LOCATION",
            "android.permission.INTERNET",
            "android.permission.ACCESS_NETWORK_STATE"
        });
    }

}
