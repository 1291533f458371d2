/*
 * Keeps a list of objects active only while Bluetooth is connected, applying AppState's state at
 * Start and on every BluetoothStateChanged until destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagerUiConnected : MonoBehaviour
{
    public List<GameObject> objectsOnlyEnabledWhenConnected = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        AppState.Instance.BluetoothStateChanged += EnableUIDependingOnBTState;
        EnableUIDependingOnBTState(AppState.Instance.BluetoothConnected);
    }

    void EnableUIDependingOnBTState(bool BTstate){
        foreach (GameObject gameObj in objectsOnlyEnabledWhenConnected){
            gameObj.SetActive(BTstate);
        }
    }

    /// <summary>
    /// The subscription lasts from Start to OnDestroy, not only while enabled; if AppState can't be
    /// reached here, a descriptive exception is thrown instead.
    /// </summary>
    private void OnDestroy() {
        try{
            AppState.Instance.BluetoothStateChanged -= EnableUIDependingOnBTState;
        }
        catch{throw new System.Exception("Appstate destroyed before unsubscribing to BTStateChanged");}
    }
}
