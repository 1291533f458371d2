/*
 * Switches the home-screen race buttons by Bluetooth and race-joined state. Without a connection,
 * the blue button becomes an engine-connection button and the launch and join buttons are
 * disabled; once connected, it opens the race-join QR flow. Both reactions come from AppState
 * events subscribed while enabled, and Start applies the current Bluetooth state once. Joining a
 * competition race hides the blue button and fills the info panel from AppState.CurrentRaceInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagerUIDifferencesConnectionState : MonoBehaviour
{
    public QRCodeManager_V2 QrManager;
    public Bluetooth_Manager_V2 BTManager;

    public GameObject PanelScanQRBluetooth;
    public GameObject PanelScanQRTDC;
    public GameObject PanelScanQRCloud;
    

    // Buttons that require or not bluetooth
    public Button ButtonJoinRaceBlueButton;
    public Button ButtonConnectEngineHomeScreen;
    public Button ButtonJoinRaceThreeDotsButton;
    public Button ButtonLaunchRaceFromHomeScreen;
    
    [Header("TRAINING INFO UI")]
    public Text textRaceName;
    public Text textRaceMode;
    public Text textRaceLength;
    public Text textRaceStartMode;
    public Text textRaceDuration;
    
    
    // Start is called before the first frame update
    void Start()
    {
                
        // Applies the state already known at startup.
        ManageUIBTConnection(AppState.Instance.BluetoothConnected);
    }

    void OnEnable(){
        AppState.Instance.BluetoothStateChanged += ManageUIBTConnection;
        AppState.Instance.CompetitionRaceJoinedChanged += OnAppStateCompetitionRaceJoined;
    }

    void OnDisable(){
        AppState.Instance.BluetoothStateChanged -= ManageUIBTConnection;
        AppState.Instance.CompetitionRaceJoinedChanged -= OnAppStateCompetitionRaceJoined;

    }

    //  2 UI cases : BT is connected/disconnected
    public void ManageUIBTConnection(bool BTConnected){

        // if connected, 
        if (BTConnected){
            ButtonLaunchRaceFromHomeScreen.interactable = true;
            ButtonJoinRaceThreeDotsButton.interactable = true;

            ButtonJoinRaceBlueButton.GetComponentInChildren<Text>().text = "Rejoindre une course";
            
            // Clears the listener added at the previous state change so a click runs only one
            // handler; listeners set in the Inspector are not removed by this call.
            ButtonJoinRaceBlueButton.onClick.RemoveAllListeners();
            ButtonJoinRaceBlueButton.onClick.AddListener(LaunchJoinRace);
            
            
        }else{ // bluetooth disconnected

            ButtonLaunchRaceFromHomeScreen.interactable = false;
            ButtonJoinRaceThreeDotsButton.interactable = false;
            
            
           ButtonJoinRaceBlueButton.GetComponentInChildren<Text>().text = "Connexion moteur";
            ButtonJoinRaceBlueButton.onClick.RemoveAllListeners();
            ButtonJoinRaceBlueButton.onClick.AddListener(LaunchEngineConnection);

        }


    }


    public void OnAppStateCompetitionRaceJoined(bool joined){
        
        if (joined){
            ButtonJoinRaceBlueButton.gameObject.SetActive(false);
            UIDirectory.Instance.PanelRaceInfoTraining.SetActive(true);
            SetRaceInfoDisplayFromAppState();
        }
        else{
            // In training the panel shows the local race, so a leave event leaves it as it is.
            if (AppState.Instance.CurrentMode != AppState.ModeApp.ENTRAINEMENT){
                ButtonJoinRaceBlueButton.gameObject.SetActive(true);
                UIDirectory.Instance.PanelRaceInfoTraining.SetActive(false);
            }
        }
    }

    public void SetRaceInfoDisplayFromAppState(){
        textRaceName.text = AppState.Instance.CurrentRaceInfo.raceName;
        textRaceMode.text = AppState.Instance.CurrentRaceInfo.raceMode;
        // Builds the texts with the same " m" and " s" suffixes ManagerCourse_V2 writes into its
        // own info texts.
        textRaceLength.text = AppState.Instance.CurrentRaceInfo.raceLength + " m";
        textRaceStartMode.text = AppState.Instance.CurrentRaceInfo.startMode;
        textRaceDuration.text = AppState.Instance.CurrentRaceInfo.maxTime + " s";    
    }

    // BUTTON FUNCTIONS

    public void LaunchEngineConnection(){
        // Shows only the Bluetooth scan sub-panel, then starts the connection attempt.
        QrManager.StartCam(0);
        UIDirectory.Instance.PanelScanQR.SetActive(true);
        PanelScanQRBluetooth.SetActive(true);
        PanelScanQRCloud.SetActive(false);
        PanelScanQRTDC.SetActive(false);

        BTManager.tryConnect();
    }

    /// <summary>
    /// Cloud and tour modes scan the race code in the cloud scan panel; tour mode also shows the TDC
    /// scan panel, its server's check.
    /// </summary>
    public void LaunchJoinRace(){
        // bluetooth should already be connected

        if (AppState.Instance.CurrentMode == AppState.ModeApp.COMPETITION_CLOUD){
            QrManager.StartCam(1);
            PanelScanQRCloud.SetActive(true);
            PanelScanQRTDC.SetActive(false);
        }
        else if (AppState.Instance.CurrentMode == AppState.ModeApp.COMPETITION_TOUR){
            QrManager.StartCam(1);
            PanelScanQRCloud.SetActive(true);
            PanelScanQRTDC.SetActive(true);
        }
        else{
            // Training only logs here; the common steps below still open the scan panel.
            Debug.LogError("[ManagerUIDifferencesConnectionState(LaunchJoinRace)] This button should be disabled in training.");
        }
        
        UIDirectory.Instance.PanelScanQR.SetActive(true);
        PanelScanQRBluetooth.SetActive(false);
        UIDirectory.Instance.PanelAddRaceButtons.SetActive(false);
        UIDirectory.Instance.PanelHomeScreen.SetActive(false);
    }
}
