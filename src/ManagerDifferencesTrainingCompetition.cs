/*
 * Adapts the home screen to the app mode: training shows the race info panel and edit buttons, and
 * competition shows the share and join buttons. The TDC variant also polls the Wi-Fi name into a
 * label and into AppState. UpdateUIDependingOnAppMode runs at Start and on every ModeAppChanged
 * while the object is enabled, starting or stopping the polling coroutine. The flag
 * updateWifiNameCoroutRunning records whether polling should be active. A separate handler shows
 * or hides the carto edit buttons when ModifCartoAllowedChanged fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

public class ManagerDifferencesTrainingCompetition : MonoBehaviour
{
        // Share link button on home screen
    public GameObject ButtonThreeDotsConfigRace;

        // Join a race button
    public Button ButtonJoinRaceHomeScreen;

        // Text beside the last Studio icon
    public Text TextCurrentModeOnHomeScreen;

    public GameObject ButtonEditRace;

    public Text TextWifiName;

    /// <summary>
    /// Set by UpdateUIWifiName on its first step, which runs inside StartCoroutine; cleared only
    /// when a mode change stops the coroutine.
    /// </summary>
    bool updateWifiNameCoroutRunning;
    Coroutine wifiNameCoroutine;


    // Start is called before the first frame update
    void Start()
    {
        UpdateUIDependingOnAppMode();
    }

    public void UpdateUIDependingOnAppMode(){
        
        // Carto editing is re-enabled on every mode update, before the mode-specific branches.
        AppState.Instance.ModifCartoAllowed = true;
        if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT){
            // training specifics
            UIDirectory.Instance.PanelRaceInfoTraining.SetActive(true);

            ButtonThreeDotsConfigRace.SetActive(false);
            ButtonJoinRaceHomeScreen.gameObject.SetActive(false);

            TextCurrentModeOnHomeScreen.text = "ENTRAÎNEMENT";
            ButtonEditRace.SetActive(true);
            UIDirectory.Instance.ButtonLoadDefaultRace.gameObject.SetActive(true);

            TextWifiName.gameObject.SetActive(false);

            // StopCoroutine needs the saved handle; the flag avoids stopping a coroutine that was
            // never started.
            if (updateWifiNameCoroutRunning){
                StopCoroutine(wifiNameCoroutine);
                updateWifiNameCoroutRunning = false;
            }
        }
        else{
            // Competition specifics
            print("[UpdateUIDependingOnAppMode] Compet");
            UIDirectory.Instance.PanelRaceInfoTraining.SetActive(false);

            ButtonThreeDotsConfigRace.SetActive(true);

            ButtonJoinRaceHomeScreen.gameObject.SetActive(true);
            ButtonEditRace.SetActive(false);
            UIDirectory.Instance.ButtonLoadDefaultRace.gameObject.SetActive(false);

            if (AppState.Instance.CurrentMode == AppState.ModeApp.COMPETITION_CLOUD){
                TextCurrentModeOnHomeScreen.text = "COMPETITION CLOUD";
                TextWifiName.gameObject.SetActive(false);

                // Stop wifiName coroutine if running
                if (updateWifiNameCoroutRunning){
                    StopCoroutine(wifiNameCoroutine);
                    updateWifiNameCoroutRunning = false;
                }

            }
            else{
                // Any mode other than training and cloud is shown as TDC.
                TextCurrentModeOnHomeScreen.text = "COMPETITION TDC";
                TextWifiName.gameObject.SetActive(true);

                // Start wifiName coroutine if not running
                if (!updateWifiNameCoroutRunning){
                    wifiNameCoroutine = StartCoroutine(UpdateUIWifiName());
                }
            }
        }
        
    }

    public void UpdateUICompetitionRaceJoined(bool joined){
        // if race has been joined: hide the join button and display the corresponding panel info
        if (joined){
            ButtonJoinRaceHomeScreen.gameObject.SetActive(false);
            UIDirectory.Instance.PanelRaceInfoTraining.SetActive(true);
        }
        else{
            // A leave event in training changes nothing, so the training panel stays visible.
            if (AppState.Instance.CurrentMode != AppState.ModeApp.ENTRAINEMENT){
                ButtonJoinRaceHomeScreen.gameObject.SetActive(true);
                UIDirectory.Instance.PanelRaceInfoTraining.SetActive(false);
            }


        }

    }

    private void OnModifCartoAllowedChanged(bool allowed){
        // show/hide carto modif buttons accordingly

        Debug.Log("TESTFROM MDTC : modCAllowed : " + allowed);
        
        // Both carto buttons always share one visibility.
        if (allowed){
            UIDirectory.Instance.ButtonOpenAddCartoButtons.gameObject.SetActive(true);
            UIDirectory.Instance.ButtonEditCartoFromHomeScreen.gameObject.SetActive(true);

            Debug.Log("TESTFROM MDTC : endif allowed");
        }
        else{
            UIDirectory.Instance.ButtonOpenAddCartoButtons.gameObject.SetActive(false);
            UIDirectory.Instance.ButtonEditCartoFromHomeScreen.gameObject.SetActive(false);
            Debug.Log("TESTFROM MDTC : endif not allowed");

        }
        
    }

    void OnEnable(){
        AppState.Instance.ModeAppChanged += UpdateUIDependingOnAppMode;
        AppState.Instance.ModifCartoAllowedChanged += OnModifCartoAllowedChanged;
        // Deactivation stopped the Wi-Fi polling but left its flag set: it resumes here.
        if (updateWifiNameCoroutRunning){
            wifiNameCoroutine = StartCoroutine(UpdateUIWifiName());
        }
    }
    void OnDisable(){
        AppState.Instance.ModeAppChanged -= UpdateUIDependingOnAppMode;
        AppState.Instance.ModifCartoAllowedChanged -= OnModifCartoAllowedChanged;
    }

    // Gets SSID through Native Code

    void GetSSIDForTDCMode(){        
        // Default label, also written when the native call throws, for example outside Android.
        string ssidLabel = "Non connecté";
        try 
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject unityObject = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject wifiManager = unityObject.Call<AndroidJavaObject>("getSystemService", "wifi"))
                {

                    // 3 is WifiManager.WIFI_STATE_ENABLED; any other state shows the inactive
                    // label.
                    if (wifiManager.Call<int>("getWifiState") == 3){
                        using (AndroidJavaObject info = wifiManager.Call<AndroidJavaObject>("getConnectionInfo"))
                        ssidLabel =  info.Call<string>("getSSID");
                    }
                    else{
                        ssidLabel =  "Wi-fi inactif";
                    }

                }
            }
        } 
        catch (Exception ex) 
        {
            Debug.Log("Error GetSSIDForTDCMode : " + ex);
        }

        // The label and AppState receive the same text on every poll.
        TextWifiName.text = ssidLabel;
        AppState.Instance.ConnectedWifiName = ssidLabel;   
    }

    /// <summary>
    /// Polls every 1.5 s; the loop never ends by itself and only StopCoroutine or deactivation
    /// halts it.
    /// </summary>
    IEnumerator UpdateUIWifiName(){
        updateWifiNameCoroutRunning = true;

        while(true){
            GetSSIDForTDCMode();
            yield return new WaitForSeconds(1.5f);
        }
    }


}
