/*
 * Runs a device-camera barcode scanner in one of three modes picked by StartCam. Mode 0 reads a
 * vehicle code of whitespace-separated fields and asks the Bluetooth manager to connect to the
 * address it holds. Mode 1 reads a race code of "Name:value" pieces into MyCourse and MyId, pings
 * the web exchange, and once ResponseGetOk turns true unlocks validation and posts the
 * identification. Mode 2 turns a scanned host into the exchange's API URL and pings it. All modes
 * share the BarcodeScanner field, which Update pumps each frame; StopScan halts it, and StopCamera
 * destroys it so that StartCam must run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Wizcorp.Utils.Logger;
using BarcodeScanner;
using BarcodeScanner.Scanner;
using UnityEngine.SceneManagement;

/// <summary>
/// [Serializable] lets Unity's serializer and JsonUtility handle the public fields; a ResultList
/// holds a ResultClassement, which holds a Result.
/// </summary>
[Serializable]
public class ResultList
{
    public bool finished;
    public bool isFalseStart;
    public ResultClassement result;
}

[Serializable]
public class ResultClassement
{
    public int position;
    public int idTeam;
    public Result result;
}

[Serializable]
public class Result
{
    public double distance;
    public double chrono;
    public double timeReact;
    public double energyConso;
    public double typeFin;
}

[Serializable]
public class Ident
{
    public int idRace;
    public int idTeam;
}

/// <summary>
/// results is created with the object, so a new ResultatId never has a null results field.
/// </summary>
[Serializable]
public class ResultatId
{
    public int idRace;
    public int idTeam;
    public Result results = new Result();
}

[Serializable]
public class replayRun
{
    public int IdTeam;
    public int IdRace;
    public string LibRace;
    public bool flagModifCarto;
}

/// <summary>
/// Manager du QR CODE
/// </summary>
public class QRCodeManager_V2 : MonoBehaviour
{
    public string SystecCote = "None"; //Systec : cote de lalimentation du Systec connectée (valeur encodée dnas la base)

    /// <summary>
    /// Holds the last value read in mode 0: the raw scan first, then the BLE address when the scan
    /// carried two to four fields.
    /// </summary>
    private string Memory = "";

    public CourseCompetition MyCourse = new CourseCompetition();

    public WebExchangeManager MyExchangeMan = new WebExchangeManager();

    [HideInInspector] public List<ReceivedMessage> MyMessage = new List<ReceivedMessage>();

    private IScanner BarcodeScanner;

    /// <summary>
    /// Set by StartCam: 0 is vehicle pairing, 1 the race scan, 2 the server-address scan. Update,
    /// StopScan and ActivateValidationButton branch on it.
    /// </summary>
    int ModeQrcode;

    [Header("Sprite d'état")]
    [Tooltip("the sprite that is apply if the QRcode is detected")]
    public Sprite ChangeQR;

    [Tooltip("initial sprite of the image")]
    public Sprite NotDetected;

    [Tooltip("sprite of the image when the QRcode is detected but no BT")] 
    public Sprite QrDetectedNoConnection;

    [Header("retour Camera")]
    [Tooltip("the interface that return the camera view")]
    public RawImage back;

    [Tooltip("the Aspect ratio of the image to fit the screen size")]
    public AspectRatioFitter fit;

    [Header("QRcode Bluetooth")]
    [Tooltip("A boolean variable that permit to launch the process of scaning")]
    public bool GetQR;

    [Tooltip("the string that return the value of the QRcode")]
    public string ReturnText;

    [Tooltip("The image to know if a QR code has been scanned")]
    public Image DetectQR;

    [Tooltip("The text where the name of the paired vehicule is displayed")]
    public Text ReturnNameInterface;

    [Tooltip("The text where the name of the paired vehicule is displayed")]
    public Text ReturnNameInterfaceConfig;

    [Tooltip("The toggle that indicate if the vehicule is paired")]
    public Toggle ConnectionToggle;
    [Tooltip("The toggle that indicate if the vehicule is paired")]
    public Toggle ConnectionToggle2;

    public Bluetooth_Manager_V2 BLEmanage;
    public Sprite ScanNOK;
    public Toggle StateIndicator;
    public Text stateIndicatorCourse;
    public Text ValidateQrscanText;
    public Button ValidateQrscan;
    public GameObject ExitQRscanButton;
    public GameObject AlertDisconnected;
    public GameObject BatteryMotorConnected;
    public GameObject BatteryMotorNotConnected;

    public string VERSION_QRcode;
    public string MAC_ADRESS_WIFI;
    public string MAC_ADRESS_BLE;

    private IEnumerator coroutbat;
    public bool WasConnected;
    /// <summary>
    /// Works with WasConnected so that the disconnect alert appears once per loss of connection:
    /// ChangeStatesNOK sets it to 1 and ChangeStatesOK resets it to 0.
    /// </summary>
    private int counterDisco;
    public bool loading;

    [Header("QRcode Course")]
    public bool QrCodeCourse;
    public Image DetectQRCodeCourse;
    public bool ModeCompetition;
    public bool LoadingCourse;
    public bool CompetitionMode;
    public Button Validation_Button;
    public ManagerCourse_V2 MyCourseManager;
    /// <summary>
    /// Filled with idTeam and idRace during a mode 1 read, then serialized by SendOKreadMessage as
    /// the posted payload.
    /// </summary>
    [HideInInspector] public IdentificationQR MyId;

    [Header("QRcode RaspBerry")]
    public bool QrCodeRaspberry;
    public Image DetectQRCodeRasp;
    public Button ValidationQRcodeRasp;
    public GameObject TentativeConnexionRasp;
    public GameObject AlertNoWebConnect;
    public Text RetourModeWeb;

    [Header("Affichage Compétition")]
    public Text RetourNomCourse;
    public Text RetourModeCourse;
    public Text RetourLongueurCourse;
    public Text RetourModeDepartCourse;
    public Text RetourTempsMaxCourse;
    public Text RetourHeureDepartCourse;

    [Header("Affichage Tentative de connexion")]
    public GameObject TentativeConnexion;
    public GameObject BleConnexionTentative;

    #region QRCodeScan
    //Commen fonction to scann a QRcode depending on the mode selected (int i)
    public void StartCam(int i)
    {
        // Each call builds a new Scanner and starts its camera before the mode is checked, so a
        // value other than 0, 1 or 2 runs the camera with no scan callback installed.
        AppState.Instance.ModifCartoAllowed = true;
        ModeQrcode = i;
        BarcodeScanner = new Scanner();
        BarcodeScanner.Camera.Play();

        // The handlers attach only to the new instance. For a 1280x720 camera the ratio is
        // 1280/720 ≈ 1.78, which the fitter uses so the preview keeps the camera's proportions.
        BarcodeScanner.OnReady += (sender, arg) =>
        {
            // Set Orientation & Texture
            back.transform.localEulerAngles = BarcodeScanner.Camera.GetEulerAngles();
            back.texture = BarcodeScanner.Camera.Texture;
            // Keep Aspect Ratio
            var ratio = (float)BarcodeScanner.Camera.Width / (float)BarcodeScanner.Camera.Height;
            fit.aspectRatio = ratio;
            //if the text in mirrored, film image and inverse same thing to corect it
            var scaleY = BarcodeScanner.Camera.IsVerticalyMirrored() ? -1f : 1f;
            back.rectTransform.localScale = new Vector3(1f, scaleY, 1f);
        };

        BarcodeScanner.StatusChanged += (sender, arg) =>
        {
            ReturnText = "Status: " + BarcodeScanner.Status;
        };

        //======MODE 0 BLUETOOTH== RESET ALL STATE ======
        if (ModeQrcode == 0)
        {
            GetQR = true;

            StartCoroutine(displayBarcode());
            // Polls the Bluetooth connection state every 0.1 s for as long as this object lives.
            // It is started on each mode-0 StartCam, after stopping the one an earlier scan
            // started, so one poller runs.
            StopCoroutine("Loop");
            StartCoroutine("Loop");

        }
        //======MODE1 COMPETITION==CHOICE DEVICE TYPE
        if (ModeQrcode == 1) //QrCode Course, constantly call the funcion displayBarcodeCourse() when the Mode Course is asked
        {

            Debug.LogWarning("unityQRCM StartCam cec choix 1 course");
            Validation_Button.interactable = false;
            DetectQRCodeCourse.sprite = NotDetected;
            QrCodeCourse = true;
            StartCoroutine(displayBarcodeCourse());
        }

        if (ModeQrcode == 2) //QrCode with @IP to connect to RaspBerry
        {
            Debug.LogWarning("unityQRCM StartCam cec choix 2 rasp");
            Debug.Log("Pass1");
            ValidationQRcodeRasp.interactable = false;
            StartCoroutine(displayBarcodeIPraspberry());
        }
    }

    public void ResetQrCompetition()
    {
        ModeCompetition = false;
    }
    #endregion

    public void Start()
    {
    }

    /// <summary>
    /// Each mode pumps the scanner only while its own condition holds. When the scanner is null,
    /// the early return also skips the Validate/Exit sync at the end of the frame.
    /// </summary>
    public void Update()
    {
        //UPDATE THE SCANNER IF CAMERA IS IN USE
        if (GetQR && ModeQrcode == 0)
        {
            if (BarcodeScanner == null)
            {
                return;
            }
            BarcodeScanner.Update();
        }
        
        if (QrCodeCourse && ModeQrcode == 1)
        {
            if (BarcodeScanner == null)
            {
                return;
            }
            BarcodeScanner.Update();
        }

        if (ModeQrcode == 2)
        {
            if (BarcodeScanner == null)
            {
                return;
            }
            BarcodeScanner.Update();
        }

        // Validate is usable only while DetectQR shows ChangeQR, which ChangeTexture sets. Until
        // then only the exit button is offered.
        if (DetectQR.sprite != ChangeQR)
        {
            ValidateQrscan.interactable = false;
            ExitQRscanButton.SetActive(true);
        }
        else
        {
            ValidateQrscan.interactable = true;
            ExitQRscanButton.SetActive(false);
        }
    }
    public IEnumerator Loop()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            BLEmanage.StateOfconnection();
        }
    }

    /// <summary>
    /// Called every 20 s once recupBat has scheduled it; it asks the Bluetooth manager for an info
    /// reply.
    /// </summary>
    public void BatteryCharge()
    {
        BLEmanage.WriteAskInfo();
    }

    /// <summary>
    /// Comportements positifs de la fonction de scann
    /// </summary>
    public System.Collections.IEnumerator SendOKreadMessage() //cec 1   HTTP POST DE LA READY!!!!
    {
        Debug.LogWarning("[SendOkReadMessage] QRCM SendOKReadMessage starting...");
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true); //Attente de l'URL et du résultat de l'API REST CEC (MonoBehaviour replay run
        ModeCompetition = true;

        DetectQRCodeCourse.sprite = ChangeQR;

        string MyinfoJson = JsonUtility.ToJson(MyId);

        ReceivedMessage Myreceived = new ReceivedMessage();
        Myreceived.err = false;
        Myreceived.data = MyinfoJson;
        Debug.LogWarning("[SendOkReadMessage] QRCM x data : " + MyinfoJson);
        Myreceived.msg = "Identification QR";

        // The list is local and holds the single identification message; the MyMessage field is
        // left unchanged.
        List<ReceivedMessage> MyMessage = new List<ReceivedMessage>();

        MyMessage.Add(Myreceived);
        Debug.Log(JsonUtility.ToJson(MyMessage.ToArray()[0], true));

        SetCourseParameter(MyCourse);

        Debug.Log("QRCM : " + "urlCEC / requete  : " + MyExchangeMan.UrlCeC + " / raceqrcode");
        MyExchangeMan.PostReady(MyExchangeMan.UrlCeC, MyMessage, "raceqrcode");

        Debug.Log("QRCM SendOKreadMessage end");
    }

    /// <summary>
    /// Comportements si tout se passe bien
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator OkConnect()
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
        DetectQRCodeRasp.sprite = ChangeQR;
    }

    /// <summary>
    /// Joins pieces 1 onward with the ':' they were split on; an array of length 1 or less gives
    /// an empty string.
    /// </summary>
    private string MergedArrayOfStringFrom2ndIndex(string[] strArr)
    {
        string usefullInfo = "";
        try
        {
            for (int i = 1; i < strArr.Length; i++)
            {
                // The separator goes only before pieces after the first, so the result never
                // starts with ':'.
                usefullInfo = usefullInfo + (i > 1 ? ":" : "") + strArr[i];
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("MergedArrayOfString" + ex);
        }

        return usefullInfo;
    }
    #region MODE1
    /// <summary>
    /// Fonction utilisée pour scanner le qrcode
    /// </summary>
    /// <returns></returns>
    IEnumerator displayBarcodeCourse()
    {
        Debug.Log("unityQRCM cec displayBarcodeCourse 0");

        yield return new WaitUntil(() => BarcodeScanner.Status != ScannerStatus.Initialize);

        Debug.Log("unityQRCM cec displayBarcodeCourse 1");

        QrCodeCourse = true;

        if (BarcodeScanner == null)
        {
            Log.Warning("No valid camera - Click Start");
        }
        
        BarcodeScanner.Scan((barCodeType, barCodeValue) =>
        {
            Debug.Log("unityQRCM cec displayBarcodeCourse 2");

            //======If QrCode detected, stop the scanner!=====
            if (DetectQRCodeCourse.sprite == ChangeQR)
            {
                Debug.Log("unityQRCM cec displayBarcodeCourse FOUND (stopping)");
                this.BarcodeScanner.Stop();
                return;
            }
            Debug.Log("unityQRCM cec displayBarcodeCourse 3");
            //Start some Feedbacks
            LoadingCourse = true;
            DetectQRCodeCourse.sprite = QrDetectedNoConnection;


            ReturnText = "Found: " + barCodeType + " / " + barCodeValue; //Affichage detecté

            //séparation de l'id encodé dans le QR code en plusieurs parties séparées par des ";" 

            string[] MyInfoSplit = barCodeValue.Split(';');

            if (MyInfoSplit.Length != 0)
            {
                Debug.Log("unityQRCM cec displayBarcodeCourse 4 bcvalue : " + barCodeValue);
                Debug.Log(barCodeValue);

                try
                {
                    foreach (var item in MyInfoSplit)
                    {
                        string[] MyInfoSplit2 = item.Split(':');

                        // Unknown names fall to default and are only logged. A known name without
                        // ':' has no element [1] and throws; the outer catch logs "Can't Read" and
                        // skips the ping, and fields parsed before that piece stay in MyCourse.
                        string MyNodeName = MyInfoSplit2[0];

                        switch (MyNodeName)
                        {
                            case "IdTeam" :
                                MyCourse.IdTeam = int.Parse(MyInfoSplit2[1]);
                                MyId.idTeam = MyCourse.IdTeam;
                                Debug.Log(MyCourse.IdTeam);
                                break;

                            case "IdRace" :
                                MyCourse.IdRace = int.Parse(MyInfoSplit2[1]);
                                MyId.idRace = MyCourse.IdRace;
                                Debug.Log(MyCourse.IdRace);
                                break;

                            case "IdRun" :
                                MyCourse.IdRun = int.Parse(MyInfoSplit2[1]);
                                Debug.Log(MyCourse.IdRun);
                                break;

                            case "LibRace" :
                                Debug.Log("displayBarcodeCourse switch MyInfoSplit[1]  : <" + MyInfoSplit2[1] + ">");
                                // The race label is rebuilt from every piece after the name,
                                // because a label containing ':' is split too, with its colons:
                                // "LibRace:A:B" becomes "A:B".
                                MyCourse.LibRace = MergedArrayOfStringFrom2ndIndex(MyInfoSplit2);
                                Debug.Log("displayBarcodeCourse switch LibRace  : <" + MyCourse.LibRace + ">");
                                break;

                            case "Longueur" :
                                // The invariant culture makes "12.5" parse the same way whatever
                                // the device's number format is.
                                MyCourse.Longueur = float.Parse(MyInfoSplit2[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                Debug.Log(MyCourse.Longueur);
                                break;

                            case "TempsMax" :
                                MyCourse.TempsMax = float.Parse(MyInfoSplit2[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                Debug.Log(MyCourse.TempsMax);
                                break;

                            case "EnergieMax" :
                                MyCourse.EnergieMax = float.Parse(MyInfoSplit2[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                Debug.Log(MyCourse.EnergieMax);
                                break;

                            case "GoMode" :
                                
                                // Only the exact text "AUTO" selects automatic start (1); "auto"
                                // or any other value gives manual (0).
                                if (MyInfoSplit2[1] == "AUTO")
                                {
                                    MyCourse.GoMode = 1;
                                }
                                else
                                {
                                    MyCourse.GoMode = 0;
                                }
                                Debug.Log(MyCourse.GoMode);
                                break;

                            case "RaceCat":

                                // Categories other than DRAG, ECO and KO map to 3, which
                                // SetCourseParameter shows as "standard".
                                switch(MyInfoSplit2[1])
                                {
                                    case "DRAG":
                                        MyCourse.RaceCat = 0;
                                        Debug.Log(MyCourse.RaceCat);
                                        break;
                                       case "ECO":
                                        MyCourse.RaceCat = 1;
                                        Debug.Log(MyCourse.RaceCat);
                                        break;
                                       case "KO":
                                        MyCourse.RaceCat = 2;
                                        Debug.Log(MyCourse.RaceCat);
                                        break;
                                       default:
                                        MyCourse.RaceCat = 3;
                                        Debug.Log(MyCourse.RaceCat);
                                        break;
                                }
                                break;
                              
                            case "Temps_rand":
                                // int.Parse with Float styles accepts "3" or "3.0", but a nonzero
                                // fraction such as "3.5" throws an OverflowException, which ends
                                // the read through the outer catch.
                                MyCourse.temps_rand = int.Parse(MyInfoSplit2[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                Debug.Log(MyCourse.temps_rand);
                                break;

                            case "NbFalseStart" :
                                MyCourse.NbFalseStart = int.Parse(MyInfoSplit2[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                break;

                            default:
                                Debug.Log("node pas reconnue");
                                break;
                        }
                    }


                    try
                    {
                        Debug.Log("unityQRCM cec trying 5");
                        //Config cible selon Post vs Cloud
                        if (AppState.Instance.CurrentMode == AppState.ModeApp.COMPETITION_CLOUD)
                        {
                            MyExchangeMan.ChoiceModeUser(1);
                        }
                        else
                        {
                            MyExchangeMan.ChoiceModeUser(3);
                        }
                        // The ping result is not awaited here. The coroutines started next each
                        // wait on ResponseGetOk, which the ping is expected to set; those an earlier
                        // read of the code left waiting are stopped first, so the report is posted once.
                        MyExchangeMan.GetCalling(MyExchangeMan.UrlCeC, "ping");
                        StopCoroutine("ActivateValidationButton");
                        StopCoroutine("SendOKreadMessage");
                        StartCoroutine("ActivateValidationButton");
                        StartCoroutine("SendOKreadMessage");

                        LoadingCourse = false;

                        Debug.Log("unityQRCM cec tried 6 URL ICI : " + MyExchangeMan.UrlCeC);
                    }
                    catch (InvalidCastException e)
                    {
                        Debug.Log("unityQRCM : Can't connect to the Web Server:" + e);
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                    Debug.Log("unityQRCM Can't Read...");
                }
            }
        });
    }
    #endregion

    #region MODE2

    /// <summary>
    /// Mode 2: waits for the scanner to initialise, then treats each decoded value as a server host
    /// and starts a ping plus the coroutines that wait for its answer.
    /// </summary>
    IEnumerator displayBarcodeIPraspberry()
    {
        Debug.Log("Pass2");
        yield return new WaitUntil(() => BarcodeScanner.Status != ScannerStatus.Initialize);

        Debug.Log("Pass3");
        if (BarcodeScanner == null)
        {
            Log.Warning("No valid camera - Click Start");
        }

        BarcodeScanner.Scan((barCodeType, barCodeValue) => //Quand on a un code-barre qui passe dans la camera
        {
            //======If QrCode detected, stop the scanner!=====
            if (DetectQRCodeRasp.sprite == ChangeQR)
            {
                this.BarcodeScanner.Stop();
                return;
            }
            //Start some Feedbacks
            LoadingCourse = true;
            DetectQRCodeRasp.sprite = QrDetectedNoConnection;

            ReturnText = "Found: " + barCodeType + " / " + barCodeValue; //Affichage detecté

            if (barCodeValue.Contains("http://"))
            {
                MyExchangeMan.UrlCeC = barCodeValue + "/api/";
            }
            else
            {
                MyExchangeMan.UrlCeC = "http://" + barCodeValue + "/api/";
            }

            try
            {
                TentativeConnexionRasp.SetActive(true);
                MyExchangeMan.GetCalling(MyExchangeMan.UrlCeC, "ping");
                // Started by name, as in mode 1, so these coroutines can also be stopped by name
                // with StopCoroutine.
                StartCoroutine("ActivateValidationButton");
                StartCoroutine("OkConnect");
            }
            catch (InvalidCastException e)
            {
                Debug.LogError(e);
                AlertNoWebConnect.SetActive(true);
            }
        });
    }
    #endregion

    /// <summary>
    /// The parameter hides the MyCourse field, and SendOKreadMessage passes that field. The values
    /// go to the course manager, the launch screen, AppState's CurrentRaceInfo (category always
    /// "Standard") and the recap texts. RaceInfo labels GoMode 0 as "Manuel" and anything else as
    /// "Auto", while the recap maps 1 to "Auto" and anything else to "Manuel"; parsing only
    /// produces 0 or 1, so the two agree.
    /// </summary>
    public void SetCourseParameter(CourseCompetition MyCourse)
    {
        Debug.LogWarning("unityDebWeb : [SetCourseParameter] LibRace : " + MyCourse.LibRace);
        MyCourseManager.NameCourse(MyCourse.LibRace);
        MyCourseManager.LongueurDefine(MyCourse.Longueur.ToString());
        MyCourseManager.ModeDeDepartDefine(MyCourse.GoMode);
        MyCourseManager.TempsDefine(MyCourse.TempsMax.ToString());
        UIDirectory.Instance.TextLaunchRaceNameRace.text = MyCourse.LibRace;
        RaceInfo raceInfo = new RaceInfo(MyCourse.LibRace,
            "Standard", MyCourse.GoMode == 0 ? "Manuel" : "Auto", MyCourse.Longueur, MyCourse.TempsMax);
        AppState.Instance.CurrentRaceInfo = raceInfo;
        AppState.Instance.CompetitionRaceJoined = true;

        RetourNomCourse.text = MyCourse.LibRace;

        switch (MyCourse.RaceCat)
        {
            case 0 :
                RetourModeCourse.text = "Dragster";
                break;

            case 1 :
                RetourModeCourse.text = "ECO";
                break;

            case 2 :
                RetourModeCourse.text = "KO";
                break;

            default :
                RetourModeCourse.text = "standard";
                break;
        }
        
        RetourTempsMaxCourse.text = MyCourse.TempsMax.ToString();
        RetourLongueurCourse.text = MyCourse.Longueur.ToString();

        switch (MyCourse.GoMode)
        {
            case 0 :
                RetourModeDepartCourse.text = "Manuel";
                break;

            case 1 :
                RetourModeDepartCourse.text = "Auto";
                break;

            default :
                RetourModeDepartCourse.text = "Manuel";
                break;
        }
        // Called last, after every course value and label has been set.
        MyCourseManager.EndButtonFuction();
    }

    /// <summary>
    /// ModeQrcode is read after the wait, so the controls unlocked belong to the mode that is
    /// current when the response arrives. Mode 1 enables Validation_Button; mode 2 shows "Mode
    /// Tour", enables its button and hides the connection-attempt panel.
    /// </summary>
    System.Collections.IEnumerator ActivateValidationButton() //cec 2  Debloque le bouton Valider une fois le get réussi
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
        Debug.Log("DEVEROUILLAGE BOUTON");
        if (ModeQrcode == 1)
        {
            Validation_Button.interactable = true;
        }
        if (ModeQrcode == 2)
        {
            RetourModeWeb.text = "Mode Tour";
            ValidationQRcodeRasp.interactable = true;
            TentativeConnexionRasp.SetActive(false);
        }

    }
    #region MODE 0
    /// <summary>
    /// Mode 0: waits for the scanner to initialise, then registers a callback that shows the value,
    /// remembers it and tries a Bluetooth connection chosen by the number of fields.
    /// </summary>
    IEnumerator displayBarcode()
    {
        yield return new WaitUntil(() => BarcodeScanner.Status != ScannerStatus.Initialize);
        
        GetQR = true;

        if (BarcodeScanner == null)
        {
            Log.Warning("No valid camera - Click Start");
        }
        
        BarcodeScanner.Scan((barCodeType, barCodeValue) =>
        {
            //======If QrCode detected, stop the scanner!=====
            if (DetectQR.sprite == ChangeQR)
            {
                this.BarcodeScanner.Stop();
                return;
            }
            //Start some Feedbacks
            loading = true;
            DetectQR.sprite = QrDetectedNoConnection;

            ReturnText = "Found: " + barCodeType + " / " + barCodeValue;
            ReturnNameInterfaceConfig.text = barCodeValue;
            Memory = barCodeValue;

            // An empty separator array makes Split cut on whitespace, and RemoveEmptyEntries drops
            // repeated blanks. One field or none connects to the whole value. Two fields are read
            // as Wi-Fi then BLE address, three as version, Wi-Fi, BLE, and four add the Systec
            // side, which also becomes the engine name shown. Five or more fields give only the
            // visual feedback. Example: "a b c" sets version a and Wi-Fi b, then connects to c.
            if (barCodeValue.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length <= 1)
            {
                try
                {
                    BLEmanage.connect(barCodeValue);
                }
                catch (InvalidCastException e)
                {
                    Debug.LogError(e);
                    
                }
            }
            else if (barCodeValue.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length == 2)
            {
                string[] MyInfoSplit = barCodeValue.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                MAC_ADRESS_WIFI = MyInfoSplit[0];
                MAC_ADRESS_BLE = MyInfoSplit[1];

                

                try
                {
                    BLEmanage.connect(MAC_ADRESS_BLE);
                    ReturnNameInterfaceConfig.text = MAC_ADRESS_BLE;
                    Memory = MAC_ADRESS_BLE;
                }
                catch (InvalidCastException e)
                {
                    Debug.LogError(e);
                }
            }

            else if (barCodeValue.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length == 3)
            {
                string[] MyInfoSplit = barCodeValue.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                VERSION_QRcode = MyInfoSplit[0];
                MAC_ADRESS_WIFI = MyInfoSplit[1];
                MAC_ADRESS_BLE = MyInfoSplit[2];

                try
                {
                    BLEmanage.connect(MAC_ADRESS_BLE);
                    ReturnNameInterfaceConfig.text = MAC_ADRESS_BLE;
                    Memory = MAC_ADRESS_BLE;
                }
                catch (InvalidCastException e)
                {
                    Debug.LogError(e);
                }

            }

            else if (barCodeValue.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length == 4)
            {
                string[] MyInfoSplit = barCodeValue.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                VERSION_QRcode = MyInfoSplit[0];
                MAC_ADRESS_WIFI = MyInfoSplit[1];
                MAC_ADRESS_BLE = MyInfoSplit[2];
                SystecCote = MyInfoSplit[3];
                try
                {
                    BLEmanage.connect(MAC_ADRESS_BLE);
                    ReturnNameInterfaceConfig.text = SystecCote;
                    AppState.Instance.ConnectedEngineName = SystecCote;
                    BLEmanage.PreviousEngineName = SystecCote;
                    Memory = MAC_ADRESS_BLE;
                }
                catch (InvalidCastException e)
                {
                    Debug.LogError(e);
                }
            }
        });
    }
    #endregion
    /// <summary>
    /// The string argument is not used. The ChangeQR sprite makes Update enable Validate and makes
    /// the mode 0 callback stop the scanner on the next decode.
    /// </summary>
    public void ChangeTexture(string something)
    {
        DetectQR.sprite = ChangeQR;
    }

    public void ChangeTextureNOK(string something)
    {
        DetectQR.sprite = ScanNOK;
    }

    /// <summary>
    /// Sets WasConnected and resets counterDisco, so that a later disconnection raises the alert
    /// again.
    /// </summary>
    public void ChangeStatesOK(string something)
    {
        ValidateQrscanText.text = "Valider";
        StateIndicator.isOn = true;
        ConnectionToggle.isOn = true;
        ConnectionToggle2.isOn = true;
        stateIndicatorCourse.text = "connecté...";
        BatteryMotorConnected.SetActive(true);
        BatteryMotorNotConnected.SetActive(false);
        BLEmanage.DisconnectButton.SetActive(true);
        loading = false;
        counterDisco = 0;
        WasConnected = true;
    }

    /// <summary>
    /// The first call comes after 20 s, then one every 20 s. Each call to this method adds another
    /// repeating schedule, and stoprecupBat cancels every BatteryCharge invoke on this component.
    /// </summary>
    public void recupBat()
    {
        InvokeRepeating("BatteryCharge", 20, 20);
    }
    public void stoprecupBat()
    {
        CancelInvoke(nameof(BatteryCharge));
    }
    /// <summary>
    /// Stops battery polling. The alert is shown only for the first disconnection after a
    /// successful connection, while counterDisco is still 0.
    /// </summary>
    public void ChangeStatesNOK(string something)
    {
        ValidateQrscanText.text = "Fermer";
        StateIndicator.isOn = false;
        ConnectionToggle.isOn = false;
        ConnectionToggle2.isOn = false;
        stateIndicatorCourse.text = "déconnecté...";
        BatteryMotorConnected.SetActive(false);
        BatteryMotorNotConnected.SetActive(true);
        BLEmanage.DisconnectButton.SetActive(false);
        stoprecupBat();

        if (WasConnected == true && counterDisco == 0)
        {
            BLEmanage.BleMacAdressRetour.text = "Connexion Moteur";
            AlertDisconnected.SetActive(true);
            counterDisco = 1;
        }
    }
    /// <summary>
    /// Resets the current mode's sprite to NotDetected so that the "already detected" check no
    /// longer stops a later scan. The scanner object is kept; only StopCamera destroys it.
    /// </summary>
    public void StopScan()
    {
        if (BarcodeScanner == null)
        {
            Log.Warning("No valid camera - Click Stop");
            return;
        }
        if (ModeQrcode == 0)
        {
            BleConnexionTentative.SetActive(false);
            DetectQR.sprite = NotDetected;
            GetQR = false;
        }
        if (ModeQrcode == 1)
        {
            TentativeConnexion.SetActive(false);
            DetectQRCodeCourse.sprite = NotDetected;
            GetQR = false;
        }
        if (ModeQrcode == 2)
        {
            TentativeConnexionRasp.SetActive(false);
            DetectQRCodeRasp.sprite = NotDetected;
            GetQR = false;

        }

        this.BarcodeScanner.Stop();
        this.BarcodeScanner.Camera.Stop();
    }

    public IEnumerator StopCamera()
    {
        // Only the camera image is cleared from back, so a later StartCam's OnReady handler reuses
        // this component's preview.
        back.texture = null;
        // Once the field is null, Update returns early and StopScan only logs a warning, until
        // StartCam builds a new scanner.
        this.BarcodeScanner.Destroy();
        this.BarcodeScanner = null;
        GetQR = false;
        // A caller that yields on this coroutine resumes only after this 0.1 s pause.
        yield return new WaitForSeconds(0.1f);
    }
}
