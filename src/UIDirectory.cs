/*
 * Holds scene references to panels, buttons, text fields, dropdowns and images that other scripts
 * reach through the static Instance, and sets the starting screen. Awake registers the first
 * instance and destroys the GameObject of any later copy. Start hides the listed panels and
 * alerts, then turns on the home screen group. The buttons, texts, inputs, dropdowns and image are
 * only stored here; nothing in this class reads or changes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDirectory : MonoBehaviour
{

    /// <summary>
    /// Set only in Awake, so readers should reach it from Start or later, once Awake has run.
    /// </summary>
    public static UIDirectory Instance { get; private set; }

    private void Awake()
    {
        // Unity's == treats a destroyed object as null, so after the registered instance is
        // destroyed the next one to wake takes over.
        if (Instance != null)
        {
            // Destroys the whole GameObject along with its other components, not just this script;
            // the return keeps Instance on the first copy.
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Header, Space and Tooltip only shape the Inspector layout and have no effect at run time.
    /// </summary>
    [Header ("PANELS")]
    [Space(10)]

    [Header ("General")]
    //General
    public GameObject PanelHomeScreen;
    /// <summary>
    /// Every panel Start touches must be assigned in the Inspector, because SetActive is called
    /// with no null check and a missing reference throws and stops the rest of Start.
    /// </summary>
    public GameObject PanelTuto;
    public GameObject PanelScrollView;
    public GameObject PanelScrollViewContent;
    public GameObject PanelAddRaceButtons;
    public GameObject PanelAddCartoButtons;
    public GameObject PanelRename;
    public GameObject PanelFailureNoEngine;
    public GameObject PanelSaveCartoYesNo;
    public GameObject PanelSaveCartoName;
    public GameObject PanelScanQR;
    public GameObject PanelConfigRace;
    public GameObject PanelResults;
    public GameObject PanelTestSensor;
    public GameObject PanelCartoDisplay;
    public GameObject PanelRaceInfoTraining;
    public GameObject PanelRaceInfoCompetition;
    public GameObject PanelCartoEdit;
    public GameObject PanelLaunchRace;
    public GameObject PanelLaunchRaceStartingLights;
    public GameObject PanelLoadingResults;
    public GameObject PanelLoadCartoList;

    [Space(10)]
    [Header("Alerts & Popups")]
    //Alerts & Popups
    public GameObject PanelAlertNoTransmission;
    public GameObject PanelSuccessTransmission;
    public GameObject PanelAlertRaceConfigNotConfigured;
    public GameObject PanelAlertRaceConfigWrongTime;
    public GameObject PanelAlertRaceConfigWrongLength;
    public GameObject PanelAlertNoRace;
    public GameObject PanelAlertFalseStartSelf;
    public GameObject PanelAlertFalseStartOpponent;
    public GameObject PanelAlertNoPoint;
    public GameObject PanelEditCartoSaveDiscard;
    /// <summary>
    /// Not hidden by Start's first pass; it is only switched on at the end.
    /// </summary>
    public GameObject PanelPermissionsChecks;

    [Space(20)]
    [Header("BUTTONS & TOGGLES")]
    [Space(10)]

    [Header("Home screen three dots buttons")]
    //Home screen three dots buttons
    public Button ButtonOpenMenu;
    public Button ButtonCreateNewCarto;
    public Button ButtonLoadCarto;
    public Button ButtonCloseAddCartoButtons;
    public Button ButtonOpenAddCartoButtons;
    public Button ButtonCreateNewRace;
    public Button ButtonLoadDefaultRace;
    public Button ButtonJoinRace;
    public Button ButtonCloseAddRaceButtons;
    public Button ButtonOpenAddRaceButtons;

    [Space(10)]
    //Edit Carto
    public Button ButtonEditCartoFromHomeScreen;

    [Space(10)]
    [Header("Launch of race")]
    //Launch of race
    public Button ButtonLaunchRaceQuitRace;
    public Button ButtonLaunchRaceReady;
    public Button ButtonLaunchRaceStart;
    public Button ButtonLaunchRaceStartAuto;
    public Button ButtonLaunchRaceStop;
    [Tooltip("Big round red button")]
    public Button ButtonLaunchRaceEndRaceCircle;
    public Button ButtonLaunchRacePositionAuto;
    [Tooltip("Toast Terminer la course")]
    public Button ButtonLaunchRaceEndRaceText; 


    [Space(20)]
    [Header("TEXT FIELDS & IMAGES & DROPDOWNS")]
    [Header("Blue hints on home screen")]
    //Blue hints
    public Text TextHintRace;
    public Text TextHintCarto;
    public GameObject ArrowHintRace;
    public GameObject ArrowHintCarto;

    [Space(10)]
    [Header("Race config")]
    //Race config
    public Text TextRaceConfigName;
    public InputField InputRaceConfigName;
    public Text TextRaceConfigStartMode;
    public Dropdown DropdownRaceConfigStartMode;
    public Dropdown DropdownRaceConfigStopMode;
    public Dropdown DropdownRaceConfigRaceMode;
    public Text TextRaceConfigRaceLength;
    public InputField InputRaceConfigRaceLength;
    public Text TextRaceConfigRaceMaxTime;
    public InputField InputRaceConfigRaceMaxTime;

    [Space(10)]
    [Header("Race Info")]
    //RaceInfo
    public Text TextRaceInfoTrainingName;
    public Text TextRaceInfoTrainingStartMode;
    public Text TextRaceInfoTrainingRaceMode;
    public Text TextRaceInfoTrainingRaceLength;
    public Text TextRaceInfoTrainingRaceMaxTime;

    [Space(10)]
    [Header("Race launch")]
    public Text TextLaunchRaceGO;
    public Text TextLaunchRaceWAIT;
    public Text TextLaunchRaceNameRace;


    [Space(10)]
    [Header("Race results")]
    //Results
    public Text TextResultsRaceName;
    public Text TextResultsRank;
    public Text TextResultsStopType;
    public Text TextResultsRaceLength;
    public Text TextResultsStartMode;
    public Text TextResultsMeasuredTime;
    public Text TextResultsMeasuredDistance;
    public Text TextResultsAccelerationX;
    public Text TextResultsAccelerationY;
    public Text TextResultsSpeed;
    public Text TextResultsEnergy;
    public Text TextResultsReactionTime;
    public Image ImageResultsMedalRank;

    [Space(10)]
    [Header("Misc")]
    //Misc
    public InputField InputEditCartoSaveDiscardName;
    public Text TextScrollViewActiveRace;
    public Text TextScrollViewActiveCarto;

    [Space(10)]
    [Header("Restart Race")]
    public Text MessageAttente;
    public Text IndicationText;
    public GameObject IndicationLoadingWaitingResp;
    public GameObject ButtonReturn;
    public GameObject PanelWaitingResp;

    [Space(10)]
    [Header("button retry result sending")]
    //button retry result sending
    public GameObject ButtonResultSenderOnLoadingPanel;
    public GameObject ButtonResultSenderOnResultPanel;
    public GameObject ImageResultsLoadingWaitingMesure;
    public Text TextAskingResult;
    public Text TextWaitingAnswer;
    public Text TextDescriptionAskingResult;
    public Text TextDescriptionWaitingAnswer;

    [Space(10)]
    [Header("Send carto to engine")]
    //bouton to send carto to engine
    public GameObject PanelAlertCartoNotReceivedByEngine;
    public GameObject PanelAlertSendingCartoToEngine;




    void Start()
    {
        // The hide pass puts the scene into a known state, whatever panels were left active in the
        // editor.
        PanelHomeScreen.SetActive(false);
        PanelTuto.SetActive(false);
        PanelScrollView.SetActive(false);
        PanelAddRaceButtons.SetActive(false);
        PanelAddCartoButtons.SetActive(false);
        PanelRename.SetActive(false);
        PanelFailureNoEngine.SetActive(false);
        PanelSaveCartoYesNo.SetActive(false);
        PanelSaveCartoName.SetActive(false);
        PanelScanQR.SetActive(false);
        PanelConfigRace.SetActive(false);
        PanelResults.SetActive(false);
        PanelTestSensor.SetActive(false);
        PanelCartoDisplay.SetActive(false);
        PanelRaceInfoTraining.SetActive(false);
        PanelRaceInfoCompetition.SetActive(false);
        PanelCartoEdit.SetActive(false);
        PanelLaunchRace.SetActive(false);
        // Set to true, not false, so the starting lights panel stays active; whether it shows
        // still depends on its parents being active.
        PanelLaunchRaceStartingLights.SetActive(true);
        PanelLoadingResults.SetActive(false);
        PanelLoadCartoList.SetActive(false);

        //Alerts & Popups
        PanelAlertNoTransmission.SetActive(false);
        PanelSuccessTransmission.SetActive(false);
        PanelAlertRaceConfigNotConfigured.SetActive(false);
        PanelAlertRaceConfigWrongTime.SetActive(false);
        PanelAlertRaceConfigWrongLength.SetActive(false);
        PanelAlertNoRace.SetActive(false);
        PanelAlertFalseStartSelf.SetActive(false);
        PanelAlertFalseStartOpponent.SetActive(false);
        PanelAlertNoPoint.SetActive(false);
        PanelEditCartoSaveDiscard.SetActive(false);

        //Waiting
        PanelWaitingResp.SetActive(false);

        //Send carto to engine
        PanelAlertCartoNotReceivedByEngine.SetActive(false);
        PanelAlertSendingCartoToEngine.SetActive(false);


        // Turned on after the hide pass; a panel switched off and then on again in this Start ends
        // active, and its active components get OnDisable and then OnEnable along the way.
        PanelHomeScreen.SetActive(true);
        PanelTuto.SetActive(true);
        PanelScrollView.SetActive(true);
        PanelRaceInfoTraining.SetActive(true);
        PanelCartoDisplay.SetActive(true);
        PanelPermissionsChecks.SetActive(true);
    }
}
