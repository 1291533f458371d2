using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.UI.Extensions;

//Bluetooth_Manager_V2 script bundle the interaction with the MotorCard available in the scene.
// for Android
public class Bluetooth_Manager_V2 : MonoBehaviour
{
    //Variables available in the Inspector
    #region Variable privée
    public UIDirectory uiDirectory;

    // Android private variable
    private AndroidJavaObject Tester;
    // Android private variable
    private AndroidJavaObject BLeDeviceClass;
    // Android variable for bluetooth activation 
    private bool state;
    // Android private variable for check state of Tester
    private bool testerCreated = false;
    // Android private variable for check state of the process
    private bool GetDevices = false;

    public float RSSI_Check;

    //Variable for the trame cratefor sending trame to the motor card
    public Trame Trame_ENVOIE;
    //Variable for checking the trame acknowled available in the motor card (debug)
    public bool OKreçu = false;
    // Text  for checking debug value
    public Text DebugText;

    // Dimension of the measurement trame announced by the motor card
    public int Dimension;
    // Dimension of the test trame announced by the motor card
    public int DimensionTrameTest;
    // Number of loops currently reading a measurement trame
    private int CounterLoopRead;
    // Index of the measurement trame currently received
    private int CounterOfreceivedTrame;

    // Prefab of the text displayed when the CRC is wrong
    public GameObject TextPrefab;
    // Container of the displayed texts
    public GameObject Container;

    //Variable for take info from outlistScript
    public ManagerCourse_V2 RecupINFOcourse;
    // Float variable for checking the value of accMoyenne
    public float Vmoy;
    // Float variable for checking the value of accMoyenneX
    public float AccMoyX;
    // Float variable for checking the value of accMoyenneY
    public float AccMoyY;
    //Variable for calculation the value of the energy consumption in the headtag trame interface.
    public float Econso;
    //Variable for playing the motor card 1 measuring cycle in the headtag trame interface.
    public float EndingTime;
    public bool CurrentlyReceivingTrameMesure = false;
    public bool TrameMesureSent = false;
    public saving_scene SaverScript;
    public string MemorisedLastConnected;    //last enginename used

    [Header("Controle Bluetooth envoie Carto")]
    [SerializeField]
    public bool WarningDuringCarto = false;

    public UnityEngine.Coroutine ForceRequestMeasure;

    public bool finish = false;
    private bool Isrunning = false;

    //Launching course Script
    public LancementCourse_V2 lancementCourse;
    //QrcodeScript for refresh the texture for battery Level
    public QRCodeManager_V2 qRcode;
    //Writting Values
    public ResultManager_V2 WrittingResult;
    //Liner renderer that plot the shape
    public UILineRenderer GraphConstructor;
    //Liner renderer that plot the shape
    public UILineRenderer GraphconnectConstruct;

    public UILineConnector GraphPointConnector;

    //Value of configuration interface for storing the master value to give in the creation
    public CartomoteurV2_V2 TakeConfiguration;
    // Boolean variable for checking the current state of the project
    public bool EnvoiIsOk = false;

    //RECAP OF CARTTO VALUE INTERFACE GAME OBJECT
    public GameObject ZoneGraph;
    public GameObject PrefabPointGraph;
    public RectTransform Origin;
    public InputField WheelDiameter;
    public Dropdown MotricityType;
    public Dropdown ModeArret;
    public Dropdown ColorStartEnd;
    public Dropdown ColorInter1;
    public Dropdown ColorInter2;
    public InputField NumberDentPignon;
    public InputField NumberDentAxe;
    public Text WheelDiameterTitle;
    public Text NombreDentsPignonTitle;
    public Text NombreDentsAxeTitle;
    public GameObject AlertNoConnexion;

    public GameObject PanelConfigMoteur;
    public GameObject PanelAlertValueDiameter;
    public GameObject PanelAlertValueDentPignon;
    public GameObject PanelAlertValueDentsCouronne;

    //stop the course
    public GameObject DisconnectButton;

    public Text BleMacAdressRetour;

    // Integer to compare with Object to delete when creating Carto or receiving Carto from engine
    public int Childcounter;

    //montre la valeur de la version logciel
    [SerializeField]
    [Header("Liste Outil création fonction de test")]
    public Text VersionSoftwareCarteMere;
    public Text Tension;
    public Text MACADRESSWifi;
    public Text MACADRESSBluetooth;
    public Text ID_ADXL;
    public Text Etat_EEPROM;
    public Text Etat_IO_EXPANDER;
    public Text ID_LSM9D;
    public Text VersionHWSW;
    public Text Capteur_Temp;
    public Text Courant;
    public Text Version_STM32;
    public Text Etat_Moteur;
    public Text Numero_Serie;

    // BatteryPercentage  of the engine
    [SerializeField]
    [Header("Liste Outil création Retour batterie")]
    public float BatteryChargeFloat;
    // Battery level's slider
    public Slider BatteryChargeSlider;
    //BatteryPercentage  text on interface
    public Text BatteryCharge;
    // panel that allow us to recharge the motor
    public GameObject PanelAlertLowBattery;
    // bool to activate the pop up that tell us to recharge the motor
    public bool MessageAlertDisplayed;

    //Variable for store time value
    [SerializeField]
    [Header("Liste Outil création Bilan")]
    public float Timer;
    //Variable for store distance value
    public float Distance;
    //Variable for store average speed value
    public float VitMoy;
    //Variable for store conso value
    public float ConsoCourant;
    //Variable for store puissance value
    public float Pconso;
    //Variable for the type of start
    public string TypeDepart;
    //Variable for the type of stop
    public string TypeArret;

    // Text and slider for checking of calibration value color
    [SerializeField]
    [Header("Calibration Moteur")]
    public Text CalibCountdownText;
    public Toggle ValidCalib;
    public GameObject CloseWindowsCalib;
    public GameObject CalibNon_OK_Text;
    public GameObject Calib_OK_Text;
    public GameObject CalibSliderGameObject;
    public Slider CalibSlider;

    //Variable de controle des modes Normal ou Avancé
    [SerializeField]
    [Header("Variable de controle des modes Normal ou Avancé")]
    public bool ModeAvanceNotif = false;

    // ---- display the value for ending cause in graph
    public int State;

    //valeur représentatif de la connexion bluetooth
    [SerializeField]
    [Header("Variable de contrôle de la connexion bluetooth")]
    public GameObject ObjectSliderConnexionState;
    // Text and slider for checking color level of the bluetooth connection
    public Slider ConnexionState;
    public Text LevelOfConnexion;

    [Space(20)]
    [Header("Check Carto received by engine")]
    private bool waitingForResponseCartoReceived = false;
    private bool cartoReceivedByEngine = false;

    private bool _connected = false;
    private float _timeout = 0f;
    private States _state = States.None;
    private bool _foundButtonUUID = false;
    private bool _foundLedUUID = false;
    private bool _rssiOnly = false;
    private int _rssi = 0;

    // Integer variable for checking of calibration value color
    public int calibEngineDuration = 3;
    public bool scanning = true;

    // list of scanned devices
    List<BLEdevice> ListBle = new List<BLEdevice>();
    // list of Name for checking the ID of the bluetooth device (debug)
    List<string> listDeviceNames = new List<string>();
    // list of MAC ADRESS for checking the bluetooth device (debug)
    List<string> listMACAdresses = new List<string>();
    // list of RSSI level for checking the bluetooth device (debug)
    List<int> listRSSI = new List<int>();

    // List of string motor card response after design min step in headtag trame interface.
    private List<string> TrameMesure = new List<string>();
    // List of byte motor card mesure response after design min step in headtag trame interface.
    public List<byte[]> Stockage_MesureONERace = new List<byte[]>();
    // Boolean for disconnect hand by player
    public bool AskedDisconnection = true;

    // List of speed required in the initialisation
    public List<byte> SpeedList = new List<byte>();
    // List of distance required in the initialisation
    public List<byte> TimeList = new List<byte>();
    // Array to store the duration of floor define from the UI tag
    public byte[] maxDuration = new byte[2];
    // Array to store the length of racetrack define from the UI tag
    public byte[] maxLength = new byte[2];

    //List of game object for the plots created
    public List<UnityEngine.GameObject> PrecedantPT = new List<UnityEngine.GameObject>();
    // CMD_TRAMETEST variable from trame in the headtag
    public CMD_TRAMETEST TRAME_TEST = new CMD_TRAMETEST();

    // MaxValue of Battery (to choose) (something > 12)
    public float MaxBattery = 12;
    // Min Value of Battery (to choose) (something < 10)
    public float MinBattery = 10;
    //Previous mac ad
    public string PrecedentDevice = "";
    public string PreviousEngineName = "Non connecté";

    // delay time to wait before sending the config to engine, only used in the car tuto, not the actual pec.
    public float delaySendingCarto2Engine = 4;

    [SerializeField]
    [Header("Variable IOS")]
    public string _deviceAddress = "";

    public string ServiceUUID = "49535343-FE7D-4AE5-8FA9-9FAFD205E455";
    public string LedUUID = "A9E90001-194C-4523-A473-5FDF36AA4D20";
    public string ButtonUUID = "A9E90002-194C-4523-A473-5FDF36AA4D20";

    private string DeviceName = "";
    #endregion

    public bool WaitingForResponseCartoReceived { get { return waitingForResponseCartoReceived; } set { waitingForResponseCartoReceived = value; } }
    public bool CartoReceivedByEngine { set { cartoReceivedByEngine = value; } get { return cartoReceivedByEngine; } }

    // States of the bluetooth manager
    private enum States
    {
        None,
        Scan,
        ScanRSSI,
        Connect,
        RequestMTU,
        Subscribe,
        Unsubscribe,
        Disconnect
    }

    //wait 5 seconds, then if measurement trames are still being received, process the stored measurements,
    //draw the result graph and save the race
    public IEnumerator ForceReceptionResultat()
    {
        Tester.Call("Logger", 2001);
        Isrunning = true;
        yield return new WaitForSecondsRealtime(5);

        if (CurrentlyReceivingTrameMesure == false)
        {
            Debug.Log("nothing to do");
        }
        else
        {
            Tester.Call("Logger", 2000);

            if (PrecedantPT.Count > 0)
            {

                // Removing at z and then stepping z back keeps the index on the next element.
                // Origin is only removed from the list and never destroyed, because it is a scene
                // object that gets re-added as the first point.
                for (int z = 0; z < PrecedantPT.Count; z++)
                {
                    if (PrecedantPT[z].name.Equals("Origin"))
                    {
                        PrecedantPT.RemoveAt(z);
                        z--;
                    }
                    else
                    {
                        Destroy(PrecedantPT[z]);
                        PrecedantPT.RemoveAt(z);
                        z--;
                    }
                }
            }

            float AccumulationAccXInter = 0;
            float AccmulationAccYInter = 0;
            float AccumulationVitesseInter = 0;
            float DistanceInstant = 0f;
            float TimeMax = 0f;
            float EnergyInter = 0;

            List<Mesure> ListOfMeasure = new List<Mesure>();
            List<Vector2> AllPointsCarto = new List<Vector2>();
            List<RectTransform> ActualsPointsAddedCarto = new List<RectTransform>();
            Dictionary<int, Vector2> SortedDictionnary = new Dictionary<int, Vector2>();

            // Origin is always the first point of the planned-profile polyline.
            ActualsPointsAddedCarto.Add(Origin);
            foreach (byte[] trameSolo in Stockage_MesureONERace)
            {
                byte[] AccelerometerValueXBytes =
                      {
                            trameSolo[4],
                            trameSolo[5]
                        };
                byte[] AccelerometerValueYBytes =
                      {
                            trameSolo[6],
                            trameSolo[7]
                        };
                byte[] AccelerometerValueZBytes =
                      {
                            trameSolo[8],
                            trameSolo[9]
                        };
                byte[] GyroscopeValueXBytes =
                      {
                            trameSolo[10],
                            trameSolo[11]
                        };
                byte[] GyroscopeValueYBytes =
                      {
                            trameSolo[12],
                            trameSolo[13]
                        };
                byte[] GyroscopeValueZBytes =
                      {
                            trameSolo[14],
                            trameSolo[15]
                        };
                byte[] MagnometerValueXBytes =
                      {
                            trameSolo[16],
                            trameSolo[17]
                        };
                byte[] MagnometerValueYBytes =
                      {
                            trameSolo[18],
                            trameSolo[19]
                        };

                Mesure Measure = new Mesure();

                // Multi-byte unsigned fields are big-endian (high byte first). The signed sensor
                // fields instead go through BitConverter.ToInt16, which uses the platform byte
                // order on the two copied bytes.
                Measure.MEASURE_NUMBER = trameSolo[0] * 256 + trameSolo[1];
                // Time is in milliseconds. Bytes 0x03 0xE8 give 1000, which is 1.0 s.
                Measure.INSTANT_TIME = (trameSolo[2] * 256 + trameSolo[3]) / 1000.0f;
                // The accelerometer scale 0.000061035156 is 1/16384 per count, so 16384 counts is
                // 1.0.
                Measure.ACCELEROMETER_Xaxis = BitConverter.ToInt16(AccelerometerValueXBytes, 0) * 0.000061035156f;
                Measure.ACCELEROMETER_Yaxis = BitConverter.ToInt16(AccelerometerValueYBytes, 0) * 0.000061035156f;
                Measure.ACCELEROMETER_Zaxis = BitConverter.ToInt16(AccelerometerValueZBytes, 0) * 0.000061035156f;
                Measure.GYROSCOPE_Xaxis = BitConverter.ToInt16(GyroscopeValueXBytes, 0) * 0.00875f;
                Measure.GYROSCOPE_Yaxis = BitConverter.ToInt16(GyroscopeValueYBytes, 0) * 0.00875f;
                Measure.GYROSCOPE_Zaxis = BitConverter.ToInt16(GyroscopeValueZBytes, 0) * 0.00875f;
                Measure.MAGNETOMETER_Xaxis = BitConverter.ToInt16(MagnometerValueXBytes, 0) * 0.00014f;
                Measure.MAGNETOMETER_Yaxis = BitConverter.ToInt16(MagnometerValueYBytes, 0) * 0.00014f;
                Measure.MOTOR_ROTATION = trameSolo[20] * 256 + trameSolo[21];
                // Speed and distance are in hundredths. Bytes 0x01 0x2C give 300, which is 3.00.
                Measure.VITESSE = (trameSolo[22] * 256 + trameSolo[23]) / 100.0f;
                Measure.DISTANCE = (trameSolo[24] * 256 + trameSolo[25]) / 100.00f;
                Measure.RGB = trameSolo[26];
                Measure.TENSION = (trameSolo[27] * 256 + trameSolo[28]) / 1000.0f;
                Measure.COURANT = (trameSolo[29] * 256 + trameSolo[30]) / 1000.0f;
                // Temperature is in tenths. 235 gives 23.5.
                Measure.TEMPERATURE = (trameSolo[31] * 256 + trameSolo[32]) * 0.1f;

                ListOfMeasure.Add(Measure);



                AccumulationAccXInter += Measure.ACCELEROMETER_Xaxis;
                AccmulationAccYInter += Measure.ACCELEROMETER_Yaxis;
                AccumulationVitesseInter += Measure.VITESSE;

                // The peak distance and peak time are kept, not the last sample. A sample that
                // reads lower does not reduce them.
                if (Measure.DISTANCE >= DistanceInstant)
                {
                    DistanceInstant = Measure.DISTANCE;

                }

                if (Measure.INSTANT_TIME >= TimeMax)
                {
                    TimeMax = Measure.INSTANT_TIME;

                }

                // Plot coordinates are normalised. Time is converted to ms and divided by
                // MaxDuration, and speed is multiplied by 100 and divided by MaxSpeed. With
                // MaxDuration 5000, a sample at 2.5 s gives x = 0.5.
                AllPointsCarto.Add(new Vector2((Measure.INSTANT_TIME * 1000) / TakeConfiguration.MaxDuration, (Measure.VITESSE * 100) / TakeConfiguration.MaxSpeed));
                Debug.Log("[CEC] unityBM4 ------ vitontime[" + AllPointsCarto.Count + "] " + AllPointsCarto[AllPointsCarto.Count - 1].ToString());

                EnergyInter = EnergyInter + (Measure.TENSION * Measure.COURANT);
            }
            int n = 0;

            // Keys are arrival indices. LissageCourbe sorts by x but keeps these keys, so its
            // neighbours are neighbours by arrival.
            SortedDictionnary = AllPointsCarto.ToDictionary(item => n++, values => values);
            SortedDictionnary = LissageCourbe(SortedDictionnary);


            int j = 0;

            // ListTime is indexed in step with ListSpeed through j, so both lists must have at
            // least as many entries as ListSpeed.
            foreach (float SpeedInst in TakeConfiguration.ListSpeed)
            {

                Debug.Log("speed coeff: " + (float)(SpeedInst / TakeConfiguration.MaxSpeed));
                Debug.Log("Time coeff: " + (float)(TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration));
                // The GameObject created here is replaced by the Instantiate result in every
                // branch where a ratio compares to 0.5. If a ratio is NaN, no branch matches and
                // this empty object is kept.
                GameObject PointG = new GameObject();

                // CORRESPONDANCE DES DIFFERENTS CADRANS POUR COLORIER.

                if (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration > 0.5)
                {
                    if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) > 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3((ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration) - 0.5f)), (ZoneGraph.GetComponent<RectTransform>().rect.height * ((SpeedInst / TakeConfiguration.MaxSpeed) - 0.5f)), 0);
                    }
                    else if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) < 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3((ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration) - 0.5f)), -(ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (SpeedInst / TakeConfiguration.MaxSpeed))), 0);
                    }
                    else if ((float)((SpeedInst / TakeConfiguration.MaxSpeed)) == 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3((ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration - 0.5f)), 0, 0);
                    }




                }
                else if (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration < 0.5f)
                {
                    if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) > 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3(-(ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration))), ZoneGraph.GetComponent<RectTransform>().rect.height * ((SpeedInst / TakeConfiguration.MaxSpeed) - 0.5f), 0);
                    }
                    else if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) < 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3(-(ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration))), -(ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (SpeedInst / TakeConfiguration.MaxSpeed))), 0);
                    }
                    else if ((float)((SpeedInst / TakeConfiguration.MaxSpeed)) == 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3(-(ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration))), 0, 0);
                    }
                }
                else if (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration == 0.5f)
                {
                    if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) > 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3(0, ZoneGraph.GetComponent<RectTransform>().rect.height * ((SpeedInst / TakeConfiguration.MaxSpeed) - 0.5f), 0);
                    }
                    else if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) < 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3(0, -(ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (SpeedInst / TakeConfiguration.MaxSpeed))), 0);
                    }
                    else if ((float)((SpeedInst / TakeConfiguration.MaxSpeed)) == 0.5f)
                    {
                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                        PointG.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }


                // Points are named Z1, Z2, … in profile order. The prefab must have a Text child.
                PointG.name = "Z" + (j + 1);
                PointG.GetComponentInChildren<Text>().text = "Z" + (j + 1);
                Debug.Log("BM ABCX SetRead created point -------- Z" + (j + 1));



                ActualsPointsAddedCarto.Add(PointG.GetComponent<RectTransform>());



                j++;

            }

            // All created points, plus Origin, are recorded so the next race can destroy them.
            foreach (RectTransform RectPoints in ActualsPointsAddedCarto)
            {
                PrecedantPT.Add(RectPoints.gameObject);
            }
            List<Vector2> listconnection = new List<Vector2>();
            Debug.Log("[CEC] unityBM1 --- Nb Points Liste Carto : " + ActualsPointsAddedCarto.Count);
            foreach (RectTransform RectPoints in ActualsPointsAddedCarto)
            {
                var pos = new Vector2(RectPoints.transform.localPosition.x, RectPoints.transform.localPosition.y);
                listconnection.Add(pos);
                Debug.Log("[CEC] unityBM1 --- Point graphe : ( " + pos.x + " ; " + pos.y + " )");
            }
            Debug.Log("BM ABC1  listconnection count : " + listconnection.Count);

            GraphconnectConstruct.Points = listconnection.ToArray();
            Debug.Log("BM ABC1  GraphconnectConstruct.Points : " + GraphconnectConstruct.Points.Length);
            GraphConstructor.m_points = SortedDictionnary.Values.ToArray();

            // The colour channels are given as 0-255 values divided into Unity's 0..1 range.
            GraphConstructor.color = new Color(47.03f / 255f, 213f / 255f, 254f / 255f);


            EndingTime = TimeMax;
            float Interval = (float)0.02;
            // Each sample is weighted by 0.02, which matches the periodicity of 20 sent in the
            // config. For example, 50 samples at 12 V and 1 A give 600 × 0.02 = 12.
            Econso = EnergyInter * Interval;
            // These are float divisions, so an empty Stockage_MesureONERace yields NaN averages
            // rather than an exception.
            AccMoyX = AccumulationAccXInter / Stockage_MesureONERace.Count;
            AccMoyY = AccmulationAccYInter / Stockage_MesureONERace.Count;
            Vmoy = AccumulationVitesseInter / Stockage_MesureONERace.Count;

            WrittingResult.ValueSet(EndingTime, Vmoy, AccMoyX, AccMoyY, DistanceInstant, Econso);


            CurrentlyReceivingTrameMesure = false;

            // ----------------  SAVING  -----------------//

            SavingResult savingelementInter = new SavingResult();
            savingelementInter.Name = RecupINFOcourse.GetNameCourse();
            savingelementInter.ListMeasure.AddRange(ListOfMeasure);

            //String sauvegarde
            SaverScript.savingDataForNextSession(savingelementInter.Name, savingelementInter.ListMeasure);

            // The per-race buffers are replaced, not cleared, so the saved list built from
            // ListOfMeasure is not affected.
            TrameMesure = new List<string>();

            Stockage_MesureONERace = new List<byte[]>();


            finish = true;
            CounterOfreceivedTrame = 0;

            qRcode.recupBat();
            TrameMesureSent = false;
            Tester.Call("Logger", 1000);

            // The end of the race is acknowledged to the motor card with F0.
            StartCoroutine(WriteOnDeviceTRAMEMESURE2());

            Debug.Log("BM SetRead ABCX Fin de la partietraitementrésultats");

            if (finish == false)
            {
                CounterOfreceivedTrame = CounterOfreceivedTrame + 1;
            }

        }

        // Clearing CounterLoopRead lets the next "a3..40" notification start a new frame.
        CounterLoopRead = 0;

        Isrunning = false;

    }


    public IEnumerator WaitForEndOfTest()
    {
        yield return new WaitForSecondsRealtime(10);

        WriteAskStopTest();
    }



    public byte[] ConvertHexStringToByteArray(string hexString)
    {
        // Each byte needs two hex characters, so an odd-length string throws before any parsing
        // happens.
        if (hexString.Length % 2 != 0)
        {
            throw new ArgumentException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "The binary key cannot have an odd number of digits: {0}", hexString));
        }
        byte[] HexAsBytes = new byte[hexString.Length / 2];
        for (int index = 0; index < HexAsBytes.Length; index++)
        {
            string byteValue = hexString.Substring(index * 2, 2);
            // The invariant culture makes parsing independent of the device locale.
            HexAsBytes[index] = byte.Parse(byteValue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
        }

        return HexAsBytes;
    }

    // Use this for initialization
    void Start()
    {
        _ = Input.location.isEnabledByUser;

    }



    #region ConnectionMotor

    // try the connection to the engine
    public void tryConnect()
    {
        GetDevices = false;

        if (testerCreated == false)
        {
            // The Java helper is created only once per connection. Disconnect clears testerCreated
            // so the next tryConnect builds a new one.
            Tester = new AndroidJavaObject("com.brirelix.librarybluetooth.BluetoothLEHelper");

            Debug.Log("BM : tryConnect : Tester created : " + (Tester == null ? "NULL" : Tester.ToString()));
            using (AndroidJavaClass androidClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject _Activity = androidClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                try
                {
                    /* Call the constructor of a java class */
                    Tester.Call("BluetoothLEHelper", _Activity);
                    testerCreated = true;
                    Debug.Log("BM : tryConnect : called BLEHelper constructor");
                }
                catch (Exception e)
                {
                    Debug.Log("BM : tryConnect : failure generating Activity:" + e);
                }
            }
        }
        // Scanning waits until Bluetooth is reported as activated, then starts the LE scan.
        StartCoroutine(Scanning(Tester));
    }

    //Disconnection to the device
    public void Disconnect()
    {
        try
        {
            Debug.Log("BM : Disconnect : Before calling Tester... in try");
            Tester.Call("disconnect");
            Debug.Log("BM : Disconnect : After calling Tester... in try");
        }
        catch
        {
            Debug.LogError("BM : Disconnect : ERROR : Tester NULLified");
        }

        // AskedDisconnection is set to true after the Java call, even when that call throws.
        AskedDisconnection = true;
        Debug.Log("BM : Disconnect : 1...");
        MessageAlertDisplayed = false;
        Debug.Log("BM : Disconnect : 2...");
        BleMacAdressRetour.text = "Connexion Moteur";
        Debug.Log("BM : Disconnect : 3...");
        DisconnectButton.SetActive(false);
        Debug.Log("BM : Disconnect : 4...");

        testerCreated = false;
        Debug.Log("BM : Disconnect : 5...");
        qRcode.stoprecupBat();
        Debug.Log("BM : Disconnect : 6...");
        Tester?.Dispose();
        Debug.Log("BM : Disconnect : 7...");
        listMACAdresses.Clear();
        Debug.Log("BM : Disconnect : 8...");
        // BluetoothConnected is cleared here, on the explicit disconnect path.
        AppState.Instance.BluetoothConnected = false; // SEULEMENT EN CAS DE DÉCONNEXION VOLONTAIRE (DÉCONNXION BTN)
        Debug.Log("BM : Disconnect : 9...");
    }

    // Reset all parameter of bluetooth management video
    private void Reset()
    {
        _connected = false;
        _timeout = 0f;
        _state = States.None;
        DeviceName = null;
        _foundButtonUUID = false;
        _foundLedUUID = false;
        _rssi = 0;
    }

    // Launch the connection process
    void StartProcess()
    {
        BluetoothLEHardwareInterface.Initialize(true, false, () =>
        {

            SetState(States.Scan, 0.1f);
        }, (error) =>
        {

            Debug.Log("Error during initialize: " + error);
        });
    }



    //Setting the state of the bluetooth manager
    void SetState(States newState, float timeout)
    {
        _state = newState;
        _timeout = timeout;
    }


    // Scan the actual bluetooth device available in the unity context
    public IEnumerator Scanning(AndroidJavaObject Tester)
    {
        //Scanning bluetooth devices
        yield return new WaitUntil(() => Tester.Call<bool>("CheckActivated"));
        state = Tester.Call<bool>("CheckActivated");
        Debug.Log("BMX : Scanning, bluetooth activated : " + state);
        Tester.Call("scanLeDevice", state);
    }

    //method for connecting to chosen engine on device
    public void connect(string Value)
    {
        try
        {
            Debug.Log("go1 : Unity : Value recherche Liste Mac : <" + Value + ">");
            Debug.Log("go1 : Unity : Liste Mac : ");
            foreach (var address in listMACAdresses)
            {
                Debug.Log("---- <" + address + ">");
            }
            // The device is chosen by its index in the scanned MAC list, matched on a substring of
            // Value. No match gives an index of -1.
            Tester.Call("connectViaUnity", listMACAdresses.FindIndex(Mac => Mac.Contains(Value)));

            PrecedentDevice = Value;
   
            DisconnectButton.SetActive(true);

            MessageAlertDisplayed = false;
            AskedDisconnection = false;
        }
        catch
        {
        }
    }

    public IEnumerator SetNotifReconnection()
    {
        // A connection state of 1 means connected, the same meaning StateOfconnection uses.
        yield return new WaitUntil(() => Tester.Get<int>("mConnectionState") == 1);
        Debug.Log("Reconnection attempt, go Notif");
        SetNotif();
    }

    // for allowing the receiving PCE (in CMD_TRAMETEST) of the engine (only from app to app, from app to outlist, it is automatic)
    public void Reconnect()
    {
        Debug.Log("BMX : Reconnect : PrecedentDevice : " + PrecedentDevice);
            if(PrecedentDevice != "")
        {
            // The QR manager's connection polling loop is stopped before the reconnect and started
            // again afterwards.
            qRcode.StopCoroutine("Loop");
            
            Debug.Log("BMX : Reconnect 1");
            Disconnect();
            Debug.Log("BMX : Reconnect 2");
            tryConnect();
            Debug.Log("BMX : Reconnect 3");

            qRcode.StartCoroutine("Loop");
            Debug.Log("BMX : Reconnect 4");
            // The reconnect is done as two timed steps: connect to PrecedentDevice after 2 s, then
            // enable notifications 2 s later.
            StartCoroutine(SimulateScanPreviousQREngine());

            Debug.Log("BM : Reconnection attempt to: " + PrecedentDevice);
        }
    }

    // handle when disconnecting bluetooth with the tag in main scene
    public IEnumerator SimulateScanPreviousQREngine()
    {
        Debug.Log("BMX : Reconnect 5 SimulateScanPreviousQREngine");
        yield return new WaitForSeconds(2);
        connect(PrecedentDevice);
        Debug.Log("BMX : Reconnect 6 SimulateScanPreviousQREngine");
        StartCoroutine(WaitBeforeSetNotif());
        Debug.Log("BMX : Reconnect 7 SimulateScanPreviousQREngine");
    }

    public IEnumerator WaitBeforeSetNotif()
    {
        Debug.Log("BMX : Reconnect 8 WaitBeforeSetNotif");
        yield return new WaitForSeconds(2);
        Debug.Log("BMX : Reconnect 9 WaitBeforeSetNotif");
        SetNotif();
        Debug.Log("BMX : Reconnect 10 WaitBeforeSetNotif");
    }

    //method for setting notifications on device
    public void SetNotif()
    {
        try
        {
            Tester.Call("UnitySetNotif");
            qRcode.recupBat();
        }
       catch
        {
        }
    }


    public void Update()
    {
    }
    #endregion

    #region RECUPERATION TRAME
    // whether two id are equal
    bool IsEqual(string uuid1, string uuid2)
    {
        // A 4-character UUID is a 16-bit short form. It is expanded to the Bluetooth base UUID
        // before comparing, and the comparison ignores case.
        if (uuid1.Length == 4) uuid1 = FullUUID(uuid1);
        if (uuid2.Length == 4) uuid2 = FullUUID(uuid2);



        return (uuid1.ToUpper().Equals(uuid2.ToUpper()));
    }

    // receive Id from characteristic by bluetooth
    string FullUUID(string uuid)
    {
        string fullUUID = uuid;
        if (fullUUID.Length == 4)
            fullUUID = "0000" + uuid + "-0000-1000-8000-00805f9b34fb";

        return fullUUID;
    }

    // sending byte receive from motor card 
    void SendBytes(byte[] value)
    {
        Debug.Log("unity sendbytes::" + value);


        BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, ServiceUUID, LedUUID, value, value.Length, true, (characteristicUUID) =>
        {
            BluetoothLEHardwareInterface.Log("unity message::" + value);
            BluetoothLEHardwareInterface.Log("Write Succeeded");
        });
    }

    //method for receiving the trames sent by the motor card
    public void setRead(string Value)
    {
        byte[] ValueToTest;

        //the motor card acknowledged the carto (f0)
        if (Value[0] == 'f' && Value[1] == '0')
        {
            if (WaitingForResponseCartoReceived == true)
            {
                WaitingForResponseCartoReceived = false;
                CartoReceivedByEngine = true;
            }

            Debug.Log("BM setRead f0 received");
        }

        //setter for the port test of the engine currently used to check :
        //-KPI (battery, ...) speed, racer's rpm, position of the engine in the floor and reference point drawn in the floor.
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '1' && Value[9] == '0')
        {

            if (ModeAvanceNotif)
            {
                Tester.Call("NotifReceive");
            }

            //chabge the byte value of the trame to float
            DimensionTrameTest = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            //convert the string to byte
            ValueToTest = ConvertHexStringToByteArray(Value);
            //initialize a list for byte trame receive by the engine.
            List<byte> NowTryParse = new List<byte>();
            NowTryParse.AddRange(ValueToTest);

            if (Trame_ENVOIE.VerifCRC(NowTryParse.ToArray()))
            {
                StartCoroutine(WriteOnDeviceTRAMEMESURE2());

                //deleting the first  5 headers of the trame (a3xxyyPP)
                NowTryParse.RemoveRange(0, 5);
                //deleting the trails 3 of the CRC Array and the simulated byte 0x20
                NowTryParse.RemoveRange(NowTryParse.Count - 3, 3);

                //initialisation of array of byte value on the trame received from the engine 1
                List<byte[]> ListOneMesure = new List<byte[]>();
                ListOneMesure.Add(NowTryParse.ToArray());

                //for each array of this list, following as the OPEC algorithm : 
                foreach (byte[] trameSolo in ListOneMesure)
                {
                    //Versiopn logiciel embarqué
                    VersionSoftwareCarteMere.text = trameSolo[2] + "."+ trameSolo[3] + ",HW:"+ trameSolo[0] + "." + trameSolo[1];
                    
                    // Battery voltage comes from payload bytes 20-21, big-endian, in thousandths.
                    // 11500 gives 11.5 V.
                    BatteryChargeFloat = (float)((trameSolo[20] * 256) + trameSolo[21]) / 1000f;

                    // The scale runs from MinBattery to MaxBattery. With the defaults, 11.5 V gives
                    // (11.5 - 10) / 2 = 0.75, shown as 75%.
                    float LevelForSlider = ((BatteryChargeFloat - MinBattery) / (MaxBattery - MinBattery));

                    // Values outside 0..1 are clamped for display. Values below 0 show 0% and
                    // values above 1 show 100%.
                    if(LevelForSlider <= 1 && LevelForSlider >= 0)
                    {
                        BatteryChargeSlider.value = LevelForSlider;
                        BatteryCharge.text = Mathf.RoundToInt((LevelForSlider) * 100).ToString() + "%";
                    }
                    else if(LevelForSlider < 0 )
                    {
                        BatteryChargeSlider.value = 0;
                        BatteryCharge.text = 0.ToString() + "%";
                    }
                    else
                    {
                        BatteryChargeSlider.value = 1;
                        BatteryCharge.text = 100.ToString() + "%";
                    }

                    //Pop-up de niveau faible batterie :
                    if (Mathf.RoundToInt((LevelForSlider) * 100) <= 10 && MessageAlertDisplayed == false)
                    {
                        PanelAlertLowBattery.SetActive(true);
                        MessageAlertDisplayed = true;
                    }
                }
            }
        }



        //Setter for port test of the engine currently used to check :
        //-KPI (battery, ...) speed, racer's rpm, position of the engine in the floor and reference point drawn in the floor.
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '5' && Value[9] == '0')
        {

            qRcode.stoprecupBat();
            Tester.Call("NotifReceive");
            //chabge the byte value of the trame to float
            DimensionTrameTest = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            //convert the string to byte
            ValueToTest = ConvertHexStringToByteArray(Value);
            //initialize a list for byte trame receive by the engine.
            List<byte> NowTryParse = new List<byte>();
            NowTryParse.AddRange(ValueToTest);

            if (Trame_ENVOIE.VerifCRC(NowTryParse.ToArray()))
            {
                StartCoroutine(WriteOnDeviceTRAMEMESURE2());

                //deleting the first  5 headers of the trame (a3xxyyPP)
                NowTryParse.RemoveRange(0, 5);
                //deleting the trails 3 of the CRC Array and the simulated byte 0x20
                NowTryParse.RemoveRange(NowTryParse.Count - 3, 3);

                //initialisation of array of byte value on the trame received from the engine 1
                List<byte[]> ListOneMesure = new List<byte[]>();
                ListOneMesure.Add(NowTryParse.ToArray());

                //for each array of this list, following as the OPEC algorithm : 
                foreach (byte[] trameSolo in ListOneMesure)
                {
                    TRAME_TEST.TEST_FORMAT = trameSolo[0];
                    // Test voltage uses byte 1 as the high byte and byte 2 as the low byte, in
                    // thousandths, rounded to 2 decimals. Bytes 1 = 0x2E and 2 = 0xE0 give 12000,
                    // so 12.00.
                    TRAME_TEST.TENSION = (float)Math.Round((trameSolo[2] + 256 * trameSolo[1]) / 1000.0f, 2);
                    byte[] wifiMac = new byte[6];
                    Array.Copy(trameSolo, 3, wifiMac, 0, 6);

                    // BitConverter.ToString joins the six bytes as hex pairs separated by dashes.
                    TRAME_TEST.MAC_ADRESSwifi = BitConverter.ToString(wifiMac);
                    byte[] bluetoothMac = new byte[6];
                    Array.Copy(trameSolo, 9, bluetoothMac, 0, 6);
                    TRAME_TEST.MAC_ADRESSbluetooth = BitConverter.ToString(bluetoothMac);

                    TRAME_TEST.ID_ACCELERO_ADXL344 = trameSolo[15];

                    if (trameSolo[16] == 0)
                    {
                        TRAME_TEST.EEPROM_STATE = "Absent";
                    }
                    else
                    {
                        TRAME_TEST.EEPROM_STATE = "Détecté";
                    }
                    if (trameSolo[25] == 0)
                    {
                        TRAME_TEST.STATE_IO_EXPANDER = "Absent";
                    }
                    else
                    {
                        TRAME_TEST.STATE_IO_EXPANDER = "Détecté";
                    }
                    // The LSM chip counts as present only when byte 26 equals 104. Any other value
                    // shows "Absent".
                    if (trameSolo[26] == 104)
                    {
                        TRAME_TEST.ID_ACCELERO_LSM9D = "Détecté";
                    }
                    else
                    {
                        TRAME_TEST.ID_ACCELERO_LSM9D = "Absent";
                    }

                    byte[] attinyVersion = new byte[4];
                    Array.Copy(trameSolo, 27, attinyVersion, 0, 4);
                    TRAME_TEST.HW_SW_VERSIONATTINY = "HW:" + attinyVersion[0] + "." + attinyVersion[1] + ", SW:" + attinyVersion[2] + "." + attinyVersion[3];
                    // Temperature is in tenths and current in thousandths. 250 gives 25.0 and 1500
                    // gives 1.500.
                    TRAME_TEST.TEMPERATURE_SENSOR = (trameSolo[39] * 256 + trameSolo[40]) * 0.1f;
                    TRAME_TEST.ACTUAL_CURRENT = (trameSolo[41] * 256 + trameSolo[42]) * 0.001f;
                    byte[] stm32Version = new byte[4];
                    Array.Copy(trameSolo, 43, stm32Version, 0, 4);
                    TRAME_TEST.STM32_VERSION = "HW:" + stm32Version[0] + "." + stm32Version[1] + ", SW:" + stm32Version[2] + "." + stm32Version[3];
                    if (trameSolo[47] == 0)
                    {
                        TRAME_TEST.MOTOR_STATE = "Absent";
                    }
                    else
                    {
                        TRAME_TEST.MOTOR_STATE = "Détecté";
                    }

                }

                //Tension		
                Tension.text = TRAME_TEST.TENSION.ToString("0.00") + "";
                //Mac Address WIFI
                MACADRESSWifi.text = TRAME_TEST.MAC_ADRESSwifi + "";
                //Mac Address BLE
                MACADRESSBluetooth.text = TRAME_TEST.MAC_ADRESSbluetooth + "";
                //ID ACCELERO ADXL
                if (TRAME_TEST.ID_ACCELERO_ADXL344 == 230)
                {
                    ID_ADXL.text = "Detecté";
                }
                else
                {
                    ID_ADXL.text = "Absent";
                }
                //EEPROM state
                Etat_EEPROM.text = TRAME_TEST.EEPROM_STATE;
                //IO expander state
                Etat_IO_EXPANDER.text = TRAME_TEST.STATE_IO_EXPANDER;
                //Version LSM 9D
                ID_LSM9D.text = TRAME_TEST.ID_ACCELERO_LSM9D + "";
                //Version HW and ID SW 
                VersionHWSW.text = TRAME_TEST.HW_SW_VERSIONATTINY + "";
                //Température
                Capteur_Temp.text = TRAME_TEST.TEMPERATURE_SENSOR + "";
                //Value of current consumption
                Courant.text = TRAME_TEST.ACTUAL_CURRENT.ToString("0.000") + "";
                //Version of the software on the motor
                Version_STM32.text = TRAME_TEST.STM32_VERSION + "";
                //State of the software Master on the Motor
                Etat_Moteur.text = TRAME_TEST.MOTOR_STATE;
                //Number Series
                Numero_Serie.text = qRcode.SystecCote;


                qRcode.recupBat();

            }
            else
            {
                StartCoroutine(WriteOnDeviceTRAMEMESURENOK2());
            }



        }



        //Setter for the race report (bilan) of the engine
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '4' && Value[9] == '2')
        {
            if (PrecedentDevice != "")
            {
                AskedDisconnection = false;
            }
            if (ModeAvanceNotif)
            {
                Tester.Call("NotifReceive");
            }

            //setter for the value of the port to assure that we get the same dimension of the trame following the algorithm.
            DimensionTrameTest = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            //setter for converting the string received with additional byte to byte.
            ValueToTest = ConvertHexStringToByteArray(Value);

            List<byte> NowTryParse = new List<byte>();
            NowTryParse.AddRange(ValueToTest);

            if (Trame_ENVOIE.VerifCRC(NowTryParse.ToArray()))
            {

                //Starting the auth communication for asking  us a new measurement
                StartCoroutine(WriteOnDeviceTRAMEMESURE2());

                //deleting the first  5 headers of the trame (a3xxyyPP)
                NowTryParse.RemoveRange(0, 5);


                //deleting the trails 3 of the CRC Array and the simulated byte 0x20
                NowTryParse.RemoveRange(NowTryParse.Count - 3, 3);

                // The race report payload holds big-endian pairs: time in ms (bytes 0-1), distance
                // in hundredths (2-3), average speed in hundredths (4-5), current (8-9) and power
                // in tenths (10-11). Bytes 6-7 are not read.
                Timer = (float)(NowTryParse[0] * 256 + NowTryParse[1]) / 1000.0f;
                Distance = (float)(NowTryParse[2] * 256 + NowTryParse[3]) / 100.0f;
                VitMoy = (float)(NowTryParse[4] * 256 + NowTryParse[5]) / 100.0f;
                ConsoCourant = (float)(NowTryParse[8] * 256 + NowTryParse[9]);
                Pconso = (float)(NowTryParse[10] * 256 + NowTryParse[11]) / 10.0f;

                float Econso2 = Pconso;
                // Start and stop codes outside the listed values leave TypeDepart and TypeArret
                // with whatever they held before.
                if (NowTryParse[12] == 1)
                {
                    TypeDepart = "Depart Immédiat";
                }
                else if (NowTryParse[12] == 2)
                {
                    TypeDepart = "Depart instant programmé";
                }
                if (NowTryParse[13] == 1)
                {
                    TypeArret = "Fin de zone";
                }
                else if (NowTryParse[13] == 2)
                {
                    TypeArret = "Ligne d'arrivée";
                }
                else if (NowTryParse[13] == 3)
                {
                    TypeArret = "Arrêt immédiat";
                }
                else if (NowTryParse[13] == 4)
                {
                    TypeArret = "Distance maximum";
                }
                else if (NowTryParse[13] == 5)
                {
                    TypeArret = "Temps maximum";
                }

                WrittingResult.RapidValueSet(Timer, VitMoy, Distance, Econso2, TypeArret, NowTryParse[13]);

                // After the report is shown, the measurement frame (command 0x40) is requested
                // right away.
                WriteOnDeviceTRAMESMESURE();

            }
        }


        //method for receiving the main trame of the engine and reshaping it following the algorithm.
        bool openingChunk = false;

        //Setter for sending an immediate start motor card
        finish = false;
        // This is the first chunk of a measurement frame. It is accepted only while no frame is
        // being assembled (CounterLoopRead == 0). Later notifications are treated as continuation
        // chunks and appended below.
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '4' && Value[9] == '0' && CounterLoopRead == 0)
        {
            CurrentlyReceivingTrameMesure = true;
            qRcode.stoprecupBat();
            if (ModeAvanceNotif)
            {
                Tester.Call("NotifReceive");
            }
            CounterLoopRead = CounterLoopRead + 1;

            // Hex characters 4..7 are the big-endian length field (bytes 2-3). Adding 7 gives the
            // expected total byte count, so "0021" is 33 + 7 = 40 bytes.
            Dimension = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            TrameMesure.Add(Value);
            openingChunk = true;

        }

        if (CounterLoopRead > 0 && openingChunk == false)
        {
            Tester.Call("Logger", 5);

            TrameMesure[CounterOfreceivedTrame] += Value;



            ValueToTest = ConvertHexStringToByteArray(TrameMesure[CounterOfreceivedTrame]);


            // The CRC is checked only once the assembled hex string holds at least Dimension
            // bytes. Shorter frames wait for more chunks.
            if (ValueToTest.Length >= Dimension)
            {
                List<byte> NowTryParse = new List<byte>();
                NowTryParse.AddRange(ValueToTest);
                if (Trame_ENVOIE.VerifCRC(NowTryParse.ToArray()))
                {
                    //deleting the first  5 headers of the trame (a3xxyyPP)
                    NowTryParse.RemoveRange(0, 5);
                    //deleting the trails 3 of the CRC Array and the simulated byte 0x20
                    NowTryParse.RemoveRange(NowTryParse.Count - 3, 3);

                    List<byte[]> ListOneMesure = new List<byte[]>();
                    // Each sample is exactly 33 bytes (indices 0..32 in the decoding below).
                    // Integer division drops a partial tail, so 70 payload bytes give 2 samples
                    // and the last 4 bytes are ignored.
                    float blockCount = (float)(NowTryParse.Count / 33);
                    int block = 0;

                    for (block = 0; block < blockCount; block++)
                    {
                        List<byte> localBuffer = new List<byte>();;
                        localBuffer.AddRange(NowTryParse.GetRange(block * 33, 33));
                        ListOneMesure.Add(localBuffer.ToArray());

                        // A measure number of 0 in any block after the first marks the end of the
                        // race. Block 0 is always stored, even when its number is 0, and every
                        // block with a non-zero number is stored.
                        if ((localBuffer[0] * 256 + localBuffer[1]) != 0 || block == 0)
                        {
                            // ForceReceptionResultat restarts on every stored block, so it
                            // processes the race only after 5 s with no new block while
                            // CurrentlyReceivingTrameMesure is still true.
                            StopCoroutine("ForceReceptionResultat");
                            StartCoroutine("ForceReceptionResultat");

                            Stockage_MesureONERace.Add(localBuffer.ToArray());
                            Tester.Call("Logger", (localBuffer[0] * 256 + localBuffer[1]));
                        }
                        else
                        {
                            Tester.Call("Logger", 2);

                            if (PrecedantPT.Count > 0)
                            {
                                Debug.Log("BM ABCrm SetRead Destroy part // PrecedantPT count : " + PrecedantPT.Count);
                                foreach (GameObject point in PrecedantPT)
                                {
                                    Debug.Log("BM ABCrm SetRead Destroy part // PrecedantPT contains : " + point.name);
                                }
                                for (int z = 0; z < PrecedantPT.Count; z++)
                                {
                                    if (PrecedantPT[z].name.Equals("Origin"))
                                    {
                                        Debug.Log("BM ABCrm SetRead Found Origin : " + PrecedantPT[z].name);
                                        PrecedantPT.RemoveAt(z);
                                        z--;
                                    }
                                    else
                                    {
                                        Debug.Log("BM ABCrm SetRead Destroying : " + PrecedantPT[z].name);
                                        Destroy(PrecedantPT[z]);
                                        PrecedantPT.RemoveAt(z);
                                        z--;
                                    }
                                }
                            }

                            float AccumulationAccXInter = 0;
                            float AccmulationAccYInter = 0;
                            float AccumulationVitesseInter = 0;
                            float DistanceInstant = 0f;
                            float TimeMax = 0f;
                            float EnergyInter = 0;

                            List<Mesure> ListOfMeasure = new List<Mesure>();
                            List<Vector2> AllPointsCarto = new List<Vector2>();
                            List<RectTransform> ActualsPointsAddedCarto = new List<RectTransform>();
                            Dictionary<int, Vector2> SortedDictionnary = new Dictionary<int, Vector2>();

                            ActualsPointsAddedCarto.Add(Origin);
                            foreach (byte[] trameSolo in Stockage_MesureONERace)
                            {
                                byte[] AccelerometerValueXBytes =
                                      {
                                            trameSolo[4],
                                            trameSolo[5]
                                        };
                                byte[] AccelerometerValueYBytes =
                                      {
                                            trameSolo[6],
                                            trameSolo[7]
                                        };
                                byte[] AccelerometerValueZBytes =
                                      {
                                            trameSolo[8],
                                            trameSolo[9]
                                        };
                                byte[] GyroscopeValueXBytes =
                                      {
                                            trameSolo[10],
                                            trameSolo[11]
                                        };
                                byte[] GyroscopeValueYBytes =
                                      {
                                            trameSolo[12],
                                            trameSolo[13]
                                        };
                                byte[] GyroscopeValueZBytes =
                                      {
                                            trameSolo[14],
                                            trameSolo[15]
                                        };
                                byte[] MagnometerValueXBytes =
                                      {
                                            trameSolo[16],
                                            trameSolo[17]
                                        };
                                byte[] MagnometerValueYBytes =
                                      {
                                            trameSolo[18],
                                            trameSolo[19]
                                        };

                                Mesure Measure = new Mesure();

                                Measure.MEASURE_NUMBER = trameSolo[0] * 256 + trameSolo[1];
                                Measure.INSTANT_TIME = (trameSolo[2] * 256 + trameSolo[3]) / 1000.0f;
                                Measure.ACCELEROMETER_Xaxis = BitConverter.ToInt16(AccelerometerValueXBytes, 0) * 0.000061035156f;
                                Measure.ACCELEROMETER_Yaxis = BitConverter.ToInt16(AccelerometerValueYBytes, 0) * 0.000061035156f;
                                Measure.ACCELEROMETER_Zaxis = BitConverter.ToInt16(AccelerometerValueZBytes, 0) * 0.000061035156f;
                                Measure.GYROSCOPE_Xaxis = BitConverter.ToInt16(GyroscopeValueXBytes, 0) * 0.00875f;
                                Measure.GYROSCOPE_Yaxis = BitConverter.ToInt16(GyroscopeValueYBytes, 0) * 0.00875f;
                                Measure.GYROSCOPE_Zaxis = BitConverter.ToInt16(GyroscopeValueZBytes, 0) * 0.00875f;
                                Measure.MAGNETOMETER_Xaxis = BitConverter.ToInt16(MagnometerValueXBytes, 0) * 0.00014f;
                                Measure.MAGNETOMETER_Yaxis = BitConverter.ToInt16(MagnometerValueYBytes, 0) * 0.00014f;
                                Measure.MOTOR_ROTATION = trameSolo[20] * 256 + trameSolo[21];
                                Measure.VITESSE = (trameSolo[22] * 256 + trameSolo[23]) / 100.0f;
                                Measure.DISTANCE = (trameSolo[24] * 256 + trameSolo[25]) / 100.00f;
                                Measure.RGB = trameSolo[26];
                                Measure.TENSION = (trameSolo[27] * 256 + trameSolo[28]) / 1000.0f;
                                Measure.COURANT = (trameSolo[29] * 256 + trameSolo[30]) / 1000.0f;
                                Measure.TEMPERATURE = (trameSolo[31] * 256 + trameSolo[32]) * 0.1f;

                                ListOfMeasure.Add(Measure);



                                AccumulationAccXInter += Measure.ACCELEROMETER_Xaxis;
                                AccmulationAccYInter += Measure.ACCELEROMETER_Yaxis;
                                AccumulationVitesseInter += Measure.VITESSE;

                                if (Measure.DISTANCE >= DistanceInstant)
                                {
                                    DistanceInstant = Measure.DISTANCE;

                                }

                                if (Measure.INSTANT_TIME >= TimeMax)
                                {
                                    TimeMax = Measure.INSTANT_TIME;

                                }

                                AllPointsCarto.Add(new Vector2((Measure.INSTANT_TIME * 1000) / TakeConfiguration.MaxDuration, (Measure.VITESSE * 100) / TakeConfiguration.MaxSpeed));
                                Debug.Log("[CEC] unityBM4 ------ vitontime[" + AllPointsCarto.Count + "] " + AllPointsCarto[AllPointsCarto.Count - 1].ToString());

                                EnergyInter = EnergyInter + (Measure.TENSION * Measure.COURANT);
                            }
                            int n = 0;

                            SortedDictionnary = AllPointsCarto.ToDictionary(item => n++, values => values);
                            SortedDictionnary = LissageCourbe(SortedDictionnary);


                            int j = 0;

                            foreach (float SpeedInst in TakeConfiguration.ListSpeed)
                            {

                                Debug.Log("speed coeff: " + (float)(SpeedInst / TakeConfiguration.MaxSpeed));
                                Debug.Log("Time coeff: " + (float)(TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration));
                                GameObject PointG = new GameObject();

                                // CORRESPONDANCE DES DIFFERENTS CADRANS POUR COLORIER.

                                if (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration > 0.5)
                                {
                                    if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) > 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3((ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration) - 0.5f)), (ZoneGraph.GetComponent<RectTransform>().rect.height * ((SpeedInst / TakeConfiguration.MaxSpeed) - 0.5f)), 0);
                                    }
                                    else if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) < 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3((ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration) - 0.5f)), -(ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (SpeedInst / TakeConfiguration.MaxSpeed))), 0);
                                    }
                                    else if ((float)((SpeedInst / TakeConfiguration.MaxSpeed)) == 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3((ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration - 0.5f)), 0, 0);
                                    }




                                }
                                else if (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration < 0.5f)
                                {
                                    if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) > 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3(-(ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration))), ZoneGraph.GetComponent<RectTransform>().rect.height * ((SpeedInst / TakeConfiguration.MaxSpeed) - 0.5f), 0);
                                    }
                                    else if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) < 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3(-(ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration))), -(ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (SpeedInst / TakeConfiguration.MaxSpeed))), 0);
                                    }
                                    else if ((float)((SpeedInst / TakeConfiguration.MaxSpeed)) == 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3(-(ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration))), 0, 0);
                                    }
                                }
                                else if (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration == 0.5f)
                                {
                                    if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) > 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3(0, ZoneGraph.GetComponent<RectTransform>().rect.height * ((SpeedInst / TakeConfiguration.MaxSpeed) - 0.5f), 0);
                                    }
                                    else if ((float)(SpeedInst / TakeConfiguration.MaxSpeed) < 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3(0, -(ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (SpeedInst / TakeConfiguration.MaxSpeed))), 0);
                                    }
                                    else if ((float)((SpeedInst / TakeConfiguration.MaxSpeed)) == 0.5f)
                                    {
                                        PointG = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[j] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (SpeedInst / TakeConfiguration.MaxSpeed), 0), ZoneGraph.transform.rotation, ZoneGraph.transform);

                                        PointG.transform.localPosition = new Vector3(0, 0, 0);
                                    }
                                }


                                PointG.name = "Z" + (j + 1);
                                PointG.GetComponentInChildren<Text>().text = "Z" + (j + 1);
                                Debug.Log("BM ABCX SetRead created point -------- Z" + (j + 1));



                                ActualsPointsAddedCarto.Add(PointG.GetComponent<RectTransform>());



                                j++;

                            }

                            foreach (RectTransform RectPoints in ActualsPointsAddedCarto)
                            {
                                PrecedantPT.Add(RectPoints.gameObject);
                            }
                            List<Vector2> listconnection = new List<Vector2>();
                            Debug.Log("[CEC] unityBM2 --- Nb Points Liste Carto : " + ActualsPointsAddedCarto.Count);
                            foreach (RectTransform RectPoints in ActualsPointsAddedCarto)
                            {
                                var pos = new Vector2(RectPoints.transform.localPosition.x, RectPoints.transform.localPosition.y);
                                listconnection.Add(pos);
                                Debug.Log("[CEC] unityBM2 --- Point graphe : ( " + pos.x + " ; " + pos.y + " )");
                            }
                            Debug.Log("BM ABC2  listconnection count (dont Origin) : " + listconnection.Count);

                            GraphconnectConstruct.Points = listconnection.ToArray();
                            Debug.Log("BM ABC2  GraphconnectConstruct.Points : " + GraphconnectConstruct.Points.Length);
                            GraphConstructor.m_points = SortedDictionnary.Values.ToArray();

                            GraphConstructor.color = new Color(47.03f / 255f, 213f / 255f, 254f / 255f);

                            Debug.Log("[CEC] unityBM42 ---- GraphConstructor nb points : " + GraphConstructor.m_points.Length);
                            Debug.Log("[CEC] unityBM42 ---- GraphConstructor minWidth : " + GraphConstructor.minWidth);
                            Debug.Log("[CEC] unityBM42 ---- GraphConstructor minHeight : " + GraphConstructor.minHeight);
                            Debug.Log("[CEC] unityBM42 ---- GraphConstructor resolution : " + GraphConstructor.Resoloution);

                            EndingTime = TimeMax;
                            float Interval = (float)0.02;
                            Econso = EnergyInter * Interval;
                            AccMoyX = AccumulationAccXInter / Stockage_MesureONERace.Count;
                            AccMoyY = AccmulationAccYInter / Stockage_MesureONERace.Count;
                            Vmoy = AccumulationVitesseInter / Stockage_MesureONERace.Count;

                            WrittingResult.ValueSet(EndingTime, Vmoy, AccMoyX, AccMoyY, DistanceInstant, Econso);


                            CurrentlyReceivingTrameMesure = false;

                            // ----------------  SAVING  -----------------//

                            SavingResult savingelementInter = new SavingResult();
                            savingelementInter.Name = RecupINFOcourse.GetNameCourse();
                            savingelementInter.ListMeasure.AddRange(ListOfMeasure);

                            //String sauvegarde
                            SaverScript.savingDataForNextSession(savingelementInter.Name, savingelementInter.ListMeasure);

                            TrameMesure = new List<string>();

                            Stockage_MesureONERace = new List<byte[]>();


                            finish = true;
                            CounterOfreceivedTrame = 0;

                            qRcode.recupBat();
                            TrameMesureSent = false;
                            Tester.Call("Logger", 1000);

                            StartCoroutine(WriteOnDeviceTRAMEMESURE2());
                        }
                    }
                    Tester.Call("Logger", 1);

                    //Starting the auth communication for asking  us a new measurement
                    StartCoroutine(WriteOnDeviceTRAMEMESURE2());

                    // The frame index advances only while the race is not finished. Finishing
                    // resets it to 0 and replaces TrameMesure with a new list.
                    if (finish == false)
                    {
                        CounterOfreceivedTrame = CounterOfreceivedTrame + 1;
                    }
                    CounterLoopRead = 0;
                }
                else
                {
                    // On a CRC mismatch the received and computed CRC bytes are shown in
                    // Container, the frame is dropped so that the resent one starts afresh, and
                    // the negative acknowledgement F1 is sent.
                    GameObject BoutonCrc = new GameObject();
                    Text ShowCrc = Instantiate(TextPrefab, Container.transform).GetComponent<Text>();
                    ShowCrc.text = "not the good CrC:" + Trame_ENVOIE.ucCrcHigh + "!=" + NowTryParse[NowTryParse.Count - 3] + ", " + Trame_ENVOIE.ucCrcLow + "!=" + NowTryParse[NowTryParse.Count - 2];
                    TrameMesure.RemoveAt(CounterOfreceivedTrame);
                    CounterLoopRead = 0;

                    StartCoroutine(WriteOnDeviceTRAMEMESURENOK2());
                }

            }
            //allow the loop or not for the dimension value (no auth) could be suppress.
            openingChunk = false;
        }
    }
    #endregion

    #region ECRITURE TRAME

    //initiates and test the value of the different variables available in the CMD_TRAMETEST.
    public void ResetTestDisplayValues()
    {
        VersionSoftwareCarteMere.text = "---";
        Etat_EEPROM.text = "---";
        Etat_IO_EXPANDER.text = "---";
        ID_LSM9D.text = "---";
        VersionHWSW.text = "---";
        Capteur_Temp.text = "---";
        Courant.text = "---";
        Version_STM32.text = "---";
        Etat_Moteur.text = "---";
        Numero_Serie.text = "---";
        Tension.text = "---";
        MACADRESSWifi.text = "---";
        MACADRESSBluetooth.text = "---";
        ID_ADXL.text = "---";
    }



    //Method for sending trame asking info of the engine
    public void WriteAskInfo()
    {
        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { };

        //notif enabling
        if (ModeAvanceNotif)
        {
            Tester.Call("NotifSend");
        }

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x10, PARAM);

        //Send to the unity context the trame just generated.
        int ui_retvalue = Tester.Call<byte>("writeUnityByte", test);
    }


    //Method for asking specific trame for test mode.
    public void WriteAskForTest()
    {
        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { 0x01 };
        //notif enabling
        Tester.Call("NotifSend");

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x50, PARAM);

        //Send to the unity context the trame just generated.
        int ui_retvalue = Tester.Call<byte>("writeUnityByte", test);

        StartCoroutine(WaitForEndOfTest());

    }


    //Method for telling the engine to stop sending data periodically.
    public void WriteAskStopTest()
    {
        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { 0x02 };
        //notif enabling
        Tester.Call("NotifSend");

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x50, PARAM);

        //Send to the unity context the trame just generated.
        int ui_retvalue = Tester.Call<byte>("writeUnityByte", test);
    }

    //Method for sending the acknowledgment of a received trame to the engine.
    public IEnumerator WriteOnDeviceTRAMEMESURE2()
    {
        // The acknowledgement F0 is a single raw byte sent without the frame wrapper. It is
        // delayed 0.2 s after receipt.
        yield return new WaitForSeconds(0.2f);
        byte[] PARAM = { 0xF0 };

        try
        {
            Tester.Call<byte>("writeUnityByte", PARAM);
        }
        catch
        {
            // A failed write is reported only through the no-connection panel. The coroutine still
            // finishes normally.
            AlertNoConnexion.SetActive(true);
        }

        OKreçu = false;
    }

    //Method for sending the negative acknowledgment of a received trame to the engine.
    public IEnumerator WriteOnDeviceTRAMEMESURENOK2()
    {
        // The negative acknowledgement F1 is also a single raw byte, sent with a 0.5 s delay.
        yield return new WaitForSeconds(0.5f);
        byte[] PARAM = { 0xF1 };

        try
        {
            Tester.Call<byte>("writeUnityByte", PARAM);
        }
        catch
        {
            AlertNoConnexion.SetActive(true);

        }

        OKreçu = false;
    }

    // convert a string usually for the colorimetry input to byte
    public byte ReturnColor(int ValueDropDown)
    {
        // Dropdown indices 0..7 map to the same byte. Any other index gives 0.
        byte CouleurChoisie = 0;
        switch (ValueDropDown)
        {
            case 0:
                CouleurChoisie = 0;
                break;
            case 1:
                CouleurChoisie = 1;
                break;
            case 2:
                CouleurChoisie = 2;
                break;
            case 3:
                CouleurChoisie = 3;
                break;
            case 4:
                CouleurChoisie = 4;
                break;
            case 5:
                CouleurChoisie = 5;
                break;
            case 6:
                CouleurChoisie = 6;
                break;
            case 7:
                CouleurChoisie = 7;
                break;
            default:
                Debug.Log(CouleurChoisie);
                break;
        }
        return CouleurChoisie;
    }

    //Method for sending the calibration configuration to the engine.
    public void WriteOnDeviceTRAMECalibration()
    {
        bool getOut = false;
        int copyhour = DateTime.Now.Hour;
        int copyminute = DateTime.Now.Minute;
        int copysecond = DateTime.Now.Second;
        int copymillisecond = DateTime.Now.Millisecond;

        //Generating TRAME_CMD_CONFIG for recuperating all the information choosen from the UI and saving it to the engine
        TRAME_CONFIG PARAM = new TRAME_CONFIG();

        // Multi-byte config fields are big-endian. The pair 5, 220 is 5 × 256 + 220 = 1500.
        PARAM.RACETRACK_LENGTH[0] = 5;
        PARAM.RACETRACK_LENGTH[1] = 220;
        PARAM.DAMIER_LENGTH = 25;


        //input's gameObject
        //Switch on the witdth of the wheel for the OPEC dimension : 
        if (WheelDiameter.text != "")
        {
            // The diameter is sent in tenths as two big-endian bytes. 28.8 gives 288, so [1] is 1
            // and [0] is 32. ControlValue rejects anything above 65000 so the value fits.
            PARAM.WHEEL_DIAMETER[0] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10))[1];
            PARAM.WHEEL_DIAMETER[1] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10))[0];
        }
        else
        {
            // The default diameter bytes 2, 88 are 600 tenths.
            PARAM.WHEEL_DIAMETER[0] = 2;
            PARAM.WHEEL_DIAMETER[1] = 88;
        }
        //input's gameObject
        //Switch on the number of tooth on the pignonMoteur for the OPEC
        if (NumberDentPignon.text != "")
        {
            // Only the low byte of the tooth count is sent. ControlValue keeps the value at 255 or
            // below.
            PARAM.DENT_PIGNON_MOTOR_NBR = BitConverter.GetBytes(int.Parse(NumberDentPignon.text))[0];
        }
        else
        {
            PARAM.DENT_PIGNON_MOTOR_NBR = 12;
        }
        //input's gameObject
        //Switch on the number of tooth on the dentCouronne for the OMC
        if (NumberDentAxe.text != "")
        {
            PARAM.DENT_COURONNE_AXEROUE_NBR = BitConverter.GetBytes(int.Parse(NumberDentAxe.text))[0];
        }
        else
        {
            PARAM.DENT_COURONNE_AXEROUE_NBR = 40;
        }

        PARAM.CONFIG_VEHICULE = (byte)8;
        PARAM.CONFIG_RACE = (ModeArret.value == 0) ? (byte)0 : (byte)1;
        PARAM.NOT_DEFINE = (byte)0;

        //periodicity of mesure is setted to 20
        PARAM.MEASUREMENT_PERIODICITY = (byte)20;

        //switch on the lightning in output setted for the start
        PARAM.COLOR_STARTLINE = (ReturnColor(4));

        //switch on the lightning in output setted for the first intermediary
        PARAM.COLOR_INTERMEDIATE_ONE = (ReturnColor(4));

        //switch on the lightning in output setted for the second intermediary
        PARAM.COLOR_INTERMEDIATE_TWO = (ReturnColor(4));

        //copy the value from the degfined  starter color to the color for the stop
        PARAM.COLOR_ENDLINE = PARAM.COLOR_STARTLINE;

        // The stored max duration is used when it is set (non-zero); else the default 19, 136,
        // which is 5000.
        if(maxDuration[0] != 0 || maxDuration[1] != 0)
        {
            PARAM.MAX_DURATION_COURSE[0] = maxDuration[0];
            PARAM.MAX_DURATION_COURSE[1] = maxDuration[1];
        }
        else
        {
            PARAM.MAX_DURATION_COURSE[0] = 19;
            PARAM.MAX_DURATION_COURSE[1] = 136;

        }

        PARAM.VMIN[0] = 5;
        PARAM.VMIN[1] = 220;

        // Calibration sends VMAX 7, 208 (2000), while the race config further down sends 4, 176
        // (1200).
        PARAM.VMAX[0] = 7;
        PARAM.VMAX[1] = 208;


        PARAM.V1[0] = 0;
        PARAM.V1[1] = 255;
        PARAM.T1[0] = 0;
        PARAM.T1[1] = 241;

        PARAM.V2[0] = 1;
        PARAM.V2[1] = 25;
        PARAM.T2[0] = 3;
        PARAM.T2[1] = 232;

        PARAM.V3[0] = 2;
        PARAM.V3[1] = 30;
        PARAM.T3[0] = 2;
        PARAM.T3[1] = 238;

        //Remplir les coefficients lentes par 0 si on a pas d'information
        PARAM.V4[0] = 0;
        PARAM.V4[1] = 0;
        PARAM.T4[0] = 0;
        PARAM.T4[1] = 0;

        PARAM.V5[0] = 0;
        PARAM.V5[1] = 0;
        PARAM.T5[0] = 0;
        PARAM.T5[1] = 0;

        PARAM.V6[0] = 0;
        PARAM.V6[1] = 0;
        PARAM.T6[0] = 0;
        PARAM.T6[1] = 0;

        PARAM.V7[0] = 0;
        PARAM.V7[1] = 0;
        PARAM.T7[0] = 0;
        PARAM.T7[1] = 0;

        PARAM.V8[0] = 0;
        PARAM.V8[1] = 0;
        PARAM.T8[0] = 0;
        PARAM.T8[1] = 0;

        PARAM.V9[0] = 0;
        PARAM.V9[1] = 0;
        PARAM.T9[0] = 0;
        PARAM.T9[1] = 0;

        PARAM.V10[0] = 0;
        PARAM.V10[1] = 0;
        PARAM.T10[0] = 0;
        PARAM.T10[1] = 0;

        // The slow speed 200 is sent big-endian, which gives 0, 200.
        PARAM.VLente[0] = BitConverter.GetBytes(200)[1];
        PARAM.VLente[1] = BitConverter.GetBytes(200)[0];

        // The phone's local time is sent. Milliseconds go big-endian over two bytes, so 750 gives
        // 2, 238.
        PARAM.HOURS = BitConverter.GetBytes(DateTime.Now.Hour)[0];
        PARAM.MINUTES = BitConverter.GetBytes(DateTime.Now.Minute)[0];
        PARAM.SECONDS = Convert.ToByte(DateTime.Now.Second);
        PARAM.MILLISECONDS[0] = BitConverter.GetBytes(DateTime.Now.Millisecond)[1];
        PARAM.MILLISECONDS[1] = BitConverter.GetBytes(DateTime.Now.Millisecond)[0];

        // The byte order of this list is the wire layout of command 0x21 and must match the motor
        // card's parsing.
        List<byte> dotnetout = new List<byte>();
        dotnetout.AddRange(PARAM.RACETRACK_LENGTH);
        dotnetout.Add(PARAM.DAMIER_LENGTH);
        dotnetout.AddRange(PARAM.WHEEL_DIAMETER); 
        dotnetout.Add(PARAM.DENT_PIGNON_MOTOR_NBR);
        dotnetout.Add(PARAM.DENT_COURONNE_AXEROUE_NBR);
        dotnetout.Add(PARAM.CONFIG_VEHICULE);
        dotnetout.Add(PARAM.CONFIG_RACE);
        dotnetout.Add(PARAM.NOT_DEFINE);
        dotnetout.Add(PARAM.MEASUREMENT_PERIODICITY);
        dotnetout.Add(PARAM.COLOR_STARTLINE);
        dotnetout.Add(PARAM.COLOR_INTERMEDIATE_ONE);
        dotnetout.Add(PARAM.COLOR_INTERMEDIATE_TWO);
        dotnetout.Add(PARAM.COLOR_ENDLINE);
        dotnetout.AddRange(PARAM.MAX_DURATION_COURSE);
        dotnetout.AddRange(PARAM.VMIN);
        dotnetout.AddRange(PARAM.VMAX);
        dotnetout.AddRange(PARAM.V1);
        dotnetout.AddRange(PARAM.T1);
        dotnetout.AddRange(PARAM.V2);
        dotnetout.AddRange(PARAM.T2);
        dotnetout.AddRange(PARAM.V3);
        dotnetout.AddRange(PARAM.T3);
        dotnetout.AddRange(PARAM.V4);
        dotnetout.AddRange(PARAM.T4);
        dotnetout.AddRange(PARAM.V5);
        dotnetout.AddRange(PARAM.T5);
        dotnetout.AddRange(PARAM.V6);
        dotnetout.AddRange(PARAM.T6);
        dotnetout.AddRange(PARAM.V7);
        dotnetout.AddRange(PARAM.T7);
        dotnetout.AddRange(PARAM.V8);
        dotnetout.AddRange(PARAM.T8);
        dotnetout.AddRange(PARAM.V9);
        dotnetout.AddRange(PARAM.T9);
        dotnetout.AddRange(PARAM.V10);
        dotnetout.AddRange(PARAM.T10);
        dotnetout.AddRange(PARAM.VLente);
        dotnetout.Add(PARAM.HOURS);
        dotnetout.Add(PARAM.MINUTES);
        dotnetout.Add(PARAM.SECONDS);
        dotnetout.AddRange(PARAM.MILLISECONDS);


        byte[] test = Trame_ENVOIE.EnvoiTrame(0x21, dotnetout.ToArray());


        //Send to the unity context the trame just generated.
        try
        {
            Tester.Call<byte>("writeUnityByte", test);
            getOut = true;
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
            getOut = false;
        }
        if (getOut)
        { // The go send, waiting for the acknowledgment
            // The calibration countdown starts only if the write did not throw.
            StartCoroutine("WaitForCalibration");

        }
    }

    // wait in the couroutine for the time of the recording destination
    public IEnumerator WaitForCalibration()
    {
        int countdown = 0;

        CalibNon_OK_Text.SetActive(true);
        CalibSliderGameObject.SetActive(true);
        Calib_OK_Text.SetActive(false);
        CloseWindowsCalib.GetComponent<Button>().interactable = false;
        ValidCalib.isOn = false;

        // The duration is clamped to at least 2 s.
        calibEngineDuration = Math.Max(calibEngineDuration, 2);

        CalibSlider.maxValue = calibEngineDuration;

        // The bound is inclusive, so a duration of 3 gives 4 one-second ticks before OK is shown.
        while (countdown <= calibEngineDuration)
        {
            CalibSlider.value = countdown;

            yield return new WaitForSecondsRealtime(1f);
            countdown++;
        }


        CalibNon_OK_Text.SetActive(false);
        CloseWindowsCalib.GetComponent<Button>().interactable = true;

        ValidCalib.isOn = true;
        Calib_OK_Text.SetActive(true);
    }


    //Method for sending the race configuration (carto) to the engine.
    public void WriteOnDeviceTRAMECONFIGAUTO(Toggle value)
    {

        // The carto is sent when the toggle is off or the app is marked as initialised. Otherwise
        // only a log line is written.
        if (!value.isOn || AppState.Instance.AppCorrectlyInitialized == true)
        {
            Debug.Log("[CEC] unityBM6 : Trying to WriteOnDeviceTRAMECONFIGAUTO / valeur appState : " + AppState.Instance.AppCorrectlyInitialized);

            try
            {
            int copyhour = DateTime.Now.Hour;
            int copyminute = DateTime.Now.Minute;
            int copysecond = DateTime.Now.Second;
            int copymillisecond = DateTime.Now.Millisecond;

            //Generating TRAME_CMD_CONFIG for recuperating all the information choosen from the UI and saving it to the engine
            TRAME_CONFIG PARAM = new TRAME_CONFIG();


            //Length of the racetrack
            if (maxLength[0] != 0 || maxLength[1] != 0)
            {
                PARAM.RACETRACK_LENGTH[0] = maxLength[0];
                PARAM.RACETRACK_LENGTH[1] = maxLength[1];
            }
            else
            {
                PARAM.RACETRACK_LENGTH[0] = 5;
                PARAM.RACETRACK_LENGTH[1] = 220;
            }

            PARAM.DAMIER_LENGTH = 25;


            //input's gameObject
            //Switch on the witdth of the wheel for the OPEC dimension : 
            if (WheelDiameter.text != "")
            {
                PARAM.WHEEL_DIAMETER[0] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10))[1];
                PARAM.WHEEL_DIAMETER[1] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10))[0];
            }
            else
            {
                PARAM.WHEEL_DIAMETER[0] = 2;
                PARAM.WHEEL_DIAMETER[1] = 88;
            }
            //input's gameObject
            //Switch on the number of tooth on the pignonMoteur for the OPEC
            if (NumberDentPignon.text != "")
            {
                PARAM.DENT_PIGNON_MOTOR_NBR = BitConverter.GetBytes(int.Parse(NumberDentPignon.text))[0];
            }
            else
            {
                PARAM.DENT_PIGNON_MOTOR_NBR = 12;
            }
            //input's gameObject
            //Switch on the number of tooth on the dentCouronne for the OMC
            if (NumberDentAxe.text != "")
            {
                    PARAM.DENT_COURONNE_AXEROUE_NBR = BitConverter.GetBytes(int.Parse(NumberDentAxe.text))[0];
            }
            else
            {
                PARAM.DENT_COURONNE_AXEROUE_NBR = 40;
            }

            // Vehicle type 4 is chosen only when the dropdown caption reads exactly "Propulsion".
            // Every other caption sends 5.
            if (MotricityType.captionText.text.Equals("Propulsion"))
            {
                PARAM.CONFIG_VEHICULE = 4;
            }
            else
            {
                PARAM.CONFIG_VEHICULE = 5;
            }


            PARAM.CONFIG_RACE = 1;
            if ((int)AppState.Instance.CurrentMode != 0)
            {
                PARAM.CONFIG_RACE = 1;
            }

            PARAM.NOT_DEFINE = (byte)0;

            //periodicity of mesure is setted to 20
            PARAM.MEASUREMENT_PERIODICITY = (byte)20;

            //switch on the lightning in output setted for the start
            PARAM.COLOR_STARTLINE = (ReturnColor(4));


            //switch on the lightning in output setted for the first intermediary
            PARAM.COLOR_INTERMEDIATE_ONE = (ReturnColor(4));


            //switch on the lightning in output setted for the second intermediary
            PARAM.COLOR_INTERMEDIATE_TWO = (ReturnColor(4));

            //copy the value from the degfined  starter color to the color for the stop
            PARAM.COLOR_ENDLINE = PARAM.COLOR_STARTLINE;


            if (maxDuration[0] != 0 || maxDuration[1] != 0)
            {
                PARAM.MAX_DURATION_COURSE[0] = maxDuration[0];
                PARAM.MAX_DURATION_COURSE[1] = maxDuration[1];
            }
            else
            {
                PARAM.MAX_DURATION_COURSE[0] = 19;
                PARAM.MAX_DURATION_COURSE[1] = 136;

            }

            //Initiate the speed for the floor
            PARAM.VMIN[0] = 5;
            PARAM.VMIN[1] = 220;

            PARAM.VMAX[0] = 4;
            PARAM.VMAX[1] = 176;


            // Initiate the speed and distance
            if (SpeedList.Count > 0 && TimeList.Count > 0)
            {
                PARAM.V1[0] = SpeedList[0];
                PARAM.V1[1] = SpeedList[1];
                PARAM.T1[0] = TimeList[0];
                PARAM.T1[1] = TimeList[1];

                if (SpeedList.Count > 2 && TimeList.Count > 2)
                {
                    PARAM.V2[0] = SpeedList[2];
                    PARAM.V2[1] = SpeedList[3];
                    PARAM.T2[0] = TimeList[2];
                    PARAM.T2[1] = TimeList[3];
                }
                else
                {
                    PARAM.V2[0] = 0;
                    PARAM.V2[1] = 0;
                    PARAM.T2[0] = 0;
                    PARAM.T2[1] = 0;
                }

                if (SpeedList.Count > 4 && TimeList.Count > 4)
                {
                    PARAM.V3[0] = SpeedList[4];
                    PARAM.V3[1] = SpeedList[5];
                    PARAM.T3[0] = TimeList[4];
                    PARAM.T3[1] = TimeList[5];
                }
                else
                {
                    PARAM.V3[0] = 0;
                    PARAM.V3[1] = 0;
                    PARAM.T3[0] = 0;
                    PARAM.T3[1] = 0;
                }

                if (SpeedList.Count > 6 && TimeList.Count > 6)
                {
                    PARAM.V4[0] = SpeedList[6];
                    PARAM.V4[1] = SpeedList[7];
                    PARAM.T4[0] = TimeList[6];
                    PARAM.T4[1] = TimeList[7];
                }
                else
                {
                    PARAM.V4[0] = 0;
                    PARAM.V4[1] = 0;
                    PARAM.T4[0] = 0;
                    PARAM.T4[1] = 0;
                }

                if (SpeedList.Count > 8 && TimeList.Count > 8)
                {
                    PARAM.V5[0] = SpeedList[8];
                    PARAM.V5[1] = SpeedList[9];
                    PARAM.T5[0] = TimeList[8];
                    PARAM.T5[1] = TimeList[9];
                }
                else
                {
                    PARAM.V5[0] = 0;
                    PARAM.V5[1] = 0;
                    PARAM.T5[0] = 0;
                    PARAM.T5[1] = 0;
                }

                if (SpeedList.Count > 10 && TimeList.Count > 10)
                {
                    PARAM.V6[0] = SpeedList[10];
                    PARAM.V6[1] = SpeedList[11];
                    PARAM.T6[0] = TimeList[10];
                    PARAM.T6[1] = TimeList[11];
                }
                else
                {
                    PARAM.V6[0] = 0;
                    PARAM.V6[1] = 0;
                    PARAM.T6[0] = 0;
                    PARAM.T6[1] = 0;
                }

                if (SpeedList.Count > 12 && TimeList.Count > 12)
                {
                    PARAM.V7[0] = SpeedList[12];
                    PARAM.V7[1] = SpeedList[13];
                    PARAM.T7[0] = TimeList[12];
                    PARAM.T7[1] = TimeList[13];
                }
                else
                {
                    PARAM.V7[0] = 0;
                    PARAM.V7[1] = 0;
                    PARAM.T7[0] = 0;
                    PARAM.T7[1] = 0;
                }

                if (SpeedList.Count > 14 && TimeList.Count > 14)
                {
                    PARAM.V8[0] = SpeedList[14];
                    PARAM.V8[1] = SpeedList[15];
                    PARAM.T8[0] = TimeList[14];
                    PARAM.T8[1] = TimeList[15];
                }
                else
                {
                    PARAM.V8[0] = 0;
                    PARAM.V8[1] = 0;
                    PARAM.T8[0] = 0;
                    PARAM.T8[1] = 0;
                }

                if (SpeedList.Count > 16 && TimeList.Count > 16)
                {
                    PARAM.V9[0] = SpeedList[16];
                    PARAM.V9[1] = SpeedList[17];
                    PARAM.T9[0] = TimeList[16];
                    PARAM.T9[1] = TimeList[17];
                }
                else
                {
                    PARAM.V9[0] = 0;
                    PARAM.V9[1] = 0;
                    PARAM.T9[0] = 0;
                    PARAM.T9[1] = 0;
                }

                if (SpeedList.Count > 18 && TimeList.Count > 18)
                {
                    PARAM.V10[0] = SpeedList[18];
                    PARAM.V10[1] = SpeedList[19];
                    PARAM.T10[0] = TimeList[18];
                    PARAM.T10[1] = TimeList[19];
                }
                else
                {
                    PARAM.V10[0] = 0;
                    PARAM.V10[1] = 0;
                    PARAM.T10[0] = 0;
                    PARAM.T10[1] = 0;
                }
            }
            else
            {
                PARAM.V1[0] = 0;
                PARAM.V1[1] = 255;
                PARAM.T1[0] = 0;
                PARAM.T1[1] = 241;

                PARAM.V2[0] = 1;
                PARAM.V2[1] = 25;
                PARAM.T2[0] = 3;
                PARAM.T2[1] = 232;

                PARAM.V3[0] = 2;
                PARAM.V3[1] = 30;
                PARAM.T3[0] = 2;
                PARAM.T3[1] = 238;


                PARAM.V4[0] = 0;
                PARAM.V4[1] = 0;
                PARAM.T4[0] = 0;
                PARAM.T4[1] = 0;

                PARAM.V5[0] = 0;
                PARAM.V5[1] = 0;
                PARAM.T5[0] = 0;
                PARAM.T5[1] = 0;

                PARAM.V6[0] = 0;
                PARAM.V6[1] = 0;
                PARAM.T6[0] = 0;
                PARAM.T6[1] = 0;

                PARAM.V7[0] = 0;
                PARAM.V7[1] = 0;
                PARAM.T7[0] = 0;
                PARAM.T7[1] = 0;

                PARAM.V8[0] = 0;
                PARAM.V8[1] = 0;
                PARAM.T8[0] = 0;
                PARAM.T8[1] = 0;

                PARAM.V9[0] = 0;
                PARAM.V9[1] = 0;
                PARAM.T9[0] = 0;
                PARAM.T9[1] = 0;

                PARAM.V10[0] = 0;
                PARAM.V10[1] = 0;
                PARAM.T10[0] = 0;
                PARAM.T10[1] = 0;
            }

            PARAM.VLente[0] = BitConverter.GetBytes(200)[1];
            PARAM.VLente[1] = BitConverter.GetBytes(200)[0];


            PARAM.HOURS = BitConverter.GetBytes(DateTime.Now.Hour)[0];
            PARAM.MINUTES = BitConverter.GetBytes(DateTime.Now.Minute)[0];
            PARAM.SECONDS = Convert.ToByte(DateTime.Now.Second);
            PARAM.MILLISECONDS[0] = BitConverter.GetBytes(DateTime.Now.Millisecond)[1];
            PARAM.MILLISECONDS[1] = BitConverter.GetBytes(DateTime.Now.Millisecond)[0];


            List<byte> ParameterValueBytes = new List<byte>();
            ParameterValueBytes.AddRange(PARAM.RACETRACK_LENGTH);
            ParameterValueBytes.Add(PARAM.DAMIER_LENGTH);
            ParameterValueBytes.AddRange(PARAM.WHEEL_DIAMETER);
            ParameterValueBytes.Add(PARAM.DENT_PIGNON_MOTOR_NBR);
            ParameterValueBytes.Add(PARAM.DENT_COURONNE_AXEROUE_NBR);
            ParameterValueBytes.Add(PARAM.CONFIG_VEHICULE);
            ParameterValueBytes.Add(PARAM.CONFIG_RACE);
            ParameterValueBytes.Add(PARAM.NOT_DEFINE);
            ParameterValueBytes.Add(PARAM.MEASUREMENT_PERIODICITY);
            ParameterValueBytes.Add(PARAM.COLOR_STARTLINE);
            ParameterValueBytes.Add(PARAM.COLOR_INTERMEDIATE_ONE);
            ParameterValueBytes.Add(PARAM.COLOR_INTERMEDIATE_TWO);
            ParameterValueBytes.Add(PARAM.COLOR_ENDLINE);
            ParameterValueBytes.AddRange(PARAM.MAX_DURATION_COURSE);
            ParameterValueBytes.AddRange(PARAM.VMIN);
            ParameterValueBytes.AddRange(PARAM.VMAX);
            ParameterValueBytes.AddRange(PARAM.V1);
            ParameterValueBytes.AddRange(PARAM.T1);
            ParameterValueBytes.AddRange(PARAM.V2);
            ParameterValueBytes.AddRange(PARAM.T2);
            ParameterValueBytes.AddRange(PARAM.V3);
            ParameterValueBytes.AddRange(PARAM.T3);
            ParameterValueBytes.AddRange(PARAM.V4);
            ParameterValueBytes.AddRange(PARAM.T4);
            ParameterValueBytes.AddRange(PARAM.V5);
            ParameterValueBytes.AddRange(PARAM.T5);
            ParameterValueBytes.AddRange(PARAM.V6);
            ParameterValueBytes.AddRange(PARAM.T6);
            ParameterValueBytes.AddRange(PARAM.V7);
            ParameterValueBytes.AddRange(PARAM.T7);
            ParameterValueBytes.AddRange(PARAM.V8);
            ParameterValueBytes.AddRange(PARAM.T8);
            ParameterValueBytes.AddRange(PARAM.V9);
            ParameterValueBytes.AddRange(PARAM.T9);
            ParameterValueBytes.AddRange(PARAM.V10);
            ParameterValueBytes.AddRange(PARAM.T10);
            ParameterValueBytes.AddRange(PARAM.VLente);
            ParameterValueBytes.Add(PARAM.HOURS);
            ParameterValueBytes.Add(PARAM.MINUTES);
            ParameterValueBytes.Add(PARAM.SECONDS);
            ParameterValueBytes.AddRange(PARAM.MILLISECONDS);

            //notif enabling
            Tester.Call("NotifSend");

            // Trame d'état
            byte[] test1 = Trame_ENVOIE.EnvoiTrame(0x21, ParameterValueBytes.ToArray());

            //Send to the unity context the trame just generated.
            try
            {
                Tester.Call<byte>("writeUnityByte", test1);
                EnvoiIsOk = true;
                    Debug.Log("[CEC] unityBM7 : Tried and maybe successed");

            }
            catch {
                    WarningDuringCarto = true;
                AlertNoConnexion.SetActive(true);
                uiDirectory.PanelSaveCartoName.SetActive(false);
                    Debug.Log("[CEC] unityBM7 : Tried and failed (intern try)");
            }
            }
            catch
            {
                Debug.Log("[CEC] unityBM6 : Tried and failed");
                WarningDuringCarto = true;
                AlertNoConnexion.SetActive(true);
                uiDirectory.PanelSaveCartoName.SetActive(false);
            }
            Debug.Log("[CEC] unityBM6 : Finishing WriteOnDeviceTRAMECONFIGAUTO...");

            // The toggle is turned back on after 3 s whether or not the send succeeded.
            StartCoroutine(ResetStateButtonSend(value));

            // The acknowledgement wait starts after every attempt. An "f0" reply in setRead sets
            // CartoReceivedByEngine.
            WaitingForResponseCartoReceived = true;    //deactivate visu_button'valider' until carto is receive by the engine
            CartoReceivedByEngine = false;  //Test CartoReceivedByEngine Waiting false for 10 sec, and then show alert "engine not synchronised"

            //delay time to setup in inspector
            lancementCourse.CarefulSetNameCourse(delaySendingCarto2Engine);      //save new name only if the car is synchronised with the engine


        }//condition if Toggle isOn
        else
        {
            Debug.Log("[CEC] unityBM6 : WriteOnDeviceTRAMECONFIGAUTO GOT ELSED / valeur appState : " + AppState.Instance.AppCorrectlyInitialized);

        }
    }


    //Method for sending trame asking the report (bilan) of the race to the engine.
    public void AskBilanCourse()
    {
        byte[] PARAM = { };

        //notif enabling
        Tester.Call("NotifSend");

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x42, PARAM);

        //Send to the unity context the trame just generated.

        try
        {
            Tester.Call<byte>("writeUnityByte", test);
        }
        catch {
            AlertNoConnexion.SetActive(true);
        }
    }

    public void WarningClosedActivateCarto()
    {
        if (WarningDuringCarto==true)
        {
            uiDirectory.PanelSaveCartoName.SetActive(true);
            WarningDuringCarto = false;
        }
    }

    public IEnumerator ResetStateButtonSend(Toggle value)
    {
        yield return new WaitForSecondsRealtime(3);

        value.isOn = true;

    }

    //--------------- OPDecision : en fin de collecte, on arrête l'envoi au moteur  -------------//
    //Method for ssending trame asking mesure of the engine after a race.
    public void WriteOnDeviceTRAMESMESURE()
    {

        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { };

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x40, PARAM);

        //Send to the unity context the trame just generated.

        try
        {
            Tester.Call<byte>("writeUnityByte", test);
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
        }
    }

    //Method for ssending trame asking the report of the engine after a race.
    public void WriteOnDeviceTRAMESBILAN()
    {

        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { };

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x42, PARAM);

        //Send to the unity context the trame just generated.

        try
        {
            Tester.Call<byte>("writeUnityByte", test);
            // TrameMesureSent is set only when the report request did not throw.
            TrameMesureSent = true;
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
        }
    }



    //function to send the immediate start trame to the car
    public void WriteOnDeviceTRAMESTARTIMMEDIAT()
    {
        Vmoy = 0;
        int childCount = Container.transform.childCount;
        Tester.Call("NotifSend");

        if (childCount > 0)
        {
            // Children are destroyed from the last index down, so the remaining indices stay valid
            // during removal.
            for (int child = childCount - 1; child >= 0; child--)
            {
                UnityEngine.Object.DestroyImmediate(Container.transform.GetChild(child).gameObject);
                Childcounter = childCount;
            }
        }



        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { 0x02,//start
                                0x0B, // seconds
                                0x2F, // RWG
                                0x1F, // hour
                                0x13, //minute
                                0x88, // 1THS
                                0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x30, PARAM);

        //Send to the unity context the trame just generated.
        int ui_retvalue = Tester.Call<byte>("writeUnityByte", test);
    }

    //Method for sending trame asking for an immediate stop of the engine.
    //backup for the car, to remain in the cote. no update needed
    public void WriteOnDeviceTRAMESTOPIMMEDIAT()
    {
        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { 0x04,
                                0x0B,
                                0x2F,
                                0x1F,
                                0x13,
                                0x88,
                                0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x30, PARAM);
        Tester.Call("NotifSend");
        //Send to the unity context the trame just generated.
        int ui_retvalue = Tester.Call<byte>("writeUnityByte", test);
    }

    //Method for sending trame asking the engine to go back.
    // backup i guess, and for deal the back wheel w8 this select course (in case the courser finish and the engine still on) - no update needed
    public void WriteOnDeviceTRAMERETOURAR()
    {

        Tester.Call("NotifSend");
        //Generating the method to call the class Trame which is  the bluetooth trame.
        byte[] PARAM = { 0x05,
                           0x0B,
                           0x2F,
                           0x1F,
                           0x13,
                           0x88,
                           0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

        byte[] test = Trame_ENVOIE.EnvoiTrame(0x30, PARAM);
        //Send to the unity context the trame just generated.
        int ui_retvalue = Tester.Call<byte>("writeUnityByte", test);
    }
    #endregion

    #region Write on device-- Trame generated in functions

    //Method sending trame generated in functions,for debug only
    public void WriteOnDevice(byte[] PARAM, byte CMD)
    {
        byte[] test = Trame_ENVOIE.EnvoiTrame(CMD, PARAM);
        //Send to the unity context the trame just generated.
        int ui_retvalue = Tester.Call<byte>("writeUnityByte", test);
    }
    #endregion

    //method for activating the notif on the connexinon of the assquiation
    public void setNotifOk()
    {
        Tester.Call("UnitySetNotif");
    }

    #region Connection négociation
    //get the name of the peripherical when conencting to a device searching for it

    public void StoreDeviceName(string NameAndroid)
    {
        Debug.Log("[UNITY] BM : StoreDeviceName( " + NameAndroid + " ) Called");
        listDeviceNames.Add(NameAndroid);
    }

    // getter for Mac adress
    public void StoreMACAdress(string MacAdressAndroid)
    {
        Debug.Log("[UNITY] BM : StoreMACAdress( " + MacAdressAndroid + " ) Called");

        listMACAdresses.Add(MacAdressAndroid);
        foreach (var address in listMACAdresses)
        {
            Debug.Log("scan1-------<" + address + ">");
        }
    }

    //getter for RSSI value
    public void StoreRSSI(string RssiAndroid)
    {
        Debug.Log("[UNITY] BM : StoreRSSI( " + RssiAndroid + " ) Called");
        listRSSI.Add(Int32.Parse(RssiAndroid));
    }

    public void CheckingRSSIsignal(string RssiAndroid)
    {

        // A non-numeric RSSI string throws here, before the display changes.
        int Dbstate = Int32.Parse(RssiAndroid);

        // RSSI bands: -78 dBm and above is level 4, -85 to -79 is 3, -92 to -86 is 2, and anything
        // lower is 1.
        if (Dbstate >= -78) //vert
        {
            ConnexionState.value = 4;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.green;
        }
        else if (Dbstate < -78 && Dbstate >= -85)//bleu
        {
            ConnexionState.value = 3;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.blue;
        }
        else if (Dbstate < -85 && Dbstate >= -92)// jaune
        {
            ConnexionState.value = 2;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.yellow;
        }
        else
        {
            ConnexionState.value = 1;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.red;
        }
    }

    public void StateOfconnection()
    {
        bool displayLogInUnityConsole = false;
        bool displayErrorLogInUnityConsole = false;

        if (displayLogInUnityConsole)
        {
            Debug.Log("BM : StateOfconnection started...");
        }

        try
        {
            if (displayLogInUnityConsole)
            {
                Debug.Log("BM : StateOfconnection: if Tester not null started");
            }
            //setting the state of connexion :
            State = Tester.Get<int>("mConnectionState");

            if (displayLogInUnityConsole)
            {
                Debug.Log("BM : unity: State of connection to device via BLE : " + State);
            }

            Tester.Call("ReadRSSI");

            if (displayLogInUnityConsole)
            {
                Debug.Log("BM : StateOfconnection: before second if...");
            }

            //Draw the toggle on and off in the connection display corresponding on the state
            if (State == 1)
            {
                ObjectSliderConnexionState.SetActive(true);
                qRcode.ChangeTexture("");
                qRcode.ChangeStatesOK("");

                AppState.Instance.BluetoothConnected = true;
                AppState.Instance.ConnectedEngineName = PreviousEngineName;
            }
            else if (!qRcode.loading)
            {
                ObjectSliderConnexionState.SetActive(false);
                qRcode.ChangeStatesNOK("");
                qRcode.ChangeTextureNOK("");
                AppState.Instance.BluetoothConnected = false;
                if (displayLogInUnityConsole)
                {
                    Debug.Log("BM : Unity call StateOfconnection: State disconnected");
                }

            }
            if (displayLogInUnityConsole)
            {
                Debug.Log("BM : StateOfconnection: after second if");
            }
        }
        catch
        {
            if (displayErrorLogInUnityConsole)
            {
                Debug.LogError("BM : StateOfconnection ERROR CAUGHT");
            }
            if (displayErrorLogInUnityConsole)
            {
                Debug.Log("BM : StateOfconnection: else Tester null started");
            }

            ObjectSliderConnexionState.SetActive(false);
            qRcode.ChangeStatesNOK("");
            qRcode.ChangeTextureNOK("");
            AppState.Instance.BluetoothConnected = false;
            if (displayErrorLogInUnityConsole)
            {
                Debug.Log("BM : StateOfconnection: else Tester null ended");
            }
        }

    }

    public void StateOfconnection(int state)
    {
        State = state;

        //Draw the toggle on and off in the connection display corresponding on the state
        if (State == 1)

        {
            ObjectSliderConnexionState.SetActive(true);
            qRcode.ChangeTexture("");
            qRcode.ChangeStatesOK("");

            Debug.Log("Unity::OK connected.");

        }
        else if (!qRcode.loading || state == 2)
        {

            ObjectSliderConnexionState.SetActive(false);
            qRcode.ChangeStatesNOK("");
            qRcode.ChangeTextureNOK("");

            Debug.Log("Unity call StateOfconnection: State disconnected");

        }


    }

    public void ControlValue()
    {
        bool CartoCanBeSend=true;

        if (WheelDiameter.text != "")
        {
            // The diameter is checked in tenths against 65000 so it fits the two bytes used when
            // sending.
            if ((int)(float.Parse(WheelDiameter.text) * 10) > 65000)
            {
                WheelDiameterTitle.color = Color.red;
                //Alerte
                PanelAlertValueDiameter.SetActive(true);
                    CartoCanBeSend = false;
            }
            else
            {
                WheelDiameterTitle.color = Color.black;
            }
        }
        if (NumberDentAxe.text != "")
        {
            if (int.Parse(NumberDentAxe.text) > 255)
            {
                NombreDentsAxeTitle.color = Color.red;
                PanelAlertValueDentsCouronne.SetActive(true);
                    CartoCanBeSend = false;
            }
            else
            {
                NombreDentsAxeTitle.color = Color.black;
            }
        }
        if (NumberDentPignon.text != "")
        {
            if (int.Parse(NumberDentPignon.text) > 255)
            {
                NombreDentsPignonTitle.color = Color.red;
                PanelAlertValueDentPignon.SetActive(true);
                    CartoCanBeSend = false;
            }
            else
            {
                NombreDentsPignonTitle.color = Color.black;
            }
        }
            // The config panel closes only when every filled field passed. Empty fields are not
            // checked and later get the defaults.
            if (CartoCanBeSend)
            {
                PanelConfigMoteur.SetActive(false);
            }
    }

    // smooth the isolated peaks of the speed curve
    public Dictionary<int, UnityEngine.Vector2> LissageCourbe(Dictionary<int, UnityEngine.Vector2> SortingDictionary)
    {
        // Sorting by x puts the points in time order for the line renderer, which takes Values in
        // this order.
        SortingDictionary = SortingDictionary.OrderBy(item => item.Value.x)
                             .ToDictionary(x => x.Key, x => x.Value);

        var keys = new List<KeyValuePair<int, Vector2>>(SortingDictionary);

        foreach (KeyValuePair<int, Vector2> entry in keys)
        {
            Vector2 translate = new Vector2();
            // Key 0 and the last key are never changed because they lack a neighbour on one side.
            if (entry.Key != 0 && SortingDictionary.TryGetValue(entry.Key + 1, out translate) && SortingDictionary.TryGetValue(entry.Key - 1, out translate) && SortingDictionary.TryGetValue(entry.Key, out translate))
            {
                
                Vector2 YActuel = SortingDictionary[entry.Key];
                Vector2 YValPrec = SortingDictionary[entry.Key - 1];
                Vector2 YSuivant = SortingDictionary[entry.Key + 1];
                // A point counts as an isolated peak when it is at least 1.5 times both
                // neighbours. It is replaced by their mean, so 2, 5, 2 becomes 2, 2, 2. Changes
                // are written back during the pass, so a later point is compared with the already
                // smoothed value.
                if (YActuel.y >= YValPrec.y * 1.5f && YActuel.y >= YSuivant.y * 1.5f)
                {
                    SortingDictionary[entry.Key] = new Vector2(SortingDictionary[entry.Key].x, (YSuivant.y + YValPrec.y) / 2);
                    Debug.Log("NewValue:" + YActuel.ToString());
                }
            }

        }

        Debug.Log("next step");
        
        return SortingDictionary;
    }
    #endregion
}
