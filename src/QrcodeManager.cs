using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Policy;

#region QRcode managment

/// <summary>
/// Most public fields are scene references set in the Inspector; the code uses them directly, so
/// each one a mode touches must be assigned before that mode runs.
/// </summary>
public class QRcode_Manager : MonoBehaviour
{
    /// <summary>
    /// Scanner for the current session, null before StartCam and after StopCamera; Update, the scan
    /// coroutines and StopScan test for null first. Because the field shares its name with the
    /// scanner namespace, namespace types are written as global::BarcodeScanner.
    /// </summary>
    BarcodeScanner.IScanner BarcodeScanner;
    /// <summary>
    /// Mode picked by StartCam: 0 pairing, 1 race code, 2 server address; Update, StopScan and
    /// ActivateValidationButton branch on it.
    /// </summary>
    int ModeQrcode;

    [Header("Sprite d'état")][Tooltip("the sprite that is apply if the QRcode is detected")]
    public Sprite ChangeQR;                             //sprite quand QR code detecté
    [Tooltip("initial sprite of the image")]
    public Sprite NotDetected;                          //sprite par défaut       
    [Tooltip("sprite of the image when the QRcode is detected but no BT")]
    public Sprite QrDetectedNoConnection;               // sprite quand le Qrcode est detecté mais il n'y a pas de connexion (Asynchrone)               
    [Header("retour Camera")][Tooltip("the interface that return the camera view")]      
    public RawImage back;                               // pour l'affichage du retour camera dans l'interface
    [Tooltip("the Aspect ratio of the image to fit the screen size")]
    public AspectRatioFitter fit;                       // Ajustement pour l'adapter a l'ecran
    [Header("QRcode Bluetooth")][Tooltip("A boolean variable that permit to launch the process of scaning")]
    public bool GetQR= false;
    [Tooltip("the string that return the value of the QRcode")]         //pour le debug 
    public string ReturnText;    
    /// <summary>
    /// Last scanned pairing value; for codes with two to four fields it is replaced by the
    /// Bluetooth MAC once connect returns.
    /// </summary>
    String Memory = "";  
    [Tooltip("The image to know if a QR code has been scanned")]
    public Image DetectQR;                              // image permettant de savoir si un QR code a ete detecte
    [Tooltip("The text where the name of the paired vehicule is displayed")]
    public Text ReturnNameInterface;
    [Tooltip("The text where the name of the paired vehicule is displayed")]
    public Text ReturnNameInterfaceConfig;
    [Tooltip("The toggle that indicate if the vehicule is paired")]
    public Toggle ConnectionToggle;                     //Bool indiquant si le vehicule est appaire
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

    /// <summary>
    /// Filled from a mode 0 code with two to four whitespace-separated fields; displayBarcode
    /// decides which field goes where.
    /// </summary>
    public string VERSION_QRcode, MAC_ADRESS_WIFI, MAC_ADRESS_BLE;

    /// <summary>
    /// Taken from the fourth field of a four-field pairing code; shorter codes leave the previous
    /// value, initially "None".
    /// </summary>
    public string SystecCote = "None";

    IEnumerator coroutbat;

    /// <summary>
    /// With counterDisco this makes the disconnection alert appear once per connection:
    /// ChangeStatesOK sets this and clears the counter, ChangeStatesNOK alerts only while the
    /// counter is 0 and then sets it to 1.
    /// </summary>
    public bool WasConnected = false;
    int counterDisco = 0;
    /// <summary>
    /// True from a pairing scan until ChangeStatesOK reports the link is up.
    /// </summary>
    public bool loading = false;

    [Header("QRcode Course")]
    public bool QrCodeCourse = false;
    public Image DetectQRCodeCourse;
    /// <summary>
    /// Set once the server acknowledged a race code in SendOKreadMessage; ResetQrCompetition clears
    /// it.
    /// </summary>
    public bool ModeCompetition = false;
    /// <summary>
    /// Raised when a race or server code is read; the race path lowers it right after the ping is
    /// sent, not when the answer comes, and the server-address path leaves it raised.
    /// </summary>
    public bool LoadingCourse = false;
    public bool CompetitionMode = false;
    public Button Validation_Button;
    public ManagerCourse MyCourseManager;
    /// <summary>
    /// Shared with the coroutines: MyCourse collects the parsed race fields and MyExchangeMan holds
    /// the server URL and the ResponseGetOk flag they wait on.
    /// </summary>
    public CourseCompetition MyCourse = new CourseCompetition();
    public WebExchangeManager MyExchangeMan = new WebExchangeManager();
    [HideInInspector]
    public IdentificationQR MyId;
    [HideInInspector]
    public List<ReceivedMessage> MyMessage = new List<ReceivedMessage>();

    [Header("QRcode RaspBerry")]
    public bool QrCodeRaspberry = false;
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





    #endregion

    #region StartCamQrcode     

    /// <summary>
    /// Call with the mode at the start of each session. It creates a new scanner, starts the camera
    /// and subscribes the display handlers before launching the mode's coroutine. Values other than
    /// 0, 1 or 2 start the camera but no scanning coroutine, and Update then never pumps the
    /// scanner.
    /// </summary>
    public void StartCam(int i)
    {
        ModeQrcode = i;
        BarcodeScanner = new BarcodeScanner.Scanner.Scanner();
        BarcodeScanner.Camera.Play();

        //Update the Texture continuously

        BarcodeScanner.OnReady += (sender, arg) =>
        {
            // Set Orientation & Texture
            back.transform.localEulerAngles = BarcodeScanner.Camera.GetEulerAngles();
            back.texture = BarcodeScanner.Camera.Texture;

            // Keep Image Aspect Ratio
            var rect = back.GetComponent<RectTransform>();

            // Width over height drives the fitter, e.g. a 1280 by 720 feed gives about 1.78, so
            // the preview keeps the camera's shape on any screen.
            var ratio = (float)BarcodeScanner.Camera.Width / BarcodeScanner.Camera.Height;

            fit.aspectRatio = ratio;


            // A vertically mirrored feed is flipped back by scaling Y by -1.
            var scaleY = BarcodeScanner.Camera.IsVerticalyMirrored() ? -1f : 1f;

            rect.localScale = new Vector3(1f, scaleY, 1f);
           
        };
        BarcodeScanner.StatusChanged += (sender, arg) =>
        {
            // ReturnText is overwritten by each status change and each scan, so it always shows
            // the latest event.
            ReturnText = "Status: " + BarcodeScanner.Status;

        }; 
      

        if (i == 0)
        {

            GetQR = true;
            StartCoroutine(displayBarcode());
            // Loop is started by name so that StopCoroutine with the same name ends a poller left
            // from an earlier StartCam, leaving one 0.1 s connection poll.
            StopCoroutine("Loop");
            StartCoroutine("Loop"); 
        }

        if (i==1)
        {
            
            // The race validation button stays locked until ActivateValidationButton sees the
            // server answer.
            Validation_Button.interactable = false;
            QrCodeCourse = true;
            StartCoroutine(displayBarcodeCourse());
            
        }
        if (i==2)
        {
            Debug.Log("Pass1");
            // The server validation button likewise waits for ActivateValidationButton.
            ValidationQRcodeRasp.interactable = false;
            StartCoroutine(displayBarcodeIPraspberry());
        }
    }

    /// <summary>
    /// Clears the flag SendOKreadMessage sets, so a new race code can be treated as a fresh
    /// acceptance.
    /// </summary>
    public void ResetQrCompetition()
    {
        ModeCompetition = false;
    }

    #endregion

    #region Start and Update fonctions

    public void Start()
    { 
                 
    }
    // Update is called once per frame
    public void Update()
    {
        // Each mode pumps the scanner only while its own gate holds: mode 0 needs GetQR, mode 1
        // needs QrCodeCourse, mode 2 has no flag. Returning on a null scanner also skips the
        // button refresh below for that frame.
        if (GetQR == true && ModeQrcode == 0)
        {
            if (BarcodeScanner == null)
            {
                return;
            }
           
            BarcodeScanner.Update();
            
        }

        if (QrCodeCourse == true && ModeQrcode == 1)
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

        // The pairing panel's buttons follow the sprite: only while DetectQR shows ChangeQR, set
        // by ChangeTexture, can the user validate, and the exit button is then hidden. This runs
        // every frame whatever the mode.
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



    /// <summary>
    /// Polls the Bluetooth manager every 0.1 s until stopped by name or the behaviour is disabled
    /// or destroyed.
    /// </summary>
    IEnumerator Loop()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            BLEmanage.StateOfconnection();
        }
    }
    /// <summary>
    /// Invoked by name from recupBat every 20 s to ask the vehicle for its info.
    /// </summary>
    public void BatteryCharge()
    {
        BLEmanage.WriteAskInfo();
    }


    /// <summary>
    /// Waits for the ping answer, then marks the race code as accepted, which makes the next scan
    /// callback stop the scanner. It wraps MyId as JSON in a one-item message list, shows the race
    /// settings and posts the list under "raceqrcode".
    /// </summary>
    IEnumerator SendOKreadMessage()
    {

        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);

        ModeCompetition = true;
        DetectQRCodeCourse.sprite = ChangeQR;
        string jsonstr = JsonUtility.ToJson(MyId);

        ReceivedMessage msg = new ReceivedMessage();
        msg.err = false;
        msg.data = jsonstr;
        msg.msg = "Identification QR";
        List<ReceivedMessage> Listech = new List<ReceivedMessage>();
        Listech.Add(msg);

        Debug.Log(JsonUtility.ToJson(Listech.ToArray()[0], true));
        SetCourseParameter(MyCourse);
        MyExchangeMan.PostReady(MyExchangeMan.UrlCeC,Listech,"raceqrcode");
      
    }
    /// <summary>
    /// Only the server sprite changes here; once it shows ChangeQR the mode 2 callback stops the
    /// scanner on its next run.
    /// </summary>
    IEnumerator OkConnect()
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        DetectQRCodeRasp.sprite = ChangeQR;
    }

    IEnumerator displayBarcodeCourse()
    {
        // A scanner destroyed meanwhile ends the wait, so the null check below warns and stops.
        yield return new WaitUntil(() => BarcodeScanner == null || BarcodeScanner.Status != global::BarcodeScanner.ScannerStatus.Paused);
        QrCodeCourse = true;
        if (BarcodeScanner == null)
        {
            Wizcorp.Utils.Logger.Log.Warning("No valid camera - Click Start");
            yield break;
        }

        // Each run of this callback before the server accepted the code parses the code again and
        // resends the ping; after SendOKreadMessage sets ChangeQR, the next run stops the scanner
        // instead.
        BarcodeScanner.Scan((barCodeType, barCodeValue) =>
        {
            if (DetectQRCodeCourse.sprite == ChangeQR)
            {
                BarcodeScanner.Stop();
               
            }

            else
            {

               
                LoadingCourse = true;
                DetectQRCodeCourse.sprite = QrDetectedNoConnection;
                ReturnText = "Found: " + barCodeType + " / " + barCodeValue;

                if (barCodeValue.Split(';').Length > 0)
                {
                    
                    //do not know specificity if text is not good;
                    Debug.Log(barCodeValue);

                    // Race codes are semicolon-separated key:value items, e.g.
                    // "IdTeam:4;IdRace:7;GoMode:AUTO" gives IdTeam 4, IdRace 7 and GoMode 1. Keys
                    // are case-sensitive, and an empty item from a trailing ';' falls to the
                    // default branch.
                    var word = barCodeValue.Split(';');


                    try
                    {
                        foreach (var item in word)
                        {

                            // A known key with no ':' leaves no value to read, so it throws and
                            // the outer catch abandons the rest; fields parsed before it stay in
                            // MyCourse.
                            var processus = item.Split(':');


                            switch (processus[0])
                            {
                                case "IdTeam":
                                    {
                                        MyCourse.IdTeam = (int.Parse(processus[1]));
                                        // MyId mirrors team and race ids because it is what
                                        // SendOKreadMessage sends.
                                        MyId.idTeam = MyCourse.IdTeam;
                                        Debug.Log(MyCourse.IdTeam);
                                    }
                                    break;
                                case "IdRace":
                                    {
                                        MyCourse.IdRace = (int.Parse(processus[1]));
                                        MyId.idRace = MyCourse.IdRace;
                                        Debug.Log(MyCourse.IdRace);
                                    }
                                    break;
                                case "IdRun":
                                    {
                                        MyCourse.IdRun = (int.Parse(processus[1]));
                                        Debug.Log(MyCourse.IdRun);
                                    }
                                    break;
                                case "LibRace":
                                    {
                                        // The label takes everything after the first colon, so
                                        // "LibRace:Run:2" keeps "Run:2"; the other keys read only
                                        // up to a second colon.
                                        MyCourse.LibRace = item.Substring(processus[0].Length + 1);
                                        Debug.Log(MyCourse.LibRace);
                                    }
                                    break;
                                case "Longueur":
                                    {
                                        // Invariant culture makes "12.5" parse the same on any
                                        // device language; the Float style allows no group
                                        // separator, so "12,5" throws.
                                        MyCourse.Longueur = float.Parse(processus[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                                        Debug.Log(MyCourse.Longueur);
                                    }
                                    break;
                                case "TempsMax":
                                    {
                                        MyCourse.TempsMax = (float.Parse(processus[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture));
                                        Debug.Log(MyCourse.TempsMax);
                                        break;
                                    }
                                case "EnergieMax":
                                    {
                                        MyCourse.EnergieMax = (float.Parse(processus[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture));
                                        Debug.Log(MyCourse.EnergieMax);
                                        break;
                                    }
                                case "GoMode":
                                    {
                                        // Only the exact text AUTO selects automatic start (1);
                                        // anything else, including "auto", means manual (0).
                                        if (processus[1] == "AUTO")
                                        {
                                            MyCourse.GoMode = 1;
                                        }
                                        else
                                        {
                                            MyCourse.GoMode = 0;
                                        }
                                        Debug.Log(MyCourse.GoMode);
                                        break;
                                    }
                                case "RaceCat":
                                    {
                                        // DRAG, ECO and KO map to 0, 1 and 2; any other text maps
                                        // to 3, which SetCourseParameter shows as standard.
                                        switch (processus[1])
                                        {
                                            case "DRAG":
                                                {
                                                    MyCourse.RaceCat = 0;
                                                    Debug.Log(MyCourse.RaceCat);
                                                }
                                                break;
                                            case "ECO":
                                                {
                                                    MyCourse.RaceCat = 1;
                                                    Debug.Log(MyCourse.RaceCat);
                                                }
                                                break;
                                            case "KO":
                                                {
                                                    MyCourse.RaceCat = 2;
                                                    Debug.Log(MyCourse.RaceCat);
                                                }
                                                break;
                                            default:
                                                {
                                                    MyCourse.RaceCat = 3;
                                                    Debug.Log(MyCourse.RaceCat);
                                                }
                                                break;
                                        }
                                        break;
                                    }
                                case "Temps_rand":
                                    {
                                        // The Float style lets the text carry a sign, exponent or
                                        // decimal point, but the value must be whole and fit an
                                        // int, otherwise the outer catch logs Can't Read.
                                        MyCourse.temps_rand = int.Parse(processus[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                                        Debug.Log(MyCourse.temps_rand);
                                        break;
                                    }
                                case "NbFalseStart":
                                    {
                                        MyCourse.NbFalseStart = int.Parse(processus[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                                        break;
                                    }
                                // Unknown keys are logged and skipped; parsing continues with the
                                // next item.
                                default:
                                    {
                                        Debug.Log("node pas reconnue");
                                        break;
                                    }
                            }
                        }

                        //If Read --> next: Check if connection with Serv Web ok
                        try
                        { 
                            // Validation and the ready message are not tied to this call
                            // returning. Both coroutines wait on MyExchangeMan.ResponseGetOk, so
                            // they only proceed once that flag turns true; those an earlier read
                            // of the code left waiting are stopped first, so the message goes once.
                            MyExchangeMan.GetCalling(MyExchangeMan.UrlCeC,"ping");

                            //si ca marche on fait ca
                            StopCoroutine("ActivateValidationButton");
                            StopCoroutine("SendOKreadMessage");
                            StartCoroutine("ActivateValidationButton");
                            StartCoroutine("SendOKreadMessage");
                            // Only an InvalidCastException from the request is handled here; any
                            // other exception reaches the outer catch.
                            LoadingCourse = false;
                        }
                        catch (InvalidCastException e)
                        {
                            Debug.Log("Can't connect to the Web Server:" + e);
                        }
                    }
                    catch (Exception e)
                    {
                        // After any failure the sprite stays at QrDetectedNoConnection and
                        // LoadingCourse stays true, so a later callback run parses again.
                        Debug.Log(e);
                        Debug.Log("Can't Read");
                    }
                }


            }
        });
    }



    /// <summary>
    /// Reads a server address from the code, makes it the exchange URL and pings it; coroutines
    /// then unlock validation and mark success when the server answers.
    /// </summary>
    IEnumerator displayBarcodeIPraspberry()
    {
        Debug.Log("Pass2");
        yield return new WaitUntil(() => BarcodeScanner == null || BarcodeScanner.Status != global::BarcodeScanner.ScannerStatus.Paused);
        Debug.Log("Pass3");
        



        if(BarcodeScanner == null)
        {
            Wizcorp.Utils.Logger.Log.Warning("No valid camera - Click Start");
            yield break;
        }

        BarcodeScanner.Scan((barCodeType, barCodeValue) =>
        {
            if (DetectQRCodeRasp.sprite == ChangeQR)
            {
               
                BarcodeScanner.Stop();

            }

            else
            {
                LoadingCourse = true;
                DetectQRCodeCourse.sprite = QrDetectedNoConnection;
                ReturnText = "Found: " + barCodeType + " / " + barCodeValue;


                if(barCodeValue.Contains("http://"))
                {
                    MyExchangeMan.UrlCeC = barCodeValue + "/api/";
                }
                else
                {
                    MyExchangeMan.UrlCeC = "http://" + barCodeValue + "/api/";
                }
                


                try
                {
               
                    // The connection-attempt panel stays up until ActivateValidationButton hides
                    // it after the answer, or StopScan hides it.
                    TentativeConnexionRasp.SetActive(true);
                    MyExchangeMan.GetCalling(MyExchangeMan.UrlCeC,"ping");
                    StartCoroutine("ActivateValidationButton");
                    StartCoroutine("OkConnect");
                }
                catch (InvalidCastException e)
                {
                   
                    // The no-connection alert appears only for an InvalidCastException from the
                    // request.
                    AlertNoWebConnect.SetActive(true);
                    Debug.LogError(e);
                }

            }
        });
    }

    /// <summary>
    /// Pushes one parsed race to the course manager and the display texts, then calls
    /// EndButtonFuction. Numbers are written with the current culture, so 12.5 may show as 12,5 on
    /// a French-language device even though it was parsed invariantly.
    /// </summary>
    public void SetCourseParameter(CourseCompetition MyCourse)
    {

        MyCourseManager.NameCourse(MyCourse.LibRace);
        MyCourseManager.LongueurDefine(MyCourse.Longueur.ToString() ?? "");
        MyCourseManager.ModeDeDepartDefine(MyCourse.GoMode);
        MyCourseManager.TempsDefine(MyCourse.TempsMax.ToString() ?? "");



        RetourNomCourse.text = MyCourse.LibRace;
        // Category codes 0, 1 and 2 name the race; 3 and any other value show standard.
        switch (MyCourse.RaceCat)
        {
            case 0: {
                    RetourModeCourse.text = "Dragster"; 
                }
                break;
            case 1:
                {
                    RetourModeCourse.text = "ECO";
                }
                break;
            case 2:
                {
                    RetourModeCourse.text = "KO";
                }
                break;
            default:
                {
                    RetourModeCourse.text = "standard";
                }
                break;
        }

        RetourTempsMaxCourse.text = MyCourse.TempsMax.ToString();
        RetourLongueurCourse.text = MyCourse.Longueur.ToString();
        // Only GoMode 1 shows Auto; every other value shows Manuel.
        switch (MyCourse.GoMode)
        {
            case 0:
                {
                    RetourModeDepartCourse.text = "Manuel";
                }
                break;
            case 1:
                {
                    RetourModeDepartCourse.text = "Auto";
                }
                break;
            default:
                RetourModeDepartCourse.text = "Manuel";
                break;
        }

        MyCourseManager.EndButtonFuction();
    }


    /// <summary>
    /// ModeQrcode is read when the answer arrives, not when the coroutine starts, so the buttons
    /// follow the mode active at that moment; mode 0 unlocks nothing here.
    /// </summary>
    IEnumerator ActivateValidationButton()
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        Debug.Log("DEVEROUILLAGE BOUTON");
        if (ModeQrcode == 1)
        {
            
            Validation_Button.interactable = true;
        }
        else if (ModeQrcode ==2)
        {
            RetourModeWeb.text = "Mode Tour";
            ValidationQRcodeRasp.interactable = true;
            TentativeConnexionRasp.SetActive(false);
        }
        
    }

    #endregion

    #region Coroutine

    /// <summary>
    /// The pairing code's whitespace-separated fields decide which address BLEmanage.connect
    /// receives.
    /// </summary>
    IEnumerator displayBarcode()
    {
        yield return new WaitUntil(() => BarcodeScanner == null || BarcodeScanner.Status != global::BarcodeScanner.ScannerStatus.Paused);
        GetQR = true;

        if (BarcodeScanner == null)
        {
            Wizcorp.Utils.Logger.Log.Warning("No valid camera - Click Start");
            yield break;
        }

        // Before ChangeTexture marks the pairing accepted, each run repeats the connect;
        // afterwards the next run stops the scanner.
        BarcodeScanner.Scan((barCodeType, barCodeValue) =>
        {
            if (DetectQR.sprite == ChangeQR)
            {

             

                BarcodeScanner.Stop();

               
            }
            else
            {
                loading = true;
                DetectQR.sprite = QrDetectedNoConnection;
                ReturnText = "Found: " + barCodeType + " / " + barCodeValue;
                ReturnNameInterface.text = barCodeValue;
                ReturnNameInterfaceConfig.text = barCodeValue;
               Memory = barCodeValue;
               // An empty separator array splits on whitespace, and RemoveEmptyEntries drops runs
               // of blanks; zero or one field passes the whole value to connect as the address.
               if(Memory.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length<= 1)
               { 
                    try
                    {
                        BLEmanage.connect(barCodeValue);
                    }
                    catch (System.InvalidCastException e)
                    {
                        Debug.LogError(e);

                       
                    }
                }

               else if (Memory.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length==2)
               {
                    // Two fields are read as Wi-Fi MAC then Bluetooth MAC.
                    var word = Memory.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                    MAC_ADRESS_WIFI = word[0];
                    MAC_ADRESS_BLE = word[1];
                    try
                    {
                        BLEmanage.connect(MAC_ADRESS_BLE);
                    // The displayed name and Memory switch to the Bluetooth MAC only if connect
                    // returns without an InvalidCastException.
                    ReturnNameInterface.text = MAC_ADRESS_BLE;
                    ReturnNameInterfaceConfig.text = MAC_ADRESS_BLE;
                    Memory = MAC_ADRESS_BLE;
                }
                    catch (System.InvalidCastException e)
                    {
                        Debug.LogError(e);    
                    }
                }

               else if (Memory.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length == 3)
                {
                    // Three fields are version, Wi-Fi MAC and Bluetooth MAC, e.g. "V2 W B" sets
                    // VERSION_QRcode to V2 and connects to B.
                    var word = Memory.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                    VERSION_QRcode = word[0];
                    MAC_ADRESS_WIFI = word[1];
                    MAC_ADRESS_BLE = word[2];
                    try
                    {
                        BLEmanage.connect(MAC_ADRESS_BLE);
                    ReturnNameInterface.text = MAC_ADRESS_BLE;
                    ReturnNameInterfaceConfig.text = MAC_ADRESS_BLE;
                    Memory = MAC_ADRESS_BLE;
                }
                    catch (System.InvalidCastException e)
                    {
                        Debug.LogError(e);


                    }
                }

                
               else if (Memory.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Length == 4)
                {
                    // Four fields add the side label; codes with five or more fields match no
                    // branch, so nothing connects and the sprite stays at QrDetectedNoConnection.
                    var word = Memory.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                    VERSION_QRcode = word[0];
                    MAC_ADRESS_WIFI = word[1];
                    MAC_ADRESS_BLE = word[2];
                    SystecCote = word[3];

                    try
                    {
                        BLEmanage.connect(MAC_ADRESS_BLE);
                    ReturnNameInterface.text = MAC_ADRESS_BLE;
                    ReturnNameInterfaceConfig.text = MAC_ADRESS_BLE;
                    Memory = MAC_ADRESS_BLE;
                    }
                    
                    catch (System.InvalidCastException e)
                    {
                        Debug.LogError(e);


                    }
                }

            }



            
        });
    }

    #endregion

    #region autre fonctions

    /// <summary>
    /// The string argument is not read. Setting ChangeQR lets Update unlock validation and makes
    /// the next pairing callback stop the scanner.
    /// </summary>
    public void ChangeTexture(string something)
    {
        DetectQR.sprite = ChangeQR;
    }
    /// <summary>
    /// Any sprite other than ChangeQR keeps validation locked and the scanner reading.
    /// </summary>
    public void ChangeTextureNOK(string something)
    {
        DetectQR.sprite = ScanNOK;
    }

    

    /// <summary>
    /// Shows every connected indicator and clears loading; resetting counterDisco re-arms the
    /// disconnection alert for this connection.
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
    /// First call after 20 s, then every 20 s; each call adds another schedule, and stoprecupBat's
    /// CancelInvoke by name removes all of them.
    /// </summary>
    public void recupBat()
    {
       
        InvokeRepeating("BatteryCharge", 20.0f, 20.0f);
    }

    public void stoprecupBat()
    {
        CancelInvoke("BatteryCharge");
    }


    /// <summary>
    /// The disconnected indicators and the end of battery polling apply on every call, even before
    /// any connection.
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

        // E.g. connect (OK, counter 0), link drops (NOK shows the alert, counter 1), further NOK
        // calls stay silent until another OK; with no earlier connection no alert appears.
        if (WasConnected == true && counterDisco ==0)
        {
            BLEmanage.BleMacAdressRetour.text = "Bluetooth";
            AlertDisconnected.SetActive(true);
            counterDisco = 1;
        }

    }


    //Stop camera function 
    public void StopScan()
    {
        //If BarcodeScanner is null which means the scanner isn't running
        if (BarcodeScanner == null)
        {
            // StopScan only halts scanner and camera; the object stays, so StartCam or StopCamera
            // must follow.
            Wizcorp.Utils.Logger.Log.Warning("No valid camera - Click Stop");
            return;
        }

        // Putting the sprite back to NotDetected matters: left at ChangeQR, the next session's
        // callback would stop the scanner on its first read.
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
            // GetQR is cleared in every mode, but Update's pumping for modes 1 and 2 does not read
            // it.
            GetQR = false;
        }

        if (ModeQrcode == 2)
        {
            TentativeConnexionRasp.SetActive(false);
            DetectQRCodeRasp.sprite = NotDetected;
            GetQR = false;
        }



        //Stop barcode testing
            BarcodeScanner.Stop();

            //Stop camera testing
            BarcodeScanner.Camera.Stop();

    }

    //Stop camera function 
    public IEnumerator StopCamera()
    {
        // The camera image is cleared from back before Destroy; back stays for the next StartCam's
        // OnReady handler.
        back.texture = null;
        // StopCamera needs an existing scanner; afterwards the field is null, so Update, StopScan
        // and the scan coroutines back off until StartCam builds a new one.
        BarcodeScanner.Destroy();
        BarcodeScanner = null;
        GetQR = false;
        yield return new WaitForSeconds(0.1f);
        //if ARCamera is  off for a while and the input (back) has been destroyed, it craches if it's null

    }

    #endregion

}

/// <summary>
/// Polls a time endpoint in a loop, showing the returned body and the round-trip time; GetDateTime
/// has to be started as a coroutine to run.
/// </summary>
public class RecupInfoServeur : MonoBehaviour
{

    string Url = "https://time-service.example/upload/currenttime.php";

    public Text HeureServeur;
    public Text TempsReponse;
    public Text Debugtext;

    void Start()
    {
    }

    IEnumerator GetDateTime()
    {
        while (true)
        {
            using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(Url))
            {
                // Time.time is frame-based scaled time, so the span counts whole frames: a reply
                // taking 0.25 s of game time shows "250 ms", and with timeScale 0 it reads 0 ms.
                float TimeStart = Time.time;
                yield return www.SendWebRequest();

                // Failures are only logged; the loop keeps polling.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    HeureServeur.text = www.downloadHandler.text;
                    float time = Time.time-TimeStart;
                    TempsReponse.text = (time * 1000).ToString() + " ms";
                }
            }
            // A 0.01 s pause in real time, unaffected by timeScale, separates requests.
            yield return new WaitForSecondsRealtime(0.01f);
        }
    }

}
