/*
 * Handles the app's HTTP exchanges with a race server. ChoiceModeUser picks a base URL and an app
 * mode. The Calling methods clear ResponseGetOk and start a GET or POST coroutine, whose URL is
 * the base plus an endpoint name. On a network or HTTP error the coroutine shows the no-connection
 * panel. Otherwise a GET parses the JSON reply and replaces its matching public list, and
 * ResponseGetOk becomes true after a stored reply or an accepted POST. Every request kind shares
 * that one flag, and the race-check request also turns the server's start time into a local start
 * timestamp in milliseconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;

public class WebExchangeManager : MonoBehaviour
{



    //========================================================================================================//
    //==== LES ADRESSES URL PUBLIQUES ET LOCALES   \\=================================================================================//
    //================================================================================================================================//

    public QRCodeManager_V2 MyQrManager;
    /// <summary>
    /// Base URL set by ChoiceModeUser. The request methods take their URL as a parameter and read
    /// this field only for logging. In training mode it holds the literal text Default, not a URL.
    /// </summary>
    public string UrlCeC = "Default";
    /// <summary>
    /// Values set in the Inspector replace this default. The base ends in /api/ so an endpoint name
    /// can be appended directly.
    /// </summary>
    [SerializeField] private string URLCeCloud = "http://race-cloud.example/api/";
    /// <summary>
    /// Same rule as the field above: the Inspector value wins, and the trailing /api/ takes an
    /// endpoint name directly.
    /// </summary>
    [SerializeField] private string URLRasp = "http://203.0.113.1:5000/api/";
    /// <summary>
    /// Last coroutine started by PostReady. Each call overwrites it and does not stop the previous
    /// one.
    /// </summary>
    public IEnumerator MyPostCoroutine;
    public InputField URLEntry;
    /// <summary>
    /// Set false when any request starts, and true only after a reply was accepted (for GETs,
    /// parsed and stored). It stays false on errors and on parse failures.
    /// </summary>
    public bool ResponseGetOk;

    /// <summary>
    /// Shown on any network or HTTP error. Nothing in this class hides it again.
    /// </summary>
    public GameObject AlertNoConnexionPanel;

    /// <summary>
    /// Replaced as a whole, not appended to, after each successful generic GET.
    /// </summary>
    public List<ReceivedMessage> MyReceivedMessage = new List<ReceivedMessage>();
    //==== LES LISTES RELATIVES A LA COURSE \\=================================================================================//
    public List<ReceivedMessageRacecheck> MyReceivedMessageRuncheck = new List<ReceivedMessageRacecheck>();
    /// <summary>
    /// Holds the single parsed race-finish reply, replaced on each successful finish request.
    /// </summary>
    public List<ReceivedMessageRacefinish> MyReceivedMessageRunfinish = new List<ReceivedMessageRacefinish>();
    /// <summary>
    /// Holds the single parsed race-retry reply, replaced on each successful retry request.
    /// </summary>
    public List<ReceivedMessageRaceRetry> MyReceivedMessageRaceRetry = new List<ReceivedMessageRaceRetry>();



    //Bien utiliser un timestampmilliseconds, quitte à diviser après
    public long timestampDepart;


    //============ DATETIME TIMESTAMP \\=================================================================================//
    public DateTime MyReceiveTime(double MyDateTimestamp)
    {
        // Reads the argument as Unix seconds, not milliseconds. A value of 60 gives one minute
        // past the epoch in UTC, while a millisecond value would land a thousand times too late.
        DateTime StartDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return StartDate.AddSeconds(MyDateTimestamp);
    }

    public double MyTimeToDouble() // toujours des millisecondes
    {
        // Local time is converted to UTC so the time-zone offset doesn't enter the difference with
        // the UTC epoch. The result keeps its fractional milliseconds, and callers cast it to
        // long, which truncates them.
        DateTime DateTimeNow = DateTime.Now.ToUniversalTime();
        DateTime StartDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return (DateTimeNow - StartDate).TotalMilliseconds;
    }

    /// <summary>
    /// Server start delay (dateStart minus dateServer), set in GetResponseRacecheck and treated
    /// there as milliseconds.
    /// </summary>
    public long DiffTimeGo;
    /// <summary>
    /// Label that shows the name of the selected mode.
    /// </summary>
    public Text RetourModeWeb;

    //=======================************************************************************************************//
    //==== CHOIX DE L'ADRESSE WEB \\=================================================================================//
    //================================================================================================================================//
    void Start()
    {

        // Training mode is the startup state, so UrlCeC, the label and AppState begin in
        // ENTRAINEMENT until another mode is chosen.
        ChoiceModeUser(0);
    }

    public void ChoiceModeUser(int i)
    {
        // Maps an index to a base URL, a label and an app mode: 0 is training, 1 is cloud, 2 is
        // the fixed tower address and 3 is a tower address typed by the user.
        switch (i)
        {
            case 0:
                UrlCeC = "Default";
                RetourModeWeb.text = "Mode Entraînement";
                AppState.Instance.CurrentMode = AppState.ModeApp.ENTRAINEMENT;
                break;

            case 1:
                UrlCeC = URLCeCloud;
                Debug.LogWarning("unityQRCM nice urling");
                RetourModeWeb.text = "Mode Cloud";
                AppState.Instance.CurrentMode = AppState.ModeApp.COMPETITION_CLOUD;
                break;

            case 2:
                UrlCeC = URLRasp;
                RetourModeWeb.text = "Mode Tour";
                AppState.Instance.CurrentMode = AppState.ModeApp.COMPETITION_TOUR;
                break;

            case 3:

                UrlCeC = (URLEntry.text);
                UrlCeC = ("http://" + UrlCeC + "/api/");
                RetourModeWeb.text = "Mode Tour";
                AppState.Instance.CurrentMode = AppState.ModeApp.COMPETITION_TOUR;
                break;

            // Any other index falls back to the cloud URL but leaves the label and AppState mode
            // unchanged.
            default:
                UrlCeC = URLCeCloud;
                break;
        }
    }



    //=======================*******************************************************************************************************//
    //======= LES CALL DES COROUTINES UNITY  ====\\=================================================================================//
    //================================================================================================================================//
    public void GetCalling(string url, string Type)
    {
        ResponseGetOk = false;
        Debug.Log("QRCM Getcalling: url:" + url + " / " + Type);
        // Starting by name with a single argument passes the whole array as GetResponse's one
        // object[] parameter, holding base URL then endpoint. The string must match the
        // coroutine's method name.
        StartCoroutine("GetResponse", new object[] { url, Type });
    }

    public void GetCallingRacecheck(string url, string Type)
    {
        ResponseGetOk = false;
        // Same pattern. The reply goes to MyReceivedMessageRuncheck and also sets the race start
        // timestamp.
        StartCoroutine("GetResponseRacecheck", new object[] { url, Type });
    }

    public void GetCallingRacefinish(string url, string Type)
    {
        ResponseGetOk = false;
        // Same pattern. The reply goes to MyReceivedMessageRunfinish.
        StartCoroutine("GetResponseRaceFinish", new object[] { url, Type });
    }

    public void GetCallingRaceRetry(string url, string Type)
    {
        ResponseGetOk = false;
        // Same pattern. The reply goes to MyReceivedMessageRaceRetry.
        StartCoroutine("GetResponseRaceRetry", new object[] { url, Type });
    }
    //== CALL POST FORMATION DES DATAS ==\\======================================================================================//
    public string PrepareDataToSend(string MyData, string type)
    {
        // Wraps the payload in a message with err false and the type as msg. Only that single
        // element is serialised, with pretty printing, so the result is one JSON object, not an
        // array.
        ReceivedMessage MyReceiveMsgPrepare = new ReceivedMessage();
        MyReceiveMsgPrepare.err = false;
        MyReceiveMsgPrepare.data = MyData;
        MyReceiveMsgPrepare.msg = type;
        List<ReceivedMessage> MonFormatCoroutine = new List<ReceivedMessage>();
        MonFormatCoroutine.Add(MyReceiveMsgPrepare);
        return JsonUtility.ToJson(MonFormatCoroutine.ToArray()[0], true);
    }

    public List<ReceivedMessage> PrepDataInList(string MyData, string type)
    {
        // Builds the same message as PrepareDataToSend but returns it inside a list, the form
        // PostReady takes.
        ReceivedMessage MyReceiveMsgPrepare = new ReceivedMessage();
        MyReceiveMsgPrepare.err = false;
        MyReceiveMsgPrepare.data = MyData;
        MyReceiveMsgPrepare.msg = type;
        List<ReceivedMessage> MonFormatCoroutine = new List<ReceivedMessage>();
        MonFormatCoroutine.Add(MyReceiveMsgPrepare);
        return MonFormatCoroutine;
    }

    public void PostReady(string url, List<ReceivedMessage> ToPost, string Type)
    {
        ResponseGetOk = false;
        // The coroutine object is created and kept in MyPostCoroutine before it is started, so it
        // can be referenced later.
        MyPostCoroutine = PostMyNewData(url, ToPost, Type);
        StartCoroutine(MyPostCoroutine);
    }

    //=======================****************************************************//
    //==== LES LUNCH POST SENDING/RECEIVING \\=================================================================================//
    //=======================****************************************************\\=================================================================================//

    //==== Get classique !qui décode la réponse en envoi ds MyReceivedMessage Get en action \\=================================================================================//
    public IEnumerator GetResponse(object[] myObject)
    {
        // A fresh local list is filled first, so the public list is swapped only when parsing
        // succeeds.
        List<ReceivedMessage> MyReceivedMessageCoroutine = new List<ReceivedMessage>();

        // A null endpoint becomes an empty string, so only the base URL is requested.
        using (UnityWebRequest webRequest = UnityWebRequest.Get(myObject[0] + myObject[1]?.ToString()))  //datapath webreq
        {
            Debug.Log("WEM Getresponse objects : 1 - " + myObject[0] + " / 2 - " + myObject[1]);
            Debug.Log("WEM Getresponse Resulting url : 1 - " + webRequest.url);



            // Suspends until the request completes. The using block disposes the request once the
            // coroutine resumes and finishes.
            yield return webRequest.SendWebRequest();

            // Covers connection failures and status codes of 400 and up. Either one shows the
            // alert and leaves ResponseGetOk false.
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                AlertNoConnexionPanel.SetActive(true);
                Debug.Log("unityQRCM : error reseau: " + webRequest.error + " >> " + webRequest.url);
                Debug.Log("unityQRCM : can't connect to server: " + myObject[1]);
            }
            else
            {
                try
                {
                    Debug.Log(myObject[1] + ":" + webRequest.downloadHandler.text);

                    // JsonUtility can't parse a top-level array, so the body is wrapped in an
                    // object under the key MyMessage, which must match the field read below. For
                    // example, a body {...} becomes {"MyMessage":[{...}]}, a one-element array.
                    string json = "{\"MyMessage\":[" + webRequest.downloadHandler.text + "]}";
                    Debug.Log("WEM : url "+ UrlCeC);
                    // Indexes element 0, so an empty body throws here and is caught below before
                    // any state changes.
                    Debug.Log("WEM unity response : " + JsonUtility.FromJson<ReceivedMessages>(json).MyMessage[0].data);

                    MyReceivedMessageCoroutine.AddRange(JsonUtility.FromJson<ReceivedMessages>(json).MyMessage);
                    MyReceivedMessage = MyReceivedMessageCoroutine;
                    ResponseGetOk = true;

                }
                catch (Exception ex)
                {
                    // Parse failures are only logged: the flag stays false and the previous list
                    // is kept.
                    Debug.Log(ex);
                }

            }
        }
    }

    //==== Get qui garde le racetimestamp \\=================================================================================//
    public IEnumerator GetResponseRacecheck(object[] myObject)
    {
        List<ReceivedMessageRacecheck> MyReceivedMessageRuncheckCoroutineRacecheck = new List<ReceivedMessageRacecheck>();

        Debug.Log("WEM GetResponseRacecheck : " + myObject[0] + myObject[1]);
        using (UnityWebRequest webRequest = UnityWebRequest.Get(myObject[0]?.ToString() + myObject[1]?.ToString()))  //datapath webreq
        {
            // Replaces the buffer handler that UnityWebRequest.Get already attaches; it still
            // buffers the reply text.
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            // Local send time in epoch milliseconds, taken before the request so the round-trip
            // time can be removed later.
            long MyTimeStampBeforeCEC = (long)MyTimeToDouble();
            yield return webRequest.SendWebRequest();
            

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                AlertNoConnexionPanel.SetActive(true);
                Debug.Log("error reseau: " + webRequest.error);
                Debug.Log("can't connect to server: " + myObject[1]);
            }
            else
            {
                try
                {
                    Debug.Log(myObject[1] + ":" + webRequest.downloadHandler.text);
                    string json = webRequest.downloadHandler.text;
                    // Unlike GetResponse, the body is parsed directly as one object, with no
                    // wrapper.
                    MyReceivedMessageRuncheckCoroutineRacecheck.Add(JsonUtility.FromJson<ReceivedMessageRacecheck>(json));


                    MyReceivedMessageRuncheck = MyReceivedMessageRuncheckCoroutineRacecheck;

                    //récup du timestamp envoyé par le serveur
                    try
                    {
                        // Both server values are taken to be in the same unit, and the result is
                        // added to milliseconds on the next line.
                        DiffTimeGo = MyReceivedMessageRuncheck[0].data.dateStart - MyReceivedMessageRuncheck[0].data.dateServer;


                        // Computes local start as now plus delay minus round trip. With a send at
                        // 1,000,000, a reply handled at 1,000,300 and a delay of 5,000, the result
                        // is 1,000,300 + 5,000 − 300 = 1,005,000. The two clock reads cancel,
                        // leaving roughly the send time plus the delay.
                        timestampDepart = (long)MyTimeToDouble() + DiffTimeGo - ((long)MyTimeToDouble() - MyTimeStampBeforeCEC);
                        
                    }
                    catch
                    {
                    }

                    // Set even when the timestamp block above threw and was swallowed, so a true
                    // flag does not prove timestampDepart was updated.
                    ResponseGetOk = true;

                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }

            }
        }
    }

    //==== Get de fin de course \\=================================================================================//
    public IEnumerator GetResponseRaceFinish(object[] myObject)
    {
        // The public list is replaced only if parsing below succeeds.
        List<ReceivedMessageRacefinish> MyReceivedMessageRunfinishCoroutine = new List<ReceivedMessageRacefinish>();

        using (UnityWebRequest webRequest = UnityWebRequest.Get(myObject[0] + myObject[1]?.ToString()))  //datapath webreq
        {

            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                AlertNoConnexionPanel.SetActive(true);
                Debug.Log("error reseau: " + webRequest.error);
                Debug.Log("can't connect to server: " + myObject[1]);
            }
            else
            {
                try
                {
                    Debug.Log(myObject[1] + ":" + webRequest.downloadHandler.text);
                    string json = webRequest.downloadHandler.text;
                    Debug.Log("Unity Json:" + json);
                    // Parsed directly as one object, so the list holds exactly one element.
                    MyReceivedMessageRunfinishCoroutine.Add(JsonUtility.FromJson<ReceivedMessageRacefinish>(json));

                    Debug.Log("MyTest:" + MyReceivedMessageRunfinishCoroutine[0].data);

                    MyReceivedMessageRunfinish = MyReceivedMessageRunfinishCoroutine;

                    ResponseGetOk = true;

                }
                catch (Exception ex)
                {
                    // Parse failures are only logged, and the previous finish list and false flag
                    // remain.
                    Debug.Log(ex);
                }

            }
        }
    }



    //==== Get de relance de course \\=================================================================================//
    public IEnumerator GetResponseRaceRetry(object[] myObject)
    {
        // The public retry list is replaced only if parsing below succeeds.
        List<ReceivedMessageRaceRetry> MyReceivedMessageRaceRetryCoroutine = new List<ReceivedMessageRaceRetry>();

        Debug.Log("WEM: GetResponseRaceRetry Race replay asking");
        using (UnityWebRequest webRequest = UnityWebRequest.Get(myObject[0] + myObject[1]?.ToString()))  //datapath webreq
        {

            yield return webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                AlertNoConnexionPanel.SetActive(true);
                Debug.Log("error reseau: " + webRequest.error);
                Debug.Log("can't connect to server: " + myObject[1]);
            }
            else
            {
                try
                {
                    Debug.Log("WEM GetResponseRaceRetry :" + myObject[1] + ":" + webRequest.downloadHandler.text);
                    string json = webRequest.downloadHandler.text;
                    Debug.Log("WEM GetResponseRaceRetry Unity Json:" + json);
                    // Parsed directly as one object, giving a one-element list.
                    MyReceivedMessageRaceRetryCoroutine.Add(JsonUtility.FromJson<ReceivedMessageRaceRetry>(json));

                    MyReceivedMessageRaceRetry = MyReceivedMessageRaceRetryCoroutine;

                    ResponseGetOk = true;

                }
                catch (Exception ex)
                {
                    // Parse failures are only logged, and the previous retry list and false flag
                    // remain.
                    Debug.Log(ex);
                }

            }
        }
    }


    //==== Post BYOD \\=================================================================================//
    public IEnumerator PostMyNewData(string Url, List<ReceivedMessage> MyDataToSent, string Type)
    {

        // Url and Type are joined with no separator, so Url must end with a slash, as the /api/
        // bases do.
        using (UnityWebRequest ExportData = new UnityWebRequest(Url + Type, "POST"))
        {
            Debug.Log(MyDataToSent.Count);
            // Only the first message is sent. An empty list throws here, before any request and
            // outside any try, which ends the coroutine with ResponseGetOk still false.
            string jsonToSend = JsonUtility.ToJson(MyDataToSent.ToArray()[0], true);
            Debug.Log(jsonToSend.Length);

            Debug.Log("Json:\n" + jsonToSend);
            Debug.Log("WEM urltype : " + Url + Type);

            ExportData.method = "POST";
            // The UTF-8 bytes of the JSON form the raw body, and the Content-Type header below
            // tells the server to read it as JSON.
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonToSend);
            ExportData.uploadHandler = new UploadHandlerRaw(bodyRaw);
            // A buffer download handler is needed so the reply text can be read after sending.
            ExportData.downloadHandler = new DownloadHandlerBuffer();
            Debug.Log(System.Text.Encoding.UTF8.GetString(ExportData.uploadHandler.data));
            ExportData.SetRequestHeader("Content-Type", "application/json");
            ExportData.SetRequestHeader("Accept", "application/json");

            yield return ExportData.SendWebRequest();

            if (ExportData.isNetworkError || ExportData.isHttpError)
            {
                AlertNoConnexionPanel.SetActive(true);
                Debug.Log("can't post:" + Type);
            }
            else
            {

                try
                {

                    // Any non-error reply counts as success. The reply body is only logged, not
                    // parsed.
                    ResponseGetOk = true;

                    Debug.Log("WEM PostMyNewData /// " + Type + ": " + ExportData.downloadHandler.text);


                }
                catch (Exception ex)
                {
                    // Only logs the exception; the flag was already set true above.
                    Debug.Log(ex);
                }
            }
        }
    }
}
