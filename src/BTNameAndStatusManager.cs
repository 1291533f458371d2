/*
 * Keeps the engine name labels and the connection indicator in step with AppState. While enabled
 * it listens for Bluetooth state changes and engine name changes. It also refreshes both on
 * enable, so the display is correct before any event arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BTNameAndStatusManager : MonoBehaviour
{
    public UnityEngine.UI.Image ImgEngineCoIndicator;
    public UnityEngine.UI.Text TxtEngineName;
    public UnityEngine.UI.Text TxtEngineNameScrollview;
    
    public UnityEngine.Color colorConnected = UnityEngine.Color.green;
    public UnityEngine.Color colorNotConnected = UnityEngine.Color.grey;
    
    void OnEnable()
    {
        AppState.Instance.BluetoothStateChanged += UpdateColor;
        AppState.Instance.NameEngineChanged += UpdateName;
        UpdateColor(AppState.Instance.BluetoothConnected);
        UpdateName(AppState.Instance.ConnectedEngineName);
    }

    void OnDisable()
    {
        // Unsubscribing on disable stops the singleton's events from calling into this component
        // while it is inactive or being destroyed.
        AppState.Instance.NameEngineChanged -= UpdateName;
        AppState.Instance.BluetoothStateChanged -= UpdateColor;
    }

    public void UpdateName(String newName)
    {
        // The argument is not read; both labels take the current name directly from AppState.
        TxtEngineName.text = AppState.Instance.ConnectedEngineName;
        TxtEngineNameScrollview.text = AppState.Instance.ConnectedEngineName;
    }

    public void UpdateColor(bool btConnected)
    {
        UnityEngine.Debug.Log("BM BTNameAndStatusManager : UpdateColor started... (btconnected : " + btConnected + " )");
        if(btConnected)
        {
            ImgEngineCoIndicator.color = colorConnected;
            TxtEngineName.color = colorConnected;
        }
        else
        {
            ImgEngineCoIndicator.color = colorNotConnected;
            TxtEngineName.color = colorNotConnected;
            // On disconnect the stored name is replaced with the not-connected label. Only the
            // main name text is recoloured; the scroll view label keeps its colour.
            AppState.Instance.ConnectedEngineName = "Non connecté";
        }

        UnityEngine.Debug.Log("BM BTNameAndStatusManager : UpdateColor ended...");
    }
}
