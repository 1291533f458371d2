/*
 * Runs a Bluetooth LE link to a device through an Android Java helper object. It sends command
 * frames built by Trame_ENVOIE over writeUnityByte and parses the hex-string replies passed to
 * setRead. Replies start with "a3" and are dispatched on their command byte, checked with
 * Trame_ENVOIE.VerifCRC, and, on the self-test and measurement paths, answered with a single 0xF0
 * byte or with 0xF1 to ask for a resend. A measurement dump can span several setRead calls, so
 * TrameMesure, CounterLoopRead, CounterOfreceivedTrame and Dimension carry assembly state between
 * calls, and its 33-byte records collect in Stockage_MesureONERace. A record numbered zero, or
 * five quiet seconds in ForceReceptionResultat, ends the race: records are decoded, plotted with
 * the configured zones, averaged, passed to ResultManager and saved. tryConnect must run first
 * because every other device call goes through the Tester object it creates; the
 * BluetoothLEHardwareInterface helpers keep separate fields of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Bluetooth_Manager : MonoBehaviour
{
    /// <summary>
    /// Android helper created once by tryConnect. Every command write, notification hook and log
    /// call below is a JNI call on it, so each one throws while it is still null; several callers
    /// catch that exception and show AlertNoConnexion instead.
    /// </summary>
    AndroidJavaObject Tester;
    AndroidJavaObject BLeDeviceClass;
    /// <summary>
    /// Result of the last CheckActivated query, which Scanning forwards to scanLeDevice.
    /// </summary>
    bool state;
    /// <summary>
    /// Zero until tryConnect builds the helper. It is only ever increased, by tryConnect and by the
    /// loops that clear old graph markers.
    /// </summary>
    int testerCount;

    public bool scanning = true;
    private List<BLEdevice> ListBle = new List<BLEdevice>();
    /// <summary>
    /// Filled by the scan callbacks in arrival order and never cleared here, so a second scan
    /// appends duplicates. connect passes an index into macadress to the helper, and FindIndex
    /// returns the first match.
    /// </summary>
    private List<string> nameunity = new List<string>();
    private List<string> macadress = new List<string>();
    private List<int> rssi = new List<int>();
    bool GetDevices;
    public float RSSI_Check;


    //variable Bluetooth
    public Trame Trame_ENVOIE;
    public bool OKreçu;
    public Text DebugText;
    /// <summary>
    /// Total byte count of the measurement dump being assembled, read from its opening chunk. A
    /// dump is only decoded once the accumulated bytes reach this count.
    /// </summary>
    public int Dimension;
    /// <summary>
    /// Computed with the same length-field-plus-7 rule, but for the single-frame replies handled in
    /// setRead.
    /// </summary>
    public int DimensionTrameTest;
    /// <summary>
    /// Holds 0 while waiting for the opening chunk of a dump and 1 while later chunks are being
    /// appended. It goes back to 0 when a dump is decoded, rejected for its CRC, or closed by
    /// ForceReceptionResultat.
    /// </summary>
    int CounterLoopRead;
    /// <summary>
    /// Raw 33-byte records of the current race, appended as dumps are decoded. The list is only
    /// turned into Mesure values when the race closes, and it is then replaced with an empty list.
    /// </summary>
    public List<byte[]> Stockage_MesureONERace= new List<byte[]>();
    /// <summary>
    /// Hex text of each dump in the current race, one entry per dump. The entry being built always
    /// sits at index CounterOfreceivedTrame, so the list holds one more entry than the number of
    /// dumps accepted so far.
    /// </summary>
    private List<string> TrameMesure = new List<string>();
    /// <summary>
    /// Index of the dump being assembled. It moves on after each decoded dump that did not end the
    /// race and resets to 0 when the race closes.
    /// </summary>
    int CounterOfreceivedTrame;

    //Variable View
    public GameObject TextPrefab;
    public GameObject Container;
    public ManagerCourse RecupINFOcourse;
    /// <summary>
    /// Race totals filled when a race closes and passed together to WrittingResult.ValueSet.
    /// </summary>
    public float Vmoy;
    public float AccMoyX;
    public float AccMoyY;
    public float Econso;
    public float EndingTime;

    //Variable Managment Data
    public bool Loading;
    /// <summary>
    /// Receives the decoded measures of every closed race, saved under the race name.
    /// </summary>
    public saving_scene SaverScript;
    public bool AskedDisconnection=true;
    public string MemorisedLastConnected;
    [Header("Controle Bluetooth envoie Carto")]
    public bool WarningDuringCarto;

    public Coroutine ForceRequestMeasure;
    /// <summary>
    /// Cleared at the start of every setRead call and set only when a race closes. The check after
    /// the record loop therefore tells whether this particular dump ended the race.
    /// </summary>
    public bool finish;
    /// <summary>
    /// True while ForceReceptionResultat is waiting or running. setRead reads it to decide whether
    /// to stop the coroutine before restarting it.
    /// </summary>
    bool Isrunning;


    //Variable QRCode
    public QRCodeManager_V2 qRcode;

    //Variable writting
    public ResultManager WrittingResult;

    //Variable Graph
    public UILineRenderer GraphConstructor;
    public UILineRenderer GraphconnectConstruct;
    public UILineConnector GraphPointConnector;
    /// <summary>
    /// Source of MaxDuration, MaxSpeed, ListSpeed and ListTime, used both to scale the measured
    /// curve and to place the zone markers.
    /// </summary>
    public CartomoteurV2_V2 TakeConfiguration;

    public bool EnvoiIsOk;
    public GameObject ZoneGraph;
    public GameObject PrefabPointGraph;
    /// <summary>
    /// Fixed first point of the zone line. The clearing loops keep it alive by matching its name
    /// "Origin".
    /// </summary>
    public RectTransform Origin;

    //Variable Save Carto
    public InputField WheelDiameter;
    public Dropdown MotricityType;
    public Dropdown ModeArret;
    public Dropdown ColorStartEnd;
    public Dropdown ColorInter1;
    public Dropdown ColorInter2;
    public InputField NumberDentPignon;
    public InputField NumberDentAxe;
    public GameObject PanelSauvegarde;
    /// <summary>
    /// Zone speeds and times stored as high-byte/low-byte pairs, zone k at indices 2k and 2k+1.
    /// WriteOnDeviceTRAMECONFIGAUTO reads at most ten zones, that is the first 20 entries of each
    /// list.
    /// </summary>
    public List<byte> SpeedList = new List<byte>();
    public List<byte> TimeList = new List<byte>();
    /// <summary>
    /// Two bytes, high first. When both are zero, the configuration frames fall back to 0x13, 0x88
    /// (5000).
    /// </summary>
    public byte[] maxDuration = new byte[2];
    /// <summary>
    /// Same rule as maxDuration, with 0x05, 0xDC (1500) as the fallback track length.
    /// </summary>
    public byte[] maxLength = new byte[2];
    public Text WheelDiameterTitle;
    public Text NombreDentsPignonTitle;
    public Text NombreDentsAxeTitle;
    public GameObject AlertNoConnexion;
    public GameObject PanelConfigMoteur;
    public GameObject PanelAlertValueDiameter;
    public GameObject PanelAlertValueDentPignon;
    public GameObject PanelAlertValueDentsCouronne;
    /// <summary>
    /// Shown by connect and hidden again by Disconnection and Disconnect.
    /// </summary>
    public GameObject DisconnectButton;
    public Text BleMacAdressRetour;

    


    /// <summary>
    /// Graph objects from the last drawn race: Origin followed by the zone markers. The next result
    /// build destroys every entry except the one named Origin, then empties the list.
    /// </summary>
    public List<GameObject> PrecedantPT = new List<GameObject>();
    public int Childcounter;


    public CMD_TRAMETEST TRAME_TEST= new CMD_TRAMETEST();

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

    [Header("Liste Outil création Retour batterie")]
    public float BatteryChargeFloat;
    public Slider BatteryChargeSlider;
    public Text BatteryCharge;
    /// <summary>
    /// Voltage range mapped to 0-100% on the battery slider. Readings outside the range are clamped
    /// for display only.
    /// </summary>
    public float MaxBattery =12f;
    public float MinBattery =10f;
    public GameObject PanelAlertLowBattery;
    /// <summary>
    /// Limits the low-battery panel to one showing until connect or Disconnect clears this flag.
    /// </summary>
    public bool MessageAlertDisplayed;

    [Header("Liste Outil création Bilan")]
    public float Timer;
    public float Distance;
    public float VitMoy;
    public float ConsoCourant;
    public float Pconso;
    public string TypeDepart;
    public string TypeArret;

    [Header("Calibration Moteur")]
    public Text CalibCountdownText;
    public Toggle ValidCalib;
    public GameObject CloseWindowsCalib;
    public GameObject CalibNon_OK_Text;
    public GameObject Calib_OK_Text;
    public GameObject CalibSliderGameObject;
    public Slider CalibSlider;

    [Header("Variable de controle des modes Normal ou Avancé")]
    public bool ModeAvanceNotif;

    [Header("Variable IOS")]
    public string _deviceAddress = "";
    /// <summary>
    /// Service and characteristic identifiers used by the BluetoothLEHardwareInterface path. Of
    /// these, SendBytes writes only to LedUUID.
    /// </summary>
    public string ServiceUUID = "49535343-FE7D-4AE5-8FA9-9FAFD205E455";
    public string LedUUID = "A9E90001-194C-4523-A473-5FDF36AA4D20";
    public string ButtonUUID = "A9E90002-194C-4523-A473-5FDF36AA4D20";
    string DeviceName = "";
    private bool _connected = false;
    private float _timeout = 0f;
    private States _state = States.None;
    private bool _foundButtonUUID = false;
    private bool _foundLedUUID = false;
    private bool _rssiOnly = false;
    private int _rssi = 0;

    /// <summary>
    /// Last connection state. Both StateOfconnection overloads treat 1 as connected.
    /// </summary>
    public int State;

    [Header("Variable de contrôle de la connexion bluetooth")]
    public GameObject ObjectSliderConnexionState;
    public Slider ConnexionState;
    public Text LevelOfConnexion;

    /// <summary>
    /// Steps of the BluetoothLEHardwareInterface flow. SetState stores one of them, and Reset
    /// returns to None.
    /// </summary>
    private enum States
    {
        None,
        Scan,
        ScanRSSI,
        Connect,
        RequestMTU,
        Subscribe,
        Unsubscribe,
        Disconnect,
    }



    /// <summary>
    /// Works as a five-second quiet timer for the measurement download. setRead restarts it by name
    /// each time it stores a record, so it only gets past the wait after five real seconds with no
    /// new record. StopCoroutine with a string stops only coroutines started with the same string,
    /// which is why every start here is also by name. If Loading is still true when the wait ends,
    /// the race is closed with whatever records are stored, as a zero-numbered record would close
    /// it, and the device is then sent 0xF0.
    /// </summary>
    public IEnumerator ForceReceptionResultat()
    {
        Tester.Call("Logger", 2001);
        Isrunning = true;
        // Uses real time, so Time.timeScale neither stretches nor pauses the five seconds.
        yield return new WaitForSecondsRealtime(5f);
        // If a zero-numbered record already closed the race, Loading is false and the timer ends
        // without effect.
        if (!Loading)
        {
            Debug.Log("nothing to do");
        }
        else
        {
            Tester.Call("Logger", 2000);
            // Each pass removes whatever sits at index 0, so the loop runs until the list is
            // empty. Entries named Origin are only dropped from the list, never destroyed, because
            // Origin is reused as the first point of the next zone line.
            if (PrecedantPT.Count > 0)
            {
                int index = 0;
                while (index < PrecedantPT.Count)
                {
                    if (!PrecedantPT[index].name.Equals("Origin"))
                    {
                        Destroy(PrecedantPT[index]);
                        PrecedantPT.RemoveAt(index);
                    }
                    else
                    {
                        PrecedantPT.RemoveAt(index);
                    }
                    // Increments testerCount, which tryConnect also reads as its "helper already
                    // created" check.
                    this.testerCount++;
                }
            }

            // Running sums and maximums over every stored record. The averages are taken after the
            // loop by dividing by the record count.
            float Axe_X = 0f;
            float Axe_Y = 0f;
            float Speed = 0f;
            float DistanceMax = 0f;
            float TimeMax = 0f;
            float Power = 0f;

            List<Mesure> listMesure = new List<Mesure>();
            var Pointposition = new List<Vector2>();
            var RectTransformList = new List<RectTransform>();
            Dictionary<int, Vector2> AllPoints = new Dictionary<int, Vector2>();

            RectTransformList.Add(Origin);


            // Each item is one 33-byte record. Most fields are unsigned and high byte first
            // (hi*256+lo): bytes 0x01, 0x2C in the VITESSE slot give 300, which becomes 3.00 after
            // division by 100.
            foreach (byte[] item in Stockage_MesureONERace)
            {
                byte[] tableauAccelero = new byte[] { item[4], item[5] };

                Mesure TrameMesuree = new Mesure();
                TrameMesuree.MEASURE_NUMBER = item[0] * 256 + item[1];
                // The raw 16-bit value is divided by 1000, so a raw 2500 becomes 2.5.
                TrameMesuree.INSTANT_TIME = (item[2] * 256 + item[3]) / 1000f;
                // The accelerometer pairs go through BitConverter.ToInt16, which reads them as
                // signed and in the device's own byte order, unlike the hi*256+lo fields.
                // 0.00006103515625 is 1/16384, so on a little-endian device bytes 0x00, 0x40 give
                // 16384 and then 9.80665.
                TrameMesuree.ACCELEROMETER_Xaxis = BitConverter.ToInt16(tableauAccelero, 0) * 0.00006103515625f * 9.80665f;
                TrameMesuree.ACCELEROMETER_Yaxis = BitConverter.ToInt16(new byte[] { item[6], item[7] }, 0) * 0.00006103515625f * 9.80665f;
                TrameMesuree.ACCELEROMETER_Zaxis = BitConverter.ToInt16(new byte[] { item[8], item[9] }, 0) * 0.00006103515625f * 9.80665f;
                TrameMesuree.GYROSCOPE_Xaxis = item[10] * 256 + item[11];
                TrameMesuree.GYROSCOPE_Yaxis = item[12] * 256 + item[13];
                TrameMesuree.GYROSCOPE_Zaxis = item[14] * 256 + item[15];
                TrameMesuree.MAGNETOMETER_Xaxis = item[16] * 256 + item[17];
                TrameMesuree.MAGNETOMETER_Yaxis = item[18] * 256 + item[19];
                TrameMesuree.MOTOR_ROTATION = item[20] * 256 + item[21];
                TrameMesuree.VITESSE = (item[22] * 256 + item[23]) / 100f;
                TrameMesuree.DISTANCE = (item[24] * 256 + item[25]) / 100f;
                TrameMesuree.RGB = item[26];
                // TENSION and COURANT are each divided by 1000, so a raw 12000 becomes 12.0. Their
                // product per record is summed into Power.
                TrameMesuree.TENSION = (item[27] * 256 + item[28]) / 1000f;
                TrameMesuree.COURANT = (item[29] * 256 + item[30]) / 1000f;
                TrameMesuree.TEMPERATURE = item[31] * 256 + item[32];

                listMesure.Add(TrameMesuree);

                Axe_X = Axe_X + TrameMesuree.ACCELEROMETER_Xaxis;
                Axe_Y = Axe_Y + TrameMesuree.ACCELEROMETER_Yaxis;
                Speed = Speed + TrameMesuree.VITESSE;

                // Only the largest DISTANCE and INSTANT_TIME survive the loop. They become the
                // race distance and the ending time.
                if (TrameMesuree.DISTANCE >= DistanceMax)
                {
                    DistanceMax = TrameMesuree.DISTANCE;
                }
                if (TrameMesuree.INSTANT_TIME >= TimeMax)
                {
                    TimeMax = TrameMesuree.INSTANT_TIME;
                }

                // Both coordinates are fractions of the configured maximums. Time and speed are
                // first scaled back to their raw values (×1000 and ×100) and then divided, so a
                // raw time of 2500 with MaxDuration 5000 gives x = 0.5.
                Pointposition.Add(new Vector2((TrameMesuree.INSTANT_TIME * 1000f) / TakeConfiguration.MaxDuration, (TrameMesuree.VITESSE * 100f) / TakeConfiguration.MaxSpeed));
                Power = Power + (TrameMesuree.TENSION * TrameMesuree.COURANT);
            }

            int x = 0;
            // Keys run 0..n-1 in record order. LissageCourbe relies on these keys to find each
            // point's neighbours.
            AllPoints = Pointposition.ToDictionary(item => x++, values => values);
            AllPoints = LissageCourbe(AllPoints);


            int i = 0;
            // One marker per configured zone. ListTime is read at the same index as ListSpeed, so
            // it needs at least as many entries. With t = time/MaxDuration and v = speed/MaxSpeed,
            // all nine branches come to localPosition = (width × (t − 0.5), height × (v − 0.5))
            // relative to ZoneGraph. For example, width 400, height 200, t 0.75 and v 0.25 give
            // (100, −50). The position passed to Instantiate is always overwritten by that
            // localPosition.
            foreach (float item in TakeConfiguration.ListSpeed)
            {
                Debug.Log("speed coeff: " + (item / TakeConfiguration.MaxSpeed));
                Debug.Log("Time coeff: " + (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration));
                GameObject gameObjectGRAPH = new GameObject();
                if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration > 0.5)
                {
                    if (item / TakeConfiguration.MaxSpeed > 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                    }
                    else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                    }
                    else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), 0f, 0f);
                    }
                }
                else if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration < 0.5f)
                {
                    if (item / TakeConfiguration.MaxSpeed > 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                    }
                    else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                    }
                    else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), 0f, 0f);
                    }

                }
                else if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration == 0.5f)
                {
                    if (item / TakeConfiguration.MaxSpeed > 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(0f, ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                    }
                    else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(0f, -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                    }
                    else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                    {
                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                        gameObjectGRAPH.transform.localPosition = new Vector3(0f, 0f, 0f);
                    }
                }
                // Markers are labelled Z1, Z2 and so on in ListSpeed order, so the prefab needs a
                // Text component among its children.
                gameObjectGRAPH.GetComponentInChildren<Text>().text = "Z" + (i+1).ToString();
                // Origin is first in RectTransformList, so the connecting line starts at Origin
                // and then visits the markers in zone order.
                RectTransformList.Add(gameObjectGRAPH.GetComponent<RectTransform>());
                i++;
            }

            // Every point, Origin included, is recorded here so that the next result build can
            // find and remove these markers.
            foreach (var item in RectTransformList)
            {
                PrecedantPT.Add(item.gameObject);
            }



            List<Vector2> pointposition2 = new List<Vector2>();

            foreach (var item2 in RectTransformList)
            {
                var PivotPoint = new Vector2(item2.transform.localPosition.x, item2.transform.localPosition.y);
                pointposition2.Add(PivotPoint);
            }

            // The zone line takes the markers' local positions in ZoneGraph. The measurement curve
            // instead takes the smoothed fraction coordinates computed above.
            GraphconnectConstruct.Points = pointposition2.ToArray();
            GraphConstructor.m_points = AllPoints.Values.ToArray();
            GraphConstructor.color = new Color(47f / 255, 213f / 255, 254f / 255);

            EndingTime = TimeMax;
            // Energy is the sum of tension × courant over all records, multiplied by a fixed 0.02
            // step. For example, 100 records at 12 V and 0.5 A give 100 × 6 × 0.02 = 12.
            float DeltaTime = 0.02f;
            Econso = Power * DeltaTime;
            // These are float divisions by the stored record count, so an empty list would give
            // NaN rather than throw.
            AccMoyX = Axe_X / Stockage_MesureONERace.Count;
            AccMoyY = Axe_Y / Stockage_MesureONERace.Count;
            Vmoy = Speed / Stockage_MesureONERace.Count;

            WrittingResult.ValueSet(EndingTime, Vmoy, AccMoyX, AccMoyY, DistanceMax, Econso);

            Loading = false;

            // The race name comes from ManagerCourse, and the decoded measures are saved under
            // that name for a later session.
            SavingResult mesmesures = new SavingResult();
            mesmesures.Name = RecupINFOcourse.GetNameCourse();
            mesmesures.ListMeasure.AddRange(listMesure);

            SaverScript.savingDataForNextSession(mesmesures.Name, mesmesures.ListMeasure);

            // Emptying the dump buffers and the index here makes the next opening chunk start a
            // fresh race.
            TrameMesure = new List<string>();
            Stockage_MesureONERace = new List<byte[]>();
            finish = true;
            CounterOfreceivedTrame = 0;
            // Restarts the battery polling that the opening chunk paused.
            qRcode.recupBat();



            Tester.Call("Logger", 1000);
            // Acknowledges the device with 0xF0 after 0.2 s, as the normal decode path does.
            StartCoroutine(WriteOnDeviceTRAMEMESURE2());


            if (!finish)
            {
                CounterOfreceivedTrame++;
            }
            // CounterLoopRead returns to 0 so that the next "a3...40" chunk is taken as an opening
            // chunk.
            CounterLoopRead = 0;
        }
        Isrunning = false;
    }

    /// <summary>
    /// Started by WriteAskForTest. Ten real seconds later it sends the stop request, which is 0x50
    /// with parameter 2.
    /// </summary>
    public IEnumerator WaitForEndOfTest()
    {
        yield return new WaitForSecondsRealtime(10f);
        WriteAskStopTest();

    }


    /// <summary>
    /// Turns each pair of hex characters into one byte, so "A30010" gives {0xA3, 0x00, 0x10}.
    /// Either letter case parses. An empty string gives an empty array, an odd length throws
    /// ArgumentException, and a non-hex pair throws FormatException from byte.Parse.
    /// </summary>
    public byte[] ConvertHexStringToByteArray(string hexString)
    {
        if (hexString.Length % 2 != 0)
        {
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
                                                      "The binary key cannot have an odd number of digits: {0}", hexString));
        }

        byte[] HexAsBytes = new byte[hexString.Length / 2];
        for (int index = 0; index < HexAsBytes.Length; index++)
        {
            string byteValue = hexString.Substring(index * 2, 2);
            HexAsBytes[index] = byte.Parse(byteValue, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        }

        return HexAsBytes;
    }

    private void Start()
    {
        _ = Input.location.isEnabledByUser;
    }




    /// <summary>
    /// The Android helper is created and bound to the current activity only while testerCount is 0. Every
    /// call then starts a new scan.
    /// </summary>
    public void tryConnect()
    {
        GetDevices = false;
        if (testerCount == 0)
        {
           
            // Built only on the first call. If the Java class cannot be found in the app's Android
            // libraries, AndroidJavaObject throws at this point.
            Tester = new AndroidJavaObject(
                                "com.brirelix.librarybluetooth.BluetoothLEHelper"
                            );

            //Create your Tester object to start your job

            using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // A failure to bind the helper is only logged. testerCount is still raised
                // afterwards, so later calls reuse the same helper object.
                try
                {
                    
                    // Passes the current Unity activity, obtained through
                    // UnityPlayer.currentActivity, to the helper.
                    Tester.Call("BluetoothLEHelper", activity);
                }
                catch (Exception e)
                {
                    Debug.Log("failure generating Activity:" + e);
                }
            }
            testerCount++;
        }
        
        // Runs on every call, so calling tryConnect again starts a new scan with the existing
        // helper.
        StartCoroutine(Scanning(Tester));
    }

    /// <summary>
    /// Asks the helper to disconnect and records through AskedDisconnection that the user requested
    /// it. Unlike Disconnect, it leaves the label text, the alert flag and battery polling
    /// untouched.
    /// </summary>
    public void Disconnection()
    {
        AskedDisconnection = true;
        Tester.Call("disconnect");
        DisconnectButton.SetActive(false);
    }

    /// <summary>
    /// Clears the BluetoothLEHardwareInterface state fields. Because the method is named Reset,
    /// Unity also calls it in the Editor when the component is reset or first added.
    /// </summary>
    void Reset()
    {
        _connected = false;
        _timeout = 0f;
        _state = States.None;
        DeviceName = null;
        _foundButtonUUID = false;
        _foundLedUUID = false;
        _rssi = 0;
    }

    /// <summary>
    /// Initialises the BluetoothLEHardwareInterface plugin. Once the plugin reports success, it
    /// records the Scan state with a 0.1 s timeout; errors are only logged.
    /// </summary>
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

    void SetState(States newState, float timeout)
    {
        _state = newState;
        _timeout = timeout;
    }

    



    /// <summary>
    /// Waits, polling CheckActivated over JNI every frame, until Bluetooth reports active, then
    /// asks the helper to scan. Only this coroutine waits; the rest of the frame loop keeps
    /// running. The parameter hides the Tester field, and tryConnect passes that field in.
    /// </summary>
    public IEnumerator Scanning(AndroidJavaObject Tester)
    {
        

        yield return new WaitUntil(() =>
        {

            return Tester.Call<bool>("CheckActivated");

        });

        // Queried once more after the wait, and that result is what goes to scanLeDevice.
        state = Tester.Call<bool>("CheckActivated");

        Tester.Call("scanLeDevice", state);
    }



    /// <summary>
    /// Value is matched as a substring of each stored address. The index of the first match is what
    /// the helper receives, or -1 when no address contains Value. If the helper call throws, the
    /// empty catch skips the button and flag updates that follow it.
    /// </summary>
    public void connect(string Value)
    {
        try
        {
            Tester.Call("connectViaUnity", macadress.FindIndex(Mac => Mac.Contains(Value)));
            DisconnectButton.SetActive(true);
            MemorisedLastConnected = Value;
            MessageAlertDisplayed = false;
            AskedDisconnection = false;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Enables notifications through the helper and restarts battery polling. Any exception is
    /// swallowed silently.
    /// </summary>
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



    /// <summary>
    /// Compares two UUID strings case-insensitively after widening any 4-character short form. For
    /// example, "180f" equals "0000180F-0000-1000-8000-00805F9B34FB".
    /// </summary>
    bool IsEqual(string uuid1, string uuid2)
    {
        if (uuid1.Length == 4)
            uuid1 = FullUUID(uuid1);
        if (uuid2.Length == 4)
            uuid2 = FullUUID(uuid2);

        return (uuid1.ToUpper().Equals(uuid2.ToUpper()));
    }

    /// <summary>
    /// A 4-character short UUID is placed into the standard Bluetooth base UUID. A string of any
    /// other length is returned unchanged.
    /// </summary>
    string FullUUID(string uuid)
    {
        string fullUUID = uuid;
        if (fullUUID.Length == 4)
            fullUUID = "0000" + uuid + "-0000-1000-8000-00805f9b34fb";

        return fullUUID;
    }



    /// <summary>
    /// Writes the bytes to LedUUID under ServiceUUID on _deviceAddress through
    /// BluetoothLEHardwareInterface, and the callback only logs. This path does not go through the
    /// Android Tester object.
    /// </summary>
    void SendBytes(byte[] value)
    {
        byte[] data = value;
        Debug.Log("unity sendbytes::" + value);

        BluetoothLEHardwareInterface.WriteCharacteristic(_deviceAddress, ServiceUUID, LedUUID, data, data.Length, true, (characteristicUUID) =>
        {
            BluetoothLEHardwareInterface.Log("unity message::" + data);
            BluetoothLEHardwareInterface.Log("Write Succeeded");

        });
     
    }


    /// <summary>
    /// Receives each device reply as a hex string. The four checks below are separate ifs, not
    /// else-ifs: characters 0-1 must be lowercase "a3", characters 4-7 hold the length field, and
    /// characters 8-9 name the reply (10 info, 50 self-test, 42 summary, 40 measurement dump). A
    /// string shorter than ten characters throws at the first index check. Upper-case "A3" matches
    /// no branch.
    /// </summary>
    public void setRead(string Value)
    {
        //TRAME TEST
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '1' && Value[9] == '0')
        {
            // Info reply. After a good CRC it is acknowledged and the payload gives the board
            // versions and the battery voltage. A CRC mismatch in this branch gets no answer.
            if (ModeAvanceNotif)
            {
                Tester.Call("NotifReceive");
            }
            // Characters 4-7 hold the 16-bit length field, so "0043" is 67 and gives 74.
            DimensionTrameTest = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            byte[] Tableaurecu1 = ConvertHexStringToByteArray(Value);
            List<byte> TrameATraiter1 = new List<byte>();
            TrameATraiter1.AddRange(Tableaurecu1);
            // VerifCRC gets the whole frame, header and trailer included, before any field is
            // read.
            if (Trame_ENVOIE.VerifCRC(TrameATraiter1.ToArray()))
            {
                // The 0xF0 acknowledgement is scheduled first and goes out 0.2 s later, while the
                // payload is read straight away.
                StartCoroutine(WriteOnDeviceTRAMEMESURE2());

                // Removing 5 leading and 3 trailing bytes leaves only the payload, so item[0]
                // below is byte 5 of the frame.
                TrameATraiter1.RemoveRange(0, 5);
                TrameATraiter1.RemoveRange(TrameATraiter1.Count - 3, 3);

                // The list holds only this one payload, so the loop body runs once.
                var ListFrames1 = new List<byte[]>();
                ListFrames1.Add(TrameATraiter1.ToArray());
                foreach (byte[] item in ListFrames1)
                {
                    // Payload bytes 0-1 are shown as the HW version and bytes 2-3 as the SW
                    // version, each as two decimal numbers joined by a dot.
                    VersionSoftwareCarteMere.text ="SW:"+ item[2].ToString() + "." + item[3].ToString() +",HW:"+item[0].ToString() + "."+item[1].ToString();
                    // Bytes 20-21, high byte first, divided by 1000, so a raw 11500 gives 11.5.
                    BatteryChargeFloat = (item[20] * 256 + item[21]) / 1000f;

                    // The scale runs from MinBattery to MaxBattery. With the defaults, 11.5 V gives
                    // 0.75, shown as 75%.
                    float Pourcentage =(BatteryChargeFloat - MinBattery) / (MaxBattery - MinBattery);
                    // In-range ratios are shown rounded. A voltage below MinBattery shows 0% and
                    // one above MaxBattery shows 100%.
                    if (Pourcentage <= 1f && Pourcentage >= 0f)
                    {
                        BatteryChargeSlider.value = Pourcentage;
                        BatteryCharge.text = Mathf.RoundToInt(Pourcentage * 100f).ToString() + "%";

                    }
                    else if (Pourcentage < 0f)
                    {
                        BatteryChargeSlider.value = 0f;
                        BatteryCharge.text = 0.ToString() + "%";
                    }
                    else
                    {
                        BatteryChargeSlider.value = 1f;
                        BatteryCharge.text = 100.ToString()+ "%";
                    }
                    // The alert test uses the unclamped ratio, so anything that rounds to 10% or
                    // less opens the panel, including voltages below MinBattery. With the
                    // defaults, 10.2 V gives 10 and triggers it. The panel opens only once until
                    // MessageAlertDisplayed is cleared.
                    if ((Mathf.RoundToInt(Pourcentage * 100f) <= 10f) && !MessageAlertDisplayed)
                    {
                        PanelAlertLowBattery.SetActive(true);
                        MessageAlertDisplayed = true;
                    }


                }
            }
        }






        // Self-test reply. Battery polling is paused while it is handled, and the notification
        // hook runs whatever ModeAvanceNotif says. A CRC failure here is answered with 0xF1 after
        // 0.5 s instead of 0xF0.
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '5' && Value[9] == '0')
        {
            qRcode.stoprecupBat();
            Tester.Call("NotifReceive");
            DimensionTrameTest = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            byte[] Tableaurecu1 = ConvertHexStringToByteArray(Value);
            List<byte> TrameATraiter1 = new List<byte>();
            TrameATraiter1.AddRange(Tableaurecu1);
            if (Trame_ENVOIE.VerifCRC(TrameATraiter1.ToArray()))
            {
                StartCoroutine(WriteOnDeviceTRAMEMESURE2());

                TrameATraiter1.RemoveRange(0, 5);
                TrameATraiter1.RemoveRange(TrameATraiter1.Count - 3, 3);

                var ListFrames1 = new List<byte[]>();
                ListFrames1.Add(TrameATraiter1.ToArray());
                foreach (byte[] item in ListFrames1)
                {
                    TRAME_TEST.TEST_FORMAT = item[0];
                    // Bytes 1-2 here are high byte then low byte, so a raw 12345 gives 12.35 after
                    // rounding to two places.
                    TRAME_TEST.TENSION = (float)Math.Round((item[2] + 256f * item[1]) / 1000f, 2);
                    byte[] MACAdressWIFI = new byte[6];
                    Array.Copy(item, 3, MACAdressWIFI, 0, 6);
                    // BitConverter.ToString gives upper-case hex pairs joined by hyphens, six
                    // pairs for these six bytes.
                    TRAME_TEST.MAC_ADRESSwifi = BitConverter.ToString(MACAdressWIFI);
                    byte[] MACAdressBLUETOOTH = new byte[6];
                    Array.Copy(item, 9, MACAdressBLUETOOTH, 0, 6);
                    TRAME_TEST.MAC_ADRESSbluetooth = BitConverter.ToString(MACAdressBLUETOOTH);
                    // Only the raw byte is kept here. The label further down shows it as detected
                    // when it equals 230.
                    TRAME_TEST.ID_ACCELERO_ADXL344 = item[15];

                    if (item[16] == 0)
                    {
                        TRAME_TEST.EEPROM_STATE = "Absent";
                    }
                    else
                    {
                        TRAME_TEST.EEPROM_STATE = "Détecté";
                    }

                    if (item[25] == 0)
                    {
                        TRAME_TEST.STATE_IO_EXPANDER = "Absent";
                    }
                    else
                    {
                        TRAME_TEST.STATE_IO_EXPANDER = "Détecté";
                    }

                    // This is an exact match on 104, unlike the presence bytes around it, which
                    // only test for zero.
                    if (item[26] == 104)
                    {
                        TRAME_TEST.ID_ACCELERO_LSM9D = "Détecté";
                    }
                    else
                    {
                        TRAME_TEST.ID_ACCELERO_LSM9D = "Absent";
                    }

                    byte[] HW_SW_VERSIONATTINY = new byte[4];
                    Array.Copy(item, 27, HW_SW_VERSIONATTINY, 0, 4);
                    // Bytes 27-30 become "HW:a.b, SW:c.d" in that order.
                    TRAME_TEST.HW_SW_VERSIONATTINY = "HW:" + HW_SW_VERSIONATTINY[0].ToString() + "." + HW_SW_VERSIONATTINY[1].ToString() + ", SW:" + HW_SW_VERSIONATTINY[2].ToString() + "." + HW_SW_VERSIONATTINY[3].ToString();

                    // Temperature is in tenths, so a raw 253 gives 25.3; current is in
                    // thousandths, so a raw 450 gives 0.45.
                    TRAME_TEST.TEMPERATURE_SENSOR = (item[39] * 256f + item[40]) * 0.1f;
                    TRAME_TEST.ACTUAL_CURRENT = (item[41] * 256f + item[42]) * 0.001f;

                    byte[] STM32_VERSION = new byte[4];
                    Array.Copy(item, 43, STM32_VERSION, 0, 4);

                    TRAME_TEST.STM32_VERSION = "HW:2.2, SW:1.0";



                    if (item[47] == 0)
                    {
                        TRAME_TEST.MOTOR_STATE = "Absent";
                    }
                    else
                    {
                        TRAME_TEST.MOTOR_STATE = "Détecté";
                    }
                }
                // The labels are filled after the loop from TRAME_TEST, so they show the last
                // payload parsed.
                Tension.text = TRAME_TEST.TENSION.ToString("0.00") + "";
                MACADRESSWifi.text = TRAME_TEST.MAC_ADRESSwifi + "";
                MACADRESSBluetooth.text = TRAME_TEST.MAC_ADRESSbluetooth + "";
                if (TRAME_TEST.ID_ACCELERO_ADXL344 == 230)
                {
                    ID_ADXL.text = "Detecté";
                }
                else
                {
                    ID_ADXL.text = "Absent";
                }
                Etat_EEPROM.text = TRAME_TEST.EEPROM_STATE;
                Etat_IO_EXPANDER.text = TRAME_TEST.STATE_IO_EXPANDER;
                ID_LSM9D.text = TRAME_TEST.ID_ACCELERO_LSM9D + "";
                VersionHWSW.text = TRAME_TEST.HW_SW_VERSIONATTINY + "";
                Capteur_Temp.text = TRAME_TEST.TEMPERATURE_SENSOR.ToString() + "";
                Courant.text = TRAME_TEST.ACTUAL_CURRENT.ToString("0.000") + "";
                Version_STM32.text = TRAME_TEST.STM32_VERSION + "";
                Etat_Moteur.text = TRAME_TEST.MOTOR_STATE;
                // The serial number shown here comes from qRcode, not from the frame.
                Numero_Serie.text = qRcode.SystecCote;
                // Battery polling, paused at the top of this branch, resumes only on the good-CRC
                // path.
                qRcode.recupBat();
            }
            else
            {
                // Asks the device to send the self-test reply again.
                StartCoroutine(WriteOnDeviceTRAMEMESURENOK2());
            }

        }





       
        
        // Summary reply. After a good CRC it is acknowledged, decoded, handed to
        // WrittingResult.RapidValueSet, and followed by a 0x40 request. That request is how asking
        // for a summary leads on into downloading the measurement dump.
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '4' && Value[9] == '2')
        {
            if (ModeAvanceNotif)
            {
                Tester.Call("NotifReceive");
            }

            DimensionTrameTest = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            byte[] Tableaurecu1 = ConvertHexStringToByteArray(Value);
            List<byte> TrameATraiter1 = new List<byte>();
            TrameATraiter1.AddRange(Tableaurecu1);
            if (Trame_ENVOIE.VerifCRC(TrameATraiter1.ToArray()))
            {
                StartCoroutine(WriteOnDeviceTRAMEMESURE2());

                TrameATraiter1.RemoveRange(0, 5);
                TrameATraiter1.RemoveRange(TrameATraiter1.Count - 3, 3);


                // Payload layout, high byte first: bytes 0-1 time (/1000), 2-3 distance (/100),
                // 4-5 mean speed (/100), 8-9 current (raw), 10-11 power (/10). For example, 0x07,
                // 0xD0 in bytes 0-1 gives 2.0.
                Timer = (TrameATraiter1[0] * 256 + TrameATraiter1[1]) / 1000f;
                Distance = (TrameATraiter1[2] * 256 + TrameATraiter1[3]) / 100f;
                VitMoy = (TrameATraiter1[4] * 256 + TrameATraiter1[5]) / 100f;
                ConsoCourant = TrameATraiter1[8] * 256 + TrameATraiter1[9];
                Pconso = (TrameATraiter1[10] * 256 + TrameATraiter1[11]) / 10f;
                float PconsoEndurance = Pconso;

                // Codes outside the listed cases leave TypeDepart and TypeArret holding their
                // previous text.
                switch (TrameATraiter1[12])
                {
                    case 1:
                        TypeDepart = "Depart Immédiat";
                        break;
                    case 2:
                        TypeDepart = "Depart instant programmé";
                        break;
                }
                switch (TrameATraiter1[13])
                {
                    case 1:
                        TypeArret = "Fin de zone";
                        break;
                    case 2:
                        TypeArret = "Ligne d'arrivée";
                        break;
                    case 3:
                        TypeArret = "Arrêt immédiat";
                        break;
                    case 4:
                        TypeArret = "Distance maximum";
                        break;
                    case 5:
                        TypeArret = "Temps maximum";
                        break;
                }

                // RapidValueSet also receives the raw stop code, not only its text.
                WrittingResult.RapidValueSet(Timer, VitMoy, Distance, PconsoEndurance,TypeArret, TrameATraiter1[13]);
                // Sent immediately, while the acknowledgement coroutine started above is still in
                // its 0.2 s wait, so the 0x40 request leaves before the 0xF0.
                WriteOnDeviceTRAMESMESURE();
           }
                
        }



        // Marks whether this call opened a dump, so the assembly step below does not append the
        // same chunk a second time.
        bool openingChunk = false;
        finish = false;
        // A chunk counts as an opening chunk only when no dump is being assembled. While
        // CounterLoopRead is 1, a chunk matching the same pattern is appended as data instead.
        if (Value[0] == 'a' && Value[1] == '3' && Value[8] == '4' && Value[9] == '0' && CounterLoopRead == 0)
        {
            Loading = true;
            // Battery polling stays paused for the whole download and resumes when the race
            // closes.
            qRcode.stoprecupBat();
            if (ModeAvanceNotif)
            {
                Tester.Call("NotifReceive");
            }

            CounterLoopRead++;
            // Expected full size of the dump in bytes. The assembly below waits until at least
            // Dimension bytes have arrived.
            Dimension = Convert.ToInt32(Value.Substring(4, 4), 16) + 7;
            // The opening chunk starts a new TrameMesure entry. That entry lands at index
            // CounterOfreceivedTrame because the list already holds one entry per accepted dump.
            TrameMesure.Add(Value);
            openingChunk = true;

        }

        // Completeness is only checked on chunks after the opening one. A dump that fits entirely
        // in its first chunk is therefore decoded only when another chunk arrives.
        if (CounterLoopRead > 0 && !openingChunk)
        {
            Tester.Call("Logger", 5);

            // Chunks are concatenated as hex text, and the whole accumulated string is converted
            // again on every chunk. An odd total length makes the conversion throw.
            TrameMesure[CounterOfreceivedTrame] = TrameMesure[CounterOfreceivedTrame] + Value;
            
            byte[] Tableaurecu1 = ConvertHexStringToByteArray(TrameMesure[CounterOfreceivedTrame]);


            // Bytes beyond Dimension are kept, and they take part in the CRC check and in the
            // record split.
            if (Tableaurecu1.Length >= Dimension)
            {

                List<byte> TrameATraiter1 = new List<byte>();
                TrameATraiter1.AddRange(Tableaurecu1);
                if (Trame_ENVOIE.VerifCRC(TrameATraiter1.ToArray()))
                {

                    TrameATraiter1.RemoveRange(0, 5);
                    TrameATraiter1.RemoveRange(TrameATraiter1.Count - 3, 3);

                    var ListFrames1 = new List<byte[]>();

                    // Integer division happens before the conversion to float. With 66 payload
                    // bytes this gives 2 records; 70 bytes also give 2, and the last 4 bytes are
                    // ignored.
                    float recordCount =TrameATraiter1.Count/33;
                    int record = 0;

                    for (record = 0; record < recordCount; record++)
                    {
                        List<byte> TrameATraitersa = new List<byte>();
                        TrameATraitersa.AddRange(TrameATraiter1.GetRange(record * 33, 33));
                        ListFrames1.Add(TrameATraitersa.ToArray());

                        /// <summary>
                        /// A record counts as data when its measure number in bytes 0-1 is
                        /// non-zero, and the first record of each dump always counts. A later
                        /// record numbered 0 ends the race, which the else branch handles.
                        /// </summary>
                        if ((TrameATraitersa[0] * 256 + TrameATraitersa[1] != 0) || (record == 0))
                        {
                            // Every data record restarts the five-second quiet timer, so the timer
                            // can only expire after the last record of the download.
                            if (Isrunning)
                            {
                                StopCoroutine("ForceReceptionResultat");
                                StartCoroutine("ForceReceptionResultat");
                            }
                            else
                            {
                                StartCoroutine("ForceReceptionResultat");
                            }
                            // Records are stored raw; decoding into Mesure waits until the race
                            // closes.
                            Stockage_MesureONERace.Add(TrameATraitersa.ToArray());

                            Tester.Call("Logger", TrameATraitersa[0] * 256 + TrameATraitersa[1]);

                        }
                        else
                        {
                            // End marker. The race is closed here at once with the same decode,
                            // graph, averaging and save steps as in ForceReceptionResultat.
                            // Loading becomes false, so the pending quiet timer later does
                            // nothing.
                            Tester.Call("Logger", 2);
                            float Axe_X = 0f;
                            float Axe_Y = 0f;
                            float Speed = 0f;
                            float DistanceMax = 0f;
                            float TimeMax = 0f;
                            float Power = 0f;

                            List<Mesure> listMesure = new List<Mesure>();
                            var Pointposition = new List<Vector2>();
                            var RectTransformList = new List<RectTransform>();
                            Dictionary<int, Vector2> AllPoints = new Dictionary<int, Vector2>();

                            // Same clearing as in ForceReceptionResultat: index 0 is removed until
                            // PrecedantPT is empty, and everything except Origin is destroyed.
                            if (PrecedantPT.Count > 0)
                            {
                                int i2 = 0;
                                while (i2 < PrecedantPT.Count)
                                {
                                    if (!PrecedantPT[i2].name.Equals("Origin"))
                                    {
                                        Destroy(PrecedantPT[i2]);
                                        PrecedantPT.RemoveAt(i2);
                                    }
                                    else
                                    {
                                        PrecedantPT.RemoveAt(i2);
                                    }
                                    this.testerCount++;
                                }
                            }



                            RectTransformList.Add(Origin);


                            // Only records stored before the end marker are decoded; the
                            // zero-numbered record itself was never stored.
                            foreach (byte[] item in Stockage_MesureONERace)
                            {
                                byte[] tableauAccelero = new byte[] { item[4], item[5] };

                                Mesure TrameMesuree = new Mesure();
                                TrameMesuree.MEASURE_NUMBER = item[0] * 256 + item[1];
                                TrameMesuree.INSTANT_TIME = (item[2] * 256 + item[3]) / 1000f;
                                TrameMesuree.ACCELEROMETER_Xaxis = BitConverter.ToInt16(tableauAccelero, 0) * 0.00006103515625f * 9.80665f;
                                TrameMesuree.ACCELEROMETER_Yaxis = BitConverter.ToInt16(new byte[] { item[6], item[7] }, 0) * 0.00006103515625f * 9.80665f;
                                TrameMesuree.ACCELEROMETER_Zaxis = BitConverter.ToInt16(new byte[] { item[8], item[9] }, 0) * 0.00006103515625f * 9.80665f;
                                TrameMesuree.GYROSCOPE_Xaxis = item[10] * 256 + item[11];
                                TrameMesuree.GYROSCOPE_Yaxis = item[12] * 256 + item[13];
                                TrameMesuree.GYROSCOPE_Zaxis = item[14] * 256 + item[15];
                                TrameMesuree.MAGNETOMETER_Xaxis = item[16] * 256 + item[17];
                                TrameMesuree.MAGNETOMETER_Yaxis = item[18] * 256 + item[19];
                                TrameMesuree.MOTOR_ROTATION = item[20] * 256 + item[21];
                                TrameMesuree.VITESSE = (item[22] * 256 + item[23]) / 100f;
                                TrameMesuree.DISTANCE = (item[24] * 256 + item[25]) / 100f;
                                TrameMesuree.RGB = item[26];
                                TrameMesuree.TENSION = (item[27] * 256 + item[28]) / 1000f;
                                TrameMesuree.COURANT = (item[29] * 256 + item[30]) / 1000f;
                                TrameMesuree.TEMPERATURE = item[31] * 256 + item[32];

                                listMesure.Add(TrameMesuree);

                                Axe_X = Axe_X + TrameMesuree.ACCELEROMETER_Xaxis;
                                Axe_Y = Axe_Y + TrameMesuree.ACCELEROMETER_Yaxis;
                                Speed = Speed + TrameMesuree.VITESSE;

                                if (TrameMesuree.DISTANCE >= DistanceMax)
                                {
                                    DistanceMax = TrameMesuree.DISTANCE;
                                }
                                if (TrameMesuree.INSTANT_TIME >= TimeMax)
                                {
                                    TimeMax = TrameMesuree.INSTANT_TIME;
                                }

                                // Uses the same fraction-of-maximum coordinates as
                                // ForceReceptionResultat.
                                Pointposition.Add(new Vector2((TrameMesuree.INSTANT_TIME * 1000f) / TakeConfiguration.MaxDuration, (TrameMesuree.VITESSE * 100f) / TakeConfiguration.MaxSpeed));
                                Power = Power + (TrameMesuree.TENSION * TrameMesuree.COURANT);
                            }

                            int x = 0;
                            AllPoints = Pointposition.ToDictionary(item => x++, values => values);
                            // Spikes are flattened before plotting; see LissageCourbe for the
                            // rule.
                            AllPoints = LissageCourbe(AllPoints);


                            int i = 0;
                            // The zone markers come from TakeConfiguration, not from the received
                            // records, so the configured zones are drawn over the measured curve.
                            foreach (float item in TakeConfiguration.ListSpeed)
                            {
                                Debug.Log("speed coeff: " + (item / TakeConfiguration.MaxSpeed));
                                Debug.Log("Time coeff: " + (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration));
                                GameObject gameObjectGRAPH = new GameObject();
                                if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration > 0.5)
                                {
                                    if (item / TakeConfiguration.MaxSpeed > 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                                    }
                                    else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                                    }
                                    else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), 0f, 0f);
                                    }
                                }
                                else if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration < 0.5f)
                                {
                                    if (item / TakeConfiguration.MaxSpeed > 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                                    }
                                    else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                                    }
                                    else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), 0f, 0f);
                                    }

                                }
                                else if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration == 0.5f)
                                {
                                    if (item / TakeConfiguration.MaxSpeed > 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(0f, ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                                    }
                                    else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(0f, -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                                    }
                                    else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                                    {
                                        gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                                        gameObjectGRAPH.transform.localPosition = new Vector3(0f, 0f, 0f);
                                    }

                                }
                                gameObjectGRAPH.GetComponentInChildren<Text>().text = "Z" + (i + 1).ToString();
                                RectTransformList.Add(gameObjectGRAPH.GetComponent<RectTransform>());
                                i++;
                            }

                            foreach (var item in RectTransformList)
                            {
                                PrecedantPT.Add(item.gameObject);
                            }



                            List<Vector2> pointposition2 = new List<Vector2>();

                            foreach (var item2 in RectTransformList)
                            {
                                var PivotPoint = new Vector2(item2.transform.localPosition.x, item2.transform.localPosition.y);
                                pointposition2.Add(PivotPoint);
                            }

                            GraphconnectConstruct.Points = pointposition2.ToArray();


                            GraphConstructor.m_points = AllPoints.Values.ToArray();
                            GraphConstructor.color = new Color(47f / 255, 213f / 255, 254f / 255);



                            EndingTime = TimeMax;
                            float DeltaTime = 0.02f;
                            // The 0.02 step and the averages follow the same rules as in
                            // ForceReceptionResultat.
                            Econso = Power * DeltaTime;
                            AccMoyX = Axe_X / Stockage_MesureONERace.Count;
                            AccMoyY = Axe_Y / Stockage_MesureONERace.Count;
                            Vmoy = Speed / Stockage_MesureONERace.Count;

                            WrittingResult.ValueSet(EndingTime, Vmoy, AccMoyX, AccMoyY, DistanceMax, Econso);

                            Loading = false;

                            SavingResult mesmesures = new SavingResult();
                            mesmesures.Name = RecupINFOcourse.GetNameCourse();
                            mesmesures.ListMeasure.AddRange(listMesure);

                            // Saved before the buffers below are reset.
                            SaverScript.savingDataForNextSession(mesmesures.Name, mesmesures.ListMeasure);

                            // This reset path is the only one that sets finish, which keeps the
                            // index from moving on after the loop.
                            TrameMesure = new List<string>();
                            Stockage_MesureONERace = new List<byte[]>();
                            finish = true;
                            CounterOfreceivedTrame = 0;
                            qRcode.recupBat();


                        }

                    }
                    // Runs once per decoded dump, whether or not that dump ended the race.
                    Tester.Call("Logger", 1);
                    // Every dump that passes its CRC is acknowledged with 0xF0 after 0.2 s.
                    StartCoroutine(WriteOnDeviceTRAMEMESURE2());
                    // Only a dump that did not end the race moves the index on, so the next
                    // opening chunk is added at that new index.
                    if (!finish)
                    {
                        CounterOfreceivedTrame++;
                    }
                    // Returns to waiting for an opening chunk.
                    CounterLoopRead = 0;
                }
                else
                {
                    // Each rejected dump adds a line of text under Container;
                    // WriteOnDeviceTRAMESTARTIMMEDIAT removes these lines.
                    GameObject TextGameobject = new GameObject();
                    Text TextForDisplaying = Instantiate(TextPrefab, Container.transform).GetComponent<Text>();
                    // Shows the CRC computed by Trame_ENVOIE next to the two received CRC bytes,
                    // which sit third and second from the end. The entry is dropped so that the
                    // resent dump opens a new one, then 0xF1 asks for a resend.
                    TextForDisplaying.text = "not the good CrC:" + Trame_ENVOIE.ucCrcHigh.ToString() + "!=" + TrameATraiter1[TrameATraiter1.Count - 3].ToString() + ", " + Trame_ENVOIE.ucCrcLow.ToString() + "!=" + TrameATraiter1[TrameATraiter1.Count - 2].ToString();
                    TrameMesure.RemoveAt(CounterOfreceivedTrame);
                    CounterLoopRead = 0;

                    StartCoroutine(WriteOnDeviceTRAMEMESURENOK2());
                }

            }

        }
        openingChunk = false;
    }









    /// <summary>
    /// Draws only the zone markers, and the line through them, from TakeConfiguration, using the
    /// same placement rule as the result builders and no measurement data. Markers made here are
    /// not added to PrecedantPT, and earlier markers are not removed, so later result builds leave
    /// them in place.
    /// </summary>
    public void testfonction()
    {
        int i = 0;
        var RectTransformList = new List<RectTransform>();
        RectTransformList.Add(Origin);

        foreach (float item in TakeConfiguration.ListSpeed)
        {
            Debug.Log("speed coeff: " + (item / TakeConfiguration.MaxSpeed));
            Debug.Log("Time coeff: " + (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration));
            GameObject gameObjectGRAPH = new GameObject();
            if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration > 0.5)
            {
                if (item / TakeConfiguration.MaxSpeed > 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                }
                else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                }
                else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * ((TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration) - 0.5f), 0f, 0f);
                }
            }
            else if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration < 0.5f)
            {
                if (item / TakeConfiguration.MaxSpeed > 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                }
                else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                }
                else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(-ZoneGraph.GetComponent<RectTransform>().rect.width * (0.5f - (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration)), 0f, 0f);
                }

            }
            else if (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration == 0.5f)
            {
                if (item / TakeConfiguration.MaxSpeed > 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(0f, ZoneGraph.GetComponent<RectTransform>().rect.height * ((item / TakeConfiguration.MaxSpeed) - 0.5f), 0f);
                }
                else if (item / TakeConfiguration.MaxSpeed < 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(0f, -ZoneGraph.GetComponent<RectTransform>().rect.height * (0.5f - (item / TakeConfiguration.MaxSpeed)), 0f);
                }
                else if (item / TakeConfiguration.MaxSpeed == 0.5f)
                {
                    gameObjectGRAPH = Instantiate(PrefabPointGraph, new Vector3(ZoneGraph.GetComponent<RectTransform>().rect.width * (TakeConfiguration.ListTime[i] / TakeConfiguration.MaxDuration), ZoneGraph.GetComponent<RectTransform>().rect.height * (item / TakeConfiguration.MaxSpeed), 0f), ZoneGraph.transform.rotation, ZoneGraph.transform);
                    gameObjectGRAPH.transform.localPosition = new Vector3(0f, 0f, 0f);
                }
            }
            gameObjectGRAPH.GetComponentInChildren<Text>().text = "Z" + (i + 1).ToString();
            RectTransformList.Add(gameObjectGRAPH.GetComponent<RectTransform>());
            i++;
        }
        var pointposition2 = new List<Vector2>();

        foreach (var item in RectTransformList)
        {
            var pp = new Vector2(item.transform.localPosition.x, item.transform.localPosition.y);
            pointposition2.Add(pp);
        }


        GraphconnectConstruct.Points = null;
        GraphconnectConstruct.Points = pointposition2.ToArray();
    }

    /// <summary>
    /// Disconnects through the helper, re-arms the low-battery alert, resets the address label to
    /// "Bluetooth" and stops battery polling. Unlike Disconnection, it does not change
    /// AskedDisconnection.
    /// </summary>
    public void Disconnect()
    {
        Tester.Call("disconnect");
        MessageAlertDisplayed = false;
        BleMacAdressRetour.text = "Bluetooth";
        DisconnectButton.SetActive(false);
        qRcode.stoprecupBat();

    }

    /// <summary>
    /// Sends command 0x10 with no parameters; the reply comes back to setRead as an "a3...10"
    /// frame. The NotifSend hook runs only in ModeAvanceNotif.
    /// </summary>
    public void WriteAskInfo()
    {
        byte[] paramateurdebase2 = new byte[0];
        if (ModeAvanceNotif)
        {
            Tester.Call("NotifSend");
        }
   
        byte[] test2 = Trame_ENVOIE.EnvoiTrame(0x10, paramateurdebase2);
        Tester.Call<byte>("writeUnityByte", test2);        
    }


    /// <summary>
    /// Sends 0x50 with parameter 1 and schedules the matching stop request ten seconds later.
    /// Replies with command 50 are decoded in setRead.
    /// </summary>
    public void WriteAskForTest()
    {
        byte[] paramateurdebase2 = new byte[] { 1 };
        Tester.Call("NotifSend");
        byte[] test2 = Trame_ENVOIE.EnvoiTrame(0x50, paramateurdebase2);
        Tester.Call<byte>("writeUnityByte", test2);
        StartCoroutine("WaitForEndOfTest");
    }

    /// <summary>
    /// Same 0x50 command with parameter 2; WaitForEndOfTest sends it.
    /// </summary>
    public void WriteAskStopTest()
    {
        byte[] paramateurdebase2 = new byte[] { 2 };
        Tester.Call("NotifSend");
        byte[] test2 = Trame_ENVOIE.EnvoiTrame(0x50, paramateurdebase2);
        Tester.Call<byte>("writeUnityByte", test2);
    }

    /// <summary>
    /// Acknowledges a good frame by writing the single byte 0xF0, not a framed command. It waits
    /// 0.2 s of scaled game time first, so the write stalls while Time.timeScale is 0. If the
    /// helper throws, AlertNoConnexion is shown instead.
    /// </summary>
    public IEnumerator WriteOnDeviceTRAMEMESURE2()
    {
        yield return new WaitForSeconds(0.2f);
        byte[] paramateurdebase = new byte[] { 0xF0 };
        try
        {
            Tester.Call<byte>("writeUnityByte", paramateurdebase);        
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
        }
        OKreçu = false;

    }


    /// <summary>
    /// Same as the 0xF0 acknowledgement but writes 0xF1 after 0.5 s. It follows a CRC failure on
    /// the self-test and dump paths.
    /// </summary>
    public IEnumerator WriteOnDeviceTRAMEMESURENOK2()
    {
        yield return new WaitForSeconds(0.5f);
        byte[] paramateurdebase = new byte[] { 0xF1 };
        try
        {
            Tester.Call<byte>("writeUnityByte", paramateurdebase);
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
        }
        OKreçu = false;
    }

    
    /// <summary>
    /// Maps a dropdown index 0-7 to the byte of the same value. Any other index falls to default,
    /// which logs 0 and returns 0x00. Both configuration builders call it with the constant 4, so
    /// every zone colour is sent as 0x04.
    /// </summary>
    public byte ReturnColor(int ValueDropDown)
    {
        byte Couleur = 0x00;
        switch (ValueDropDown)
        {
            //blanc
            case 0:
                Couleur = 0x00;
                break;
            //bleu
            case 1:
                Couleur = 0x01;
                break;

            //jaune
            case 2:
                Couleur = 0x02;
                break;
            //vert
            case 3:
                Couleur = 0x03;
                break;
            //cyan
            case 4:
                Couleur = 0x04;
                break;
            //magenta
            case 5:
                Couleur = 0x05;
                break;
            //rouge
            case 6:
                Couleur = 0x06;
                break;
            //noir
            case 7:
                Couleur = 0x07;
                break;
            default:
                Debug.Log(Couleur);
                break;
        }
        return Couleur;
    }


    /// <summary>
    /// Builds a configuration frame and sends it as command 0x21. Only the wheel diameter, both
    /// tooth counts, the ModeArret choice, maxDuration and the current time vary; every other field
    /// is constant. The calibration countdown starts only when the helper call did not throw.
    /// </summary>
    public void WriteOnDeviceTRAMECalibration()
    {
        bool SendingCalib = false;
        int hour = DateTime.Now.Hour;
        int minute = DateTime.Now.Minute;
        int seconds = DateTime.Now.Second;
        int milliseconds = DateTime.Now.Millisecond;


        TRAME_CONFIG trame = new TRAME_CONFIG();

        //Steady value
        trame.RACETRACK_LENGTH[0] = 0x005;
        // Two-byte fields are high byte first: {0x05, 0xDC} is 1500, and DAMIER_LENGTH 0x19 is 25.
        trame.RACETRACK_LENGTH[1] = 0x00DC;
        trame.DAMIER_LENGTH = 0x19;

        //Wheel diameter in millimeters
        if (WheelDiameter.text != "")
        {
            // The diameter is sent in tenths: "65.5" becomes 655 = 0x028F and is sent as 0x02,
            // 0x8F. BitConverter.GetBytes follows the device byte order, so [1] is the high byte
            // only on little-endian hardware. float.Parse uses the current culture's decimal
            // separator, and values above 65535 tenths lose their upper bits.
            trame.WHEEL_DIAMETER[0] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10f))[1];
            trame.WHEEL_DIAMETER[1] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10f))[0];
        }
        else
        {
            // With the field empty, 60 becomes 600 = 0x0258.
            trame.WHEEL_DIAMETER[0] = BitConverter.GetBytes((int)(60f * 10f))[1];
            trame.WHEEL_DIAMETER[1] = BitConverter.GetBytes((int)(60f * 10f))[0];
        }

        //Number of pinion
        if (NumberDentPignon.text != "")
        {
            // Only the low byte of the parsed int is kept, so 300 would be sent as 44.
            // ControlValue rejects values above 255 before this point.
            trame.DENT_PIGNON_MOTOR_NBR = BitConverter.GetBytes(int.Parse(NumberDentPignon.text))[0];
        }
        else
        {
            trame.DENT_PIGNON_MOTOR_NBR = 12;
        }
        //Number of rear wheel sleeve teeth
        if (NumberDentAxe.text != "")
        {
            trame.DENT_COURONNE_AXEROUE_NBR = BitConverter.GetBytes(int.Parse(NumberDentAxe.text))[0];
        }
        else
        {
            trame.DENT_COURONNE_AXEROUE_NBR = 40;
        }

        //Type of motricity
        trame.CONFIG_VEHICULE = 0x08;

        //Type of stopping the race
        if (ModeArret.value == 0)
        {
            // ModeArret index 0 sends 0; any other index sends 1.
            trame.CONFIG_RACE = 0x0;
        }
        else
        {
            trame.CONFIG_RACE = 0x1;
        }

        //Value don't know the function
        trame.NOT_DEFINE = 0x00;

        //Steady value
        trame.MEASUREMENT_PERIODICITY = 0x14;

        //Function to determine the colors of zones on the track
        trame.COLOR_STARTLINE = ReturnColor(4);
        trame.COLOR_INTERMEDIATE_ONE = ReturnColor(4);
        trame.COLOR_INTERMEDIATE_TWO = ReturnColor(4);
        // The end-line colour copies the start-line one.
        trame.COLOR_ENDLINE = trame.COLOR_STARTLINE;

        //Under condition and default value of Maxduration
        if (maxDuration[0]!=0 || maxDuration[1] != 0)
        {
            // A non-zero maxDuration is sent as given. All zeros fall back to 0x1388, which is
            // 5000.
            trame.MAX_DURATION_COURSE[0]= maxDuration[0];
            trame.MAX_DURATION_COURSE[1]= maxDuration[1];
        }
        else
        {
            trame.MAX_DURATION_COURSE[0] = 0x13;
            trame.MAX_DURATION_COURSE[1] = 0x88;
        }

        //Steady value
        trame.VMIN[0] = 0x005;
        // Constant limits and three preset zones: VMIN 0x05DC = 1500 and VMAX 0x07D0 = 2000, then
        // V1/T1 = 255/241, V2/T2 = 281/1000 and V3/T3 = 542/750. Zones 4 to 10 are all zero.
        trame.VMIN[1] = 0x00DC;
        trame.VMAX[0] = 0x007;
        trame.VMAX[1] = 0x00D0;
        trame.V1[0] = 0x000;
        trame.V1[1] = 0x00FF;
        trame.T1[0] = 0x000;
        trame.T1[1] = 0x00F1;
        trame.V2[0] = 0x001;
        trame.V2[1] = 0x0019;
        trame.T2[0] = 0x003;
        trame.T2[1] = 0x00E8;
        trame.V3[0] = 0x002;
        trame.V3[1] = 0x001E;
        trame.T3[0] = 0x002;
        trame.T3[1] = 0x00EE;
        trame.V4[0] = 0x000;
        trame.V4[1] = 0x00;
        trame.T4[0] = 0x000;
        trame.T4[1] = 0x00;
        trame.V5[0] = 0x000;
        trame.V5[1] = 0x000;
        trame.T5[0] = 0x000;
        trame.T5[1] = 0x000;
        trame.V6[0] = 0x000;
        trame.V6[1] = 0x000;
        trame.T6[0] = 0x000;
        trame.T6[1] = 0x000;
        trame.V7[0] = 0x000;
        trame.V7[1] = 0x000;
        trame.T7[0] = 0x000;
        trame.T7[1] = 0x000;
        trame.V8[0] = 0x000;
        trame.V8[1] = 0x000;
        trame.T8[0] = 0x000;
        trame.T8[1] = 0x000;
        trame.V9[0] = 0x000;
        trame.V9[1] = 0x000;
        trame.T9[0] = 0x000;
        trame.T9[1] = 0x000;
        trame.V10[0] = 0x000;
        trame.V10[1] = 0x000;
        trame.T10[0] = 0x000;
        trame.T10[1] = 0x000;
        // 200 = 0x00C8, sent as 0x00, 0xC8 on little-endian hardware.
        trame.VLente[0] = BitConverter.GetBytes(200)[1];
        trame.VLente[1] = BitConverter.GetBytes(200)[0];

        //Function for date byte to byte
        trame.HOURS = BitConverter.GetBytes(DateTime.Now.Hour)[0];
        // Local clock time: hour, minute and second as one byte each, and milliseconds as two
        // bytes high first, so 845 ms gives 0x03, 0x4D.
        trame.MINUTES = BitConverter.GetBytes(DateTime.Now.Minute)[0];
        trame.SECONDS = Convert.ToByte(DateTime.Now.Second);
        trame.MILLISECONDS[0] = (BitConverter.GetBytes(DateTime.Now.Millisecond))[1];
        trame.MILLISECONDS[1] = (BitConverter.GetBytes(DateTime.Now.Millisecond))[0];

        //Creating the trame as a Byte List
        var paramateurdebase = new List<byte>();
        // The order of these appends is the payload layout. Reordering them changes which field
        // the device reads each byte into.
        paramateurdebase.AddRange(trame.RACETRACK_LENGTH);
        paramateurdebase.Add(trame.DAMIER_LENGTH);
        paramateurdebase.AddRange(trame.WHEEL_DIAMETER);
        paramateurdebase.Add(trame.DENT_PIGNON_MOTOR_NBR);
        paramateurdebase.Add(trame.DENT_COURONNE_AXEROUE_NBR);
        paramateurdebase.Add(trame.CONFIG_VEHICULE);
        paramateurdebase.Add(trame.CONFIG_RACE);
        paramateurdebase.Add(trame.NOT_DEFINE);
        paramateurdebase.Add(trame.MEASUREMENT_PERIODICITY);
        paramateurdebase.Add(trame.COLOR_STARTLINE);
        paramateurdebase.Add(trame.COLOR_INTERMEDIATE_ONE);
        paramateurdebase.Add(trame.COLOR_INTERMEDIATE_TWO);
        paramateurdebase.Add(trame.COLOR_ENDLINE);
        paramateurdebase.AddRange(trame.MAX_DURATION_COURSE);
        paramateurdebase.AddRange(trame.VMIN);
        paramateurdebase.AddRange(trame.VMAX);
        paramateurdebase.AddRange(trame.V1);
        paramateurdebase.AddRange(trame.T1);
        paramateurdebase.AddRange(trame.V2);
        paramateurdebase.AddRange(trame.T2);
        paramateurdebase.AddRange(trame.V3);
        paramateurdebase.AddRange(trame.T3);
        paramateurdebase.AddRange(trame.V4);
        paramateurdebase.AddRange(trame.T4);
        paramateurdebase.AddRange(trame.V5);
        paramateurdebase.AddRange(trame.T5);
        paramateurdebase.AddRange(trame.V6);
        paramateurdebase.AddRange(trame.T6);
        paramateurdebase.AddRange(trame.V7);
        paramateurdebase.AddRange(trame.T7);
        paramateurdebase.AddRange(trame.V8);
        paramateurdebase.AddRange(trame.T8);
        paramateurdebase.AddRange(trame.V9);
        paramateurdebase.AddRange(trame.T9);
        paramateurdebase.AddRange(trame.V10);
        paramateurdebase.AddRange(trame.T10);
        paramateurdebase.AddRange(trame.VLente);
        paramateurdebase.Add(trame.HOURS);
        paramateurdebase.Add(trame.MINUTES);
        paramateurdebase.Add(trame.SECONDS);
        paramateurdebase.AddRange(trame.MILLISECONDS);

        // EnvoiTrame wraps the payload under command 0x21. Unlike WriteOnDeviceTRAMECONFIGAUTO, no
        // NotifSend call comes before it here.
        var test = Trame_ENVOIE.EnvoiTrame(0x21, paramateurdebase.ToArray());
        try
        {
            Tester.Call<byte>("writeUnityByte", test);
            SendingCalib = true;
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
            SendingCalib = false;
        }
        if (SendingCalib)
        {
            // Started by name, so it can be stopped with the same string.
            StartCoroutine("WaitForCalibration");
        }
    }


    /// <summary>
    /// A fixed countdown of about 11 seconds that does not wait for any reply from the device. The
    /// slider steps through 0 to 10, one real second apart, with the close button disabled;
    /// afterwards the OK state is shown and the button is enabled again.
    /// </summary>
    public IEnumerator WaitForCalibration()
    {
        int countdown = 0;

        CalibNon_OK_Text.SetActive(true);
        CalibSliderGameObject.SetActive(true);
        Calib_OK_Text.SetActive(false);
        CloseWindowsCalib.GetComponent<Button>().interactable = false;
        ValidCalib.isOn = false;
        while (countdown <= 10)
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

    /// <summary>
    /// Sends the user's configuration (track length, wheel, teeth, drive type and up to ten
    /// speed/time zones) as command 0x21. The toggle acts as a one-shot button: the method only
    /// works while it is off, and ResetStateButtonSend turns it back on three real seconds later.
    /// Any exception while building the frame, such as a parse error in a text field, takes the
    /// outer catch and shows the same alert as a failed send.
    /// </summary>
    public void WriteOnDeviceTRAMECONFIGAUTO(Toggle value)
    {
        // When the toggle is on, the method returns at once, so switching it back on from
        // ResetStateButtonSend does not send again.
        if (!value.isOn)
        {
            try
            {
                int hour = DateTime.Now.Hour;
                int minute = DateTime.Now.Minute;
                int seconds = DateTime.Now.Second;
                int milliseconds = DateTime.Now.Millisecond;


                TRAME_CONFIG trame = new TRAME_CONFIG();

                //Validation of the length and other default value
                if (maxLength[0] != 0 || maxLength[1] != 0)
                {
                    // maxLength replaces the 1500 default when either of its bytes is non-zero.
                    trame.RACETRACK_LENGTH[0] = maxLength[0];
                    trame.RACETRACK_LENGTH[1] = maxLength[1];
                }
                else
                {
                    trame.RACETRACK_LENGTH[0] = 0x005;
                    trame.RACETRACK_LENGTH[1] = 0x00DC;
                }
                trame.DAMIER_LENGTH = 0x19;

                //Wheel diameter in millimeters entry /exit
                if (WheelDiameter.text != "")
                {
                    trame.WHEEL_DIAMETER[0] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10f))[1];
                    trame.WHEEL_DIAMETER[1] = BitConverter.GetBytes((int)(float.Parse(WheelDiameter.text) * 10f))[0];
                }
                else
                {
                    trame.WHEEL_DIAMETER[0] = BitConverter.GetBytes((int)(60f * 10f))[1];
                    trame.WHEEL_DIAMETER[1] = BitConverter.GetBytes((int)(60f * 10f))[0];
                }


                //Number of pinion
                if (NumberDentPignon.text != "")
                {
                    trame.DENT_PIGNON_MOTOR_NBR = BitConverter.GetBytes(int.Parse(NumberDentPignon.text))[0];
                }
                else
                {
                    trame.DENT_PIGNON_MOTOR_NBR = 12;
                }
                //Number of rear wheel sleeve teeth
                if (NumberDentAxe.text != "")
                {
                    trame.DENT_COURONNE_AXEROUE_NBR = BitConverter.GetBytes(int.Parse(NumberDentAxe.text))[0];
                }
                else
                {
                    trame.DENT_COURONNE_AXEROUE_NBR = 40;
                }

                //Type of motricity
                if (MotricityType.captionText.text.Equals("Propulsion"))
                {
                    // The drive type is read from the caption text: "Propulsion" sends 0x00, while
                    // "Traction" and any other text send 0x01.
                    trame.CONFIG_VEHICULE = 0x00;
                }
                else if (MotricityType.captionText.text.Equals("Traction"))
                {
                    trame.CONFIG_VEHICULE = 0x01;
                }
                else
                {
                    trame.CONFIG_VEHICULE = 0x01;
                }

                //Type of stopping the race
                trame.CONFIG_RACE = 0x1;
                if (qRcode.ModeCompetition)
                {
                    trame.CONFIG_RACE = 0x1;
                }

                //Value don't know the function
                trame.NOT_DEFINE = 0x00;

                //Steady value
                trame.MEASUREMENT_PERIODICITY = 0x14;

                //Function to determine the colors of zones on the track
                trame.COLOR_STARTLINE = ReturnColor(4);
                trame.COLOR_INTERMEDIATE_ONE = ReturnColor(4);
                trame.COLOR_INTERMEDIATE_TWO = ReturnColor(4);
                trame.COLOR_ENDLINE = trame.COLOR_STARTLINE;

                //Under condition and default value of Maxduration
                if (maxDuration[0] != 0 || maxDuration[1] != 0)
                {
                    trame.MAX_DURATION_COURSE[0] = maxDuration[0];
                    trame.MAX_DURATION_COURSE[1] = maxDuration[1];
                }
                else
                {
                    trame.MAX_DURATION_COURSE[0] = 0x13;
                    trame.MAX_DURATION_COURSE[1] = 0x88;
                }
                //Steady value
                trame.VMIN[0] = 0x005;
                trame.VMIN[1] = 0x00DC;
                trame.VMAX[0] = 0x004;
                // VMAX is 0x04B0 = 1200 here, against 2000 in the calibration frame.
                trame.VMAX[1] = 0x00B0;

                //maximum and minimal speed of the simulation, width ond length of the circuit
                if (SpeedList.Count > 0 && TimeList.Count > 0)
                {

                    // Zone k (1-10) takes SpeedList and TimeList entries 2k-2 and 2k-1 as its high
                    // and low byte. Zones after the first are filled only when both lists hold
                    // more than 2k-2 entries; otherwise they get zeros. With an odd-length list,
                    // reading a zone's second byte throws, and that lands in the outer catch.
                    trame.V1[0] = SpeedList[0];
                    trame.V1[1] = SpeedList[1];
                    trame.T1[0] = TimeList[0];
                    trame.T1[1] = TimeList[1];
                    if (SpeedList.Count > 2 && TimeList.Count > 2)
                    { 
                    trame.V2[0] = SpeedList[2];
                    trame.V2[1] = SpeedList[3];
                    trame.T2[0] = TimeList[2];
                    trame.T2[1] = TimeList[3];
                    }
                    else
                    {
                        trame.V2[0] = 0x000;
                        trame.V2[1] = 0x000;
                        trame.T2[0] = 0x000;
                        trame.T2[1] = 0x000;
                    }
                    if (SpeedList.Count > 4 && TimeList.Count > 4)
                    { 
                        trame.V3[0] = SpeedList[4];
                        trame.V3[1] = SpeedList[5];
                        trame.T3[0] = TimeList[4];
                        trame.T3[1] = TimeList[5];
                    }
                    else
                    {
                        trame.V3[0] = 0x000;
                        trame.V3[1] = 0x000;
                        trame.T3[0] = 0x000;
                        trame.T3[1] = 0x000;
                    }
                    if (SpeedList.Count > 6 && TimeList.Count > 6)
                    {
                        trame.V4[0] = SpeedList[6];
                        trame.V4[1] = SpeedList[7];
                        trame.T4[0] = TimeList[6];
                        trame.T4[1] = TimeList[7];
                    }
                    else
                    {
                        trame.V4[0] = 0x000;
                        trame.V4[1] = 0x000;
                        trame.T4[0] = 0x000;
                        trame.T4[1] = 0x000;
                    }
                    if (SpeedList.Count > 8 && TimeList.Count > 8)
                    {
                        trame.V5[0] = SpeedList[8];
                        trame.V5[1] = SpeedList[9];
                        trame.T5[0] = TimeList[8];
                        trame.T5[1] = TimeList[9];
                    }
                    else
                    {
                        trame.V5[0] = 0x000;
                        trame.V5[1] =0x000;
                        trame.T5[0] = 0x000;
                        trame.T5[1] = 0x000;
                    }
                    if (SpeedList.Count > 10 && TimeList.Count > 10)
                    {
                        trame.V6[0] = SpeedList[10];
                        trame.V6[1] = SpeedList[11];
                        trame.T6[0] = TimeList[10];
                        trame.T6[1] = TimeList[11];
                    }
                    else
                    {
                        trame.V6[0] = 0x000;
                        trame.V6[1] = 0x000;
                        trame.T6[0] = 0x000;
                        trame.T6[1] = 0x000;
                    }
                    if (SpeedList.Count > 12 && TimeList.Count > 12)
                    {
                        trame.V7[0] = SpeedList[12];
                        trame.V7[1] =  SpeedList[13];
                        trame.T7[0] = TimeList[12];
                        trame.T7[1] = TimeList[13];
                    }
                    else
                    {
                        trame.V7[0] = 0x000;
                        trame.V7[1] = 0x000;
                        trame.T7[0] = 0x000;
                        trame.T7[1] = 0x000;
                    }
                    if (SpeedList.Count > 14 && TimeList.Count > 14)
                    {
                        trame.V8[0] = SpeedList[14];
                        trame.V8[1] = SpeedList[15];
                        trame.T8[0] = TimeList[14];
                        trame.T8[1] = TimeList[15];
                    }
                    else
                    {
                        trame.V8[0] = 0x000;
                        trame.V8[1] = 0x000;
                        trame.T8[0] = 0x000;
                        trame.T8[1] = 0x000;
                    }
                    if (SpeedList.Count > 16 && TimeList.Count > 16)
                    {
                        trame.V9[0] = SpeedList[16];
                        trame.V9[1] = SpeedList[17];
                        trame.T9[0] = TimeList[16];
                        trame.T9[1] = TimeList[17];
                    }
                    else
                    {
                        trame.V9[0] = 0x000;
                        trame.V9[1] = 0x000;
                        trame.T9[0] = 0x000;
                        trame.T9[1] = 0x000;
                    }
                    if (SpeedList.Count > 18 && TimeList.Count > 18)
                    {
                        trame.V10[0] = SpeedList[18];
                        trame.V10[1] = SpeedList[19];
                        trame.T10[0] = TimeList[18];
                        trame.T10[1] = TimeList[19];
                    }
                    else
                    {
                        trame.V10[0] = 0x000;
                        trame.V10[1] = 0x000;
                        trame.T10[0] = 0x000;
                        trame.T10[1] = 0x000;
                    }
                }
                else
                {
                    // With either list empty, the three default zones of the calibration frame are
                    // sent instead.
                    trame.V1[0] = 0x000;
                    trame.V1[1] = 0x00FF;
                    trame.T1[0] = 0x000;
                    trame.T1[1] = 0x00F1;
                    trame.V2[0] = 0x001;
                    trame.V2[1] = 0x0019;
                    trame.T2[0] = 0x003;
                    trame.T2[1] = 0x00E8;
                    trame.V3[0] = 0x002;
                    trame.V3[1] = 0x001E;
                    trame.T3[0] = 0x002;
                    trame.T3[1] = 0x00EE;
                    trame.V4[0] = 0x000;
                    trame.V4[1] = 0x00;
                    trame.T4[0] = 0x000;
                    trame.T4[1] = 0x00;
                    trame.V5[0] = 0x000;
                    trame.V5[1] = 0x000;
                    trame.T5[0] = 0x000;
                    trame.T5[1] = 0x000;
                    trame.V6[0] = 0x000;
                    trame.V6[1] = 0x000;
                    trame.T6[0] = 0x000;
                    trame.T6[1] = 0x000;
                    trame.V7[0] = 0x000;
                    trame.V7[1] = 0x000;
                    trame.T7[0] = 0x000;
                    trame.T7[1] = 0x000;
                    trame.V8[0] = 0x000;
                    trame.V8[1] = 0x000;
                    trame.T8[0] = 0x000;
                    trame.T8[1] = 0x000;
                    trame.V9[0] = 0x000;
                    trame.V9[1] = 0x000;
                    trame.T9[0] = 0x000;
                    trame.T9[1] = 0x000;
                    trame.V10[0] = 0x000;
                    trame.V10[1] = 0x000;
                    trame.T10[0] = 0x000;
                    trame.T10[1] = 0x000;
                }
                trame.VLente[0] = BitConverter.GetBytes(200)[1];
                trame.VLente[1] = BitConverter.GetBytes(200)[0];

                //Function for date entry
                trame.HOURS = BitConverter.GetBytes(DateTime.Now.Hour)[0];
                trame.MINUTES = BitConverter.GetBytes(DateTime.Now.Minute)[0];
                trame.SECONDS = Convert.ToByte(DateTime.Now.Second);
                trame.MILLISECONDS[0] = (BitConverter.GetBytes(DateTime.Now.Millisecond))[1];
                trame.MILLISECONDS[1] = (BitConverter.GetBytes(DateTime.Now.Millisecond))[0];

                //Creating the trame as a Byte List
                var paramateurdebase = new List<byte>();
                paramateurdebase.AddRange(trame.RACETRACK_LENGTH);
                paramateurdebase.Add(trame.DAMIER_LENGTH);
                paramateurdebase.AddRange(trame.WHEEL_DIAMETER);
                paramateurdebase.Add(trame.DENT_PIGNON_MOTOR_NBR);
                paramateurdebase.Add(trame.DENT_COURONNE_AXEROUE_NBR);
                paramateurdebase.Add(trame.CONFIG_VEHICULE);
                paramateurdebase.Add(trame.CONFIG_RACE);
                paramateurdebase.Add(trame.NOT_DEFINE);
                paramateurdebase.Add(trame.MEASUREMENT_PERIODICITY);
                paramateurdebase.Add(trame.COLOR_STARTLINE);
                paramateurdebase.Add(trame.COLOR_INTERMEDIATE_ONE);
                paramateurdebase.Add(trame.COLOR_INTERMEDIATE_TWO);
                paramateurdebase.Add(trame.COLOR_ENDLINE);
                paramateurdebase.AddRange(trame.MAX_DURATION_COURSE);
                paramateurdebase.AddRange(trame.VMIN);
                paramateurdebase.AddRange(trame.VMAX);
                paramateurdebase.AddRange(trame.V1);
                paramateurdebase.AddRange(trame.T1);
                paramateurdebase.AddRange(trame.V2);
                paramateurdebase.AddRange(trame.T2);
                paramateurdebase.AddRange(trame.V3);
                paramateurdebase.AddRange(trame.T3);
                paramateurdebase.AddRange(trame.V4);
                paramateurdebase.AddRange(trame.T4);
                paramateurdebase.AddRange(trame.V5);
                paramateurdebase.AddRange(trame.T5);
                paramateurdebase.AddRange(trame.V6);
                paramateurdebase.AddRange(trame.T6);
                paramateurdebase.AddRange(trame.V7);
                paramateurdebase.AddRange(trame.T7);
                paramateurdebase.AddRange(trame.V8);
                paramateurdebase.AddRange(trame.T8);
                paramateurdebase.AddRange(trame.V9);
                paramateurdebase.AddRange(trame.T9);
                paramateurdebase.AddRange(trame.V10);
                paramateurdebase.AddRange(trame.T10);
                paramateurdebase.AddRange(trame.VLente);
                paramateurdebase.Add(trame.HOURS);
                paramateurdebase.Add(trame.MINUTES);
                paramateurdebase.Add(trame.SECONDS);
                paramateurdebase.AddRange(trame.MILLISECONDS);


                Tester.Call("NotifSend");
                //Header adding the length of the trame and flag for radio
                var test = Trame_ENVOIE.EnvoiTrame(0x21, paramateurdebase.ToArray());

                try
                {
                    Tester.Call<byte>("writeUnityByte", test);
                    // EnvoiIsOk and the save panel mark a send that the helper accepted without
                    // throwing.
                    EnvoiIsOk = true;
                    PanelSauvegarde.SetActive(true);

                }
                catch
                {
                    // WarningDuringCarto lets WarningClosedActivateCarto reopen the save panel
                    // later.
                    WarningDuringCarto = true;
                    AlertNoConnexion.SetActive(true);
                    PanelSauvegarde.SetActive(false);
                }

            }
            catch
            {
                WarningDuringCarto = true;

                AlertNoConnexion.SetActive(true);
                PanelSauvegarde.SetActive(false);
            }
            // The toggle reset is scheduled after success and failure alike.
            StartCoroutine(ResetStateButtonSend(value));
        }

        
    }


 
    /// <summary>
    /// Requests the race summary with 0x42. Its reply, handled in setRead, triggers the
    /// measurement-dump request.
    /// </summary>
    public void AskBilanCourse()
    {
        
        byte[] paramateurdebase2 = new byte[0];
        Tester.Call("NotifSend");
        byte[] test2 = Trame_ENVOIE.EnvoiTrame(0x42, paramateurdebase2);
        try
        {
            Tester.Call<byte>("writeUnityByte", test2);
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
        }
        
    }
    /// <summary>
    /// Reopens the save panel once after a failed configuration send and clears the flag.
    /// </summary>
    public void WarningClosedActivateCarto()
    {
        if (WarningDuringCarto)
        {
            PanelSauvegarde.SetActive(true); 
            WarningDuringCarto = false;
        }
    }

    /// <summary>
    /// Uses real time, so a zero time scale does not keep the toggle off.
    /// </summary>
    public IEnumerator ResetStateButtonSend(Toggle value)
    {
        yield return new WaitForSecondsRealtime(3f);
        value.isOn = true;
    }

    /// <summary>
    /// Requests the measurement dump with 0x40; setRead assembles the reply chunks.
    /// </summary>
    public void WriteOnDeviceTRAMESMESURE()
    {
     
        byte[] paramateurdebase2 = new byte[] { };
        byte[] test2 = Trame_ENVOIE.EnvoiTrame(0x40, paramateurdebase2);
        try
        {
            Tester.Call<byte>("writeUnityByte", test2);        
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
        }
    }

    /// <summary>
    /// Same 0x42 request as AskBilanCourse, without the NotifSend hook.
    /// </summary>
    public void WriteOnDeviceTRAMESBILAN()
    {
        
        byte[] paramateurdebase2 = new byte[] {};
        byte[] test2 = Trame_ENVOIE.EnvoiTrame(0x42, paramateurdebase2);
        try
        {
            Tester.Call<byte>("writeUnityByte", test2);
        }
        catch
        {
            AlertNoConnexion.SetActive(true);
        }
    }
    
    /// <summary>
    /// Clears the CRC-error lines and the mean speed, then sends command 0x30 with first parameter
    /// 0x02. The stop and return commands below send the same twelve bytes with only the first one
    /// changed, to 0x04 and 0x05. The fifth and sixth bytes, 0x13 0x88, make 5000, the same value
    /// as the default maximum duration.
    /// </summary>
    public void WriteOnDeviceTRAMESTARTIMMEDIAT()
    {


        Vmoy = 0f;
        int NbrofChild = Container.transform.childCount;
        Tester.Call("NotifSend");
        if (NbrofChild > 0)
        {
            // Children are destroyed from the last index down. DestroyImmediate removes each one
            // at once, so counting upward would shift the remaining indices.
            for (var i = NbrofChild - 1; i >= 0; i--)
            {
                DestroyImmediate(Container.transform.GetChild(i).gameObject);
                Childcounter = NbrofChild;
            }
        }

        byte CMDstart = 0x02;

        byte[] paramateurstart = new byte[] { CMDstart, 0x0B, 0x2F, 0x1F, 0x13, 0x88, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        byte[] test = Trame_ENVOIE.EnvoiTrame(0x30, paramateurstart);
        Tester.Call<byte>("writeUnityByte", test);
        
    }

    /// <summary>
    /// Same 0x30 frame with 0x04 as the first parameter byte.
    /// </summary>
    public void WriteOnDeviceTRAMESTOPIMMEDIAT()
    {
       
        byte[] paramateurstop = new byte[] { 0x04, 0x0B, 0x2F, 0x1F, 0x13, 0x88, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        byte[] test = Trame_ENVOIE.EnvoiTrame(0x30, paramateurstop);
        Tester.Call("NotifSend");
        Tester.Call<byte>("writeUnityByte", test);
    }

    /// <summary>
    /// Same 0x30 frame with 0x05 as the first parameter byte.
    /// </summary>
    public void WriteOnDeviceTRAMERETOURAR()
    {
        Tester.Call("NotifSend");
        byte[] paramateurstop = new byte[] { 0x05, 0x0B, 0x2F, 0x1F, 0x13, 0x88, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        byte[] test = Trame_ENVOIE.EnvoiTrame(0x30, paramateurstop);
        Tester.Call<byte>("writeUnityByte", test);
    }

    /// <summary>
    /// Generic sender: frames PARAM under CMD and writes it, with no NotifSend call and no
    /// exception handling.
    /// </summary>
    public void WriteOnDevice(byte[] PARAM, byte CMD)
    {
        byte[] test = Trame_ENVOIE.EnvoiTrame(CMD, PARAM);
        Tester.Call<byte>("writeUnityByte", test);
    }

    public void setNotifOk()
    {
        Tester.Call("UnitySetNotif");
    }

    /// <summary>
    /// Called with each device name found by a scan; names are never removed.
    /// </summary>
    public void getNameDevice(string NameAndroid)
    {
        nameunity.Add(NameAndroid);
    }

    /// <summary>
    /// Stores each scanned address for connect to match against later. The loop overwrites
    /// DebugText on every pass, so it ends up showing only the most recent address.
    /// </summary>
    public void getMacadress(string MacAdressAndroid)
    {
        macadress.Add(MacAdressAndroid);
        foreach (string value in macadress)
        {
            DebugText.text = value + "/n";
        }

    }


    /// <summary>
    /// int.Parse throws on a string that is not a whole number.
    /// </summary>
    public void getRSSI(string RssiAndroid)
    {
        rssi.Add(int.Parse(RssiAndroid));
    }

    /// <summary>
    /// Maps a dBm reading to four bars: -78 and above gives 4 (green), -79 to -85 gives 3 (blue),
    /// -86 to -92 gives 2 (yellow), and anything lower gives 1 (red). For example, -80 gives 3
    /// bars. The text always shows the raw reading followed by "dBm".
    /// </summary>
    public void CheckingRSSIsignal(string RssiAndroid)
    {
        int RSSIvalue = int.Parse(RssiAndroid);
        if (RSSIvalue >= -78)
        {
            ConnexionState.value = 4f;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.green;
        }
        else if (RSSIvalue < -78 && RSSIvalue >= -85)
        {
            ConnexionState.value = 3f;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.blue;
        }
        else if (RSSIvalue < -85 && RSSIvalue >= -92)
        {
            ConnexionState.value = 2f;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.yellow;
        }
        else
        {
            ConnexionState.value = 1f;
            LevelOfConnexion.text = RssiAndroid + "dBm";
            LevelOfConnexion.color = Color.red;
        }
    }

    /// <summary>
    /// Reads the helper's mConnectionState field and asks the helper to read RSSI. A state of 1
    /// shows the signal slider and the connected state in qRcode; any other value shows the
    /// disconnected state, but only while qRcode is not loading.
    /// </summary>
    public void StateOfconnection()
    {
     
        State = Tester.Get<int>("mConnectionState");
        Tester.Call("ReadRSSI");
        if (State == 1)
        {
            ObjectSliderConnexionState.SetActive(true);
            qRcode.ChangeTexture("");
            qRcode.ChangeStatesOK("");
        }
        else
        {
          if (!qRcode.loading) 
          { 
            
            ObjectSliderConnexionState.SetActive(false); 
            qRcode.ChangeStatesNOK("");
            qRcode.ChangeTextureNOK("");
            Debug.Log("Unity call StateOfconnection: State disconnected");
           }
        }
        
    }

    /// <summary>
    /// Same display update from a state value passed in. State 2 shows disconnected even while
    /// qRcode is loading; other values besides 1 do so only when it is not loading.
    /// </summary>
    public void StateOfconnection(int state)
    {
        State = state;
        if (State == 1)
        {
            ObjectSliderConnexionState.SetActive(true);
            qRcode.ChangeTexture("");
            qRcode.ChangeStatesOK("");
            Debug.Log("Unity::OK connected.");
        }
        else
        {
            if (!qRcode.loading || state==2)
            {
                ObjectSliderConnexionState.SetActive(false);
                qRcode.ChangeStatesNOK("");
                qRcode.ChangeTextureNOK("");
                Debug.Log("Unity call StateOfconnection: State disconnected");
            }
        }
    }


    //true mean close the window, false means keeping it open
    public void ControlValue()
    {
        // Every check runs, so several alert panels can open together. A failing field colours its
        // title red and opens its panel, and PanelConfigMoteur closes only when all fields pass.
        // Empty fields are skipped, and unparsable text throws.
        bool Test = true;
         //control of the wheel diameter with UInt16
         if (WheelDiameter.text != "")
         {
            // The diameter travels as tenths in two bytes, so 6500.1 becomes 65001 and is
            // rejected, while 6500.0 passes.
            if ((int)(float.Parse(WheelDiameter.text) * 10f) > 65000)
            {
                WheelDiameterTitle.color = Color.red;
                PanelAlertValueDiameter.SetActive(true);
                Test = false;
            }
            else
            {
                WheelDiameterTitle.color = Color.black;
            }
         }
         //control of the umber of teeth of the chain(rear sleeve) without communication UInt8 but stocked in 16
         if (NumberDentAxe.text != "")
         {
            // Tooth counts are sent as a single byte, hence the 255 limit.
            if (int.Parse(NumberDentAxe.text) > 255)
            {
                NombreDentsAxeTitle.color = Color.red;
                PanelAlertValueDentsCouronne.SetActive(true);
                Test = false;
            }
            else
            {
                NombreDentsAxeTitle.color = Color.black;
            }
        }
         //control of the number of teeth of the pinion UInt8
         if (NumberDentPignon.text != "")
         {
             if (int.Parse(NumberDentPignon.text) > 255)
             {
                NombreDentsPignonTitle.color = Color.red;
                PanelAlertValueDentPignon.SetActive(true);
                Test = false;
             }
             else
             {
                NombreDentsPignonTitle.color = Color.black;
             }
         }
        if (Test)
        {
            PanelConfigMoteur.SetActive(false);
        }
    }






    /// <summary>
    /// Flattens single-point spikes. A point whose y is at least 1.5 times the y of both neighbours
    /// is set to their mean: 0.4, 0.9, 0.5 turns the middle value into 0.45. Neighbours are the
    /// keys one below and one above, which is record order, not x order. Key 0 and the highest key
    /// lack a neighbour and are left unchanged.
    /// </summary>
    public Dictionary<int, Vector2> LissageCourbe (Dictionary<int,Vector2> SortingDictionary)
    {
        // Sorting by x sets the insertion order, which is the order later read back through
        // Values; the keys themselves stay the same.
        SortingDictionary= SortingDictionary.OrderBy(item => item.Value.x).ToDictionary(x => x.Key, x => x.Value);
        var keys = new List<KeyValuePair<int, Vector2>>(SortingDictionary); // hard casting otherwise dictionary update won't work
        foreach (var keys2 in keys)
        {
            var Speed=new Vector2();
            if (keys2.Key != 0)
            {
                
                // These three lookups only confirm that both neighbours exist; the current key is
                // always present.
                if (SortingDictionary.TryGetValue(keys2.Key + 1, out Speed))
                {
                    if (SortingDictionary.TryGetValue(keys2.Key - 1, out Speed))
                    {
                        if (SortingDictionary.TryGetValue(keys2.Key, out Speed))
                        {
                            var currentvalue = SortingDictionary[keys2.Key];
                            var previousvalue = SortingDictionary[keys2.Key - 1];
                            var followingvalue = SortingDictionary[keys2.Key + 1];

                            // The test reads current dictionary values, so a neighbour already
                            // smoothed earlier in this loop counts with its new value. If both
                            // neighbours are 0, any non-negative point passes the test and is set
                            // to 0.
                            if (currentvalue.y >= previousvalue.y*1.5f && currentvalue.y >= followingvalue.y*1.5f)
                            {
                                SortingDictionary[keys2.Key] = new Vector2(SortingDictionary[keys2.Key].x, (followingvalue.y + previousvalue.y) / 2);
                                // Logs the value from before the replacement, because currentvalue
                                // was read before the write.
                                Debug.Log("NewValue:" + currentvalue);
                            }
                        }
                    }
                }
            }
        }
        Debug.Log("next step");
        return SortingDictionary;


    }





   
}
