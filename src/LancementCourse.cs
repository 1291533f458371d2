/*
 * Runs one race attempt on the start/stop screen. A Ready press either lights the starting toggles
 * one per second and gives the go after a short random delay, or, in competition, posts a ready
 * message and polls the server until it reports the race ready. Update watches CompteurFeu and
 * OkCorout to run the automatic start once per go, while the Start button measures reaction time
 * or flags a false start. A Playtest coroutine held in Mycorout times the run; StopCourse,
 * ExitCourse and EndOfTheCourse cancel pending invokes and coroutines and reset the shared flags
 * and buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// This class belongs to the Start/Stop scene. It manages the process of the start and stop of a race
/// </summary>
public class LancementCourse : MonoBehaviour
{
    [Header("Script lié")]
    [SerializeField]
    public ResultManager Result;
    public ManagerCourse CourseManager;
    public QRCodeManager_V2 MyQRcodeManager;
    public WebExchangeManager MyExchangeMan;

    [Header("Déclaration des bouton")]
    [SerializeField]
    public GameObject QuitButton;
    public GameObject ReadyButton;
    public GameObject StartButton;
    public GameObject AutoStartButton;
    public GameObject StopButton;
    public GameObject FinishButton;
    public GameObject PositionAutoButton;
    public GameObject EndingTheCourses;
    public GameObject GoText;
    public GameObject WaitResponse;
    [Header("Feu de Départ")]
    [SerializeField]
    private List<GameObject> TogglesStarting = new List<GameObject>();

    [Header("UI d'information")]
    [Tooltip("The UI GameObject that contains the starter indicator")]
    [SerializeField]
    public GameObject ContainerFeu;
    public Text NomDeLaCourse;

    [Header("Panel attaché")]
    [SerializeField]
    public GameObject CartoPanel;
    public GameObject LancementPanel;
    public GameObject FauxDepart;
    public GameObject LoadingResultPanel;
    public GameObject ResultPanel;
    public GameObject AlertNoCourses;
    public GameObject CourseGagne;


    //variables des fonctions:

    private int CompteurFeu;
    /// <summary>
    /// Set once the go is given, by Compteur or ReadyWeb; with CompteurFeu equal to the light count
    /// it makes Update run its start block, and every stop or exit clears it.
    /// </summary>
    private bool OkCorout = false;

    [Header("le temps de la course")]
    [SerializeField]
    public Text TempsDeCourse;

    [Header("Nom de la course")]
    [SerializeField]
    public Text NomDeCourseRecup;

    //Les GameObject:
    public Bluetooth_Manager BLEmanage;


    //variables liees aux modes:
    private bool Pret = false;
    private bool DebutCourse = false;
    private bool EnCourse = false;
    private bool FinCourse = false;
    private bool RetourPosition = false;
    /// <summary>
    /// Set by StartingSignal when the random delay is over, so the next Compteur call takes its go
    /// branch instead of doing nothing; Update clears it after the go.
    /// </summary>
    private bool OKcorout2 = false;

    private bool ModeDeLancement = false;
    /// <summary>
    /// A Start press counts as valid only while this is true: Ready sets it at once outside
    /// competition, but in competition only ReadyWeb does, after the server reports the race ready.
    /// </summary>
    private bool LockerDepart = false;
    public bool PushStopButton = false;
    private bool FauxDepartCompet = false;

    /// <summary>
    /// The current Playtest run timer, rebuilt by ResetCoroutine before each go and stopped by
    /// ControleurCompetition, ExitCourse or the next ResetCoroutine.
    /// </summary>
    private IEnumerator Mycorout;
    private int PlaytestCount;
    /// <summary>
    /// Time.time at the go; a manual Start press subtracts it to get ReactionTime in seconds.
    /// </summary>
    public float StartOktime;
    public float ReactionTime;
    public int NombreFauxDepart;

    public Text RetourReactionText;
    /// <summary>
    /// The delay coroutine that gives the go after the last light, kept so StopCourse and
    /// ExitCourse can stop it before it fires.
    /// </summary>
    private IEnumerator StartingSignalCorout;

    /// <summary>
    /// true makes Update start the race itself at the go; false shows the manual Start button
    /// instead.
    /// </summary>
    public void SetModeDeLancement(bool Mode)
    {
        ModeDeLancement = Mode;
    }

    /// <summary>
    /// Waits for a racecheck reply, then keeps polling every 0.1 s while the server reports the
    /// race ready. Once it reports not ready and no local go has been given (OkCorout false), the
    /// win panel is shown and the race is ended. Reading element 0 needs MyReceivedMessageRuncheck
    /// to hold a message whenever ResponseGetOk is true.
    /// </summary>
    IEnumerator AskingStateRace()
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);

        data MyReceiveData = new data();

        if (MyExchangeMan.MyReceivedMessageRuncheck[0].data != null)
        {
            UnityEngine.Debug.Log("Runcheck Go: non null," + MyExchangeMan.MyReceivedMessageRuncheck[0].data.raceReady.ToString());
            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data;
            UnityEngine.Debug.Log(MyReceiveData.raceReady);
        }
        else
        {
            UnityEngine.Debug.Log("Runcheck Go: null");
            MyReceiveData.raceReady = false;
        }

        while (MyReceiveData.raceReady == true)
        {

            yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);

            // A reply without data is read through a new data object instead of failing on null.
            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data ?? new data();
            UnityEngine.Debug.Log("--------RunReady Value:" + MyReceiveData.raceReady.ToString() + "-------------------------");
            if (MyReceiveData.raceReady == true)
            {
                MyExchangeMan.GetCallingRacecheck(MyExchangeMan.UrlCeC, "racecheck?idRace=" + MyQRcodeManager.MyCourse.IdRace.ToString());
                yield return new WaitForSecondsRealtime(0.1f);
            }



        }

        if (MyReceiveData.raceReady == false && !OkCorout)
        {
            CourseGagne.SetActive(true);
            EndOfTheCourse();
        }

    }

    /// <summary>
    /// Race clock: after time seconds of scaled game time it sets FinCourse, hides Stop and Quit
    /// and shows both end buttons, each of which leads to EndOfTheCourse. It only runs once a
    /// caller of ResetCoroutine starts it.
    /// </summary>
    IEnumerator Playtest(float time)
    {
        yield return new WaitForSeconds(time);
        UnityEngine.Debug.Log("End of Course");

        StopButton.SetActive(false);
        FinCourse = true;
        QuitButton.SetActive(false);
        //finionsLeCourse
        EndingTheCourses.SetActive(true);
        FinishButton.SetActive(true);

    }

    /// <summary>
    /// Reset the race time experienced latency time of race in Web race
    /// </summary>
    private void ResetCoroutine()
    {
        // PlaytestCount counts prepared runs; the first call has no earlier coroutine to stop.
        if (PlaytestCount != 0)
        {
            StopCoroutine(Mycorout);
        }

        if (!MyQRcodeManager.ModeCompetition)
        {
            // float.Parse uses the current culture and throws a FormatException on non-numeric
            // text, so TempsDeCourse must hold a duration in seconds written for the device
            // locale.
            Mycorout = Playtest(float.Parse(TempsDeCourse.text));
        }
        else
        {
            // In competition the limit comes from the course data, read as seconds by
            // WaitForSeconds.
            Mycorout = Playtest(MyQRcodeManager.MyCourse.TempsMax);
        }

        PlaytestCount++;
    }

    void Start()
    {
        //Traitement du Panel des feux de départ
        foreach (Transform trans in ContainerFeu.GetComponentsInChildren<Transform>())
        {
            if (trans.parent == ContainerFeu.transform)
            {
                trans.GetComponent<Toggle>().isOn = false;
                TogglesStarting.Add(trans.gameObject);
            }

        }


        //Assignation des boutons
        ReadyButton.GetComponent<Button>().onClick.AddListener(delegate { Ready(); });
        StartButton.GetComponent<Button>().onClick.AddListener(delegate { StartManuelButtonGo(); });
        // The Stop button has two listeners, called in the order added: StopCourse resets the
        // attempt first, then ControleurCompetition records a forced stop and stops the run timer.
        StopButton.GetComponent<Button>().onClick.AddListener(delegate { StopCourse(); });
        StopButton.GetComponent<Button>().onClick.AddListener(delegate { ControleurCompetition(); });
        QuitButton.GetComponent<Button>().onClick.AddListener(delegate { ExitCourse(); });

        //Boutons de fin de la course
        EndingTheCourses.GetComponent<Button>().onClick.AddListener(delegate { EndOfTheCourse(); });
        FinishButton.GetComponent<Button>().onClick.AddListener(delegate { EndOfTheCourse(); });


        //Setup au démmarage des boutons
        ReadyButton.SetActive(true);
        QuitButton.SetActive(true);
        PositionAutoButton.SetActive(true);
        StopButton.SetActive(false);
        AutoStartButton.SetActive(false);
        StartButton.SetActive(false);
        FinishButton.SetActive(false);
        EndingTheCourses.SetActive(false);

    }

    /// <summary>
    /// Gives the go: it arms OKcorout2, calls Compteur at once so the go branch runs without
    /// waiting for the next repeat, then cancels the repeating invoke.
    /// </summary>
    IEnumerator StartingSignal(float time)
    {
        yield return new WaitForSeconds(time);
        UnityEngine.Debug.Log("Temps aléatoire: " + time.ToString());

        OKcorout2 = true;
        Compteur();
        CancelInvoke("Compteur");
    }

    private void Compteur()
    {
        // Compteur repeats every second from Ready, and CompteurFeu is the index of the next
        // light. With 3 lights, calls at 0.01 s, 1.01 s and 2.01 s light lights 0, 1 and 2; the
        // third also starts StartingSignal and moves CompteurFeu to 3, after which a call acts
        // only if OKcorout2 is set.
        if (CompteurFeu < TogglesStarting.Count - 1)
        {
            TogglesStarting[CompteurFeu].GetComponent<Toggle>().isOn = true;
            CompteurFeu += 1;

        }
        else if (CompteurFeu == TogglesStarting.Count - 1)
        {
            TogglesStarting[CompteurFeu].GetComponent<Toggle>().isOn = true;

            if (!MyQRcodeManager.ModeCompetition)
            {
                // The go follows the last light by 0.1 to 0.5 s; in competition temps_rand is read
                // as milliseconds, so 1500 gives 1.5 s.
                StartingSignalCorout = StartingSignal(UnityEngine.Random.Range(0.1f, 0.5f));
            }
            else
            {
                StartingSignalCorout = StartingSignal((float)MyQRcodeManager.MyCourse.temps_rand / 1000);
            }
            StartCoroutine(StartingSignalCorout);
            CompteurFeu += 1;
        }
        else if (OKcorout2)
        {
            foreach (GameObject feu in TogglesStarting)
            {

                feu.GetComponent<Toggle>().isOn = false;

            }
            // With CompteurFeu already at the light count, setting OkCorout makes the next Update
            // run its start block.
            OkCorout = true;
            ResetCoroutine();
            //lancerCourse
            StartCoroutine(Mycorout);
            StartOktime = Time.time;
        }


    }

    public void Update()
    {
        if (MyQRcodeManager.ModeCompetition)
        {
            ContainerFeu.SetActive(false);
        }
        else
        {
            ContainerFeu.SetActive(true);
        }
        //Lancement du départ automatique
        if (CompteurFeu == TogglesStarting.Count && OkCorout == true)
        {
            if (ModeDeLancement == true)
            {
                StartAutoGo();
                foreach (GameObject feu in TogglesStarting)
                {
                    feu.GetComponent<Toggle>().isOn = false;
                }
                try
                {
                    BLEmanage.WriteOnDeviceTRAMESTARTIMMEDIAT();
                }
                catch
                { }
            }


            CompteurFeu = 0;

            OKcorout2 = false;
        }

    }

    /// <summary>
    /// Competition counterpart of the light sequence: after the first racecheck reply it polls
    /// until raceReady is true, then gives the go. Setting CompteurFeu to the light count with
    /// OkCorout true hands the automatic start to Update on the next frame, and the run timer
    /// starts now.
    /// </summary>
    public IEnumerator ReadyWeb()
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);

        data MyReceiveData = new data();

        if (MyExchangeMan.MyReceivedMessageRuncheck[0].data != null)
        {
            UnityEngine.Debug.Log("LC Runcheck Go: non null, raceReady : " + MyExchangeMan.MyReceivedMessageRuncheck[0].data.raceReady.ToString());

            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data;
            UnityEngine.Debug.Log("LC MyReceiveData.raceReady : " + MyReceiveData.raceReady.ToString());
        }
        else
        {
            UnityEngine.Debug.Log("Racecheck Go: null");
            MyReceiveData.raceReady = false;
        }
        // Keeps polling racecheck every 0.1 s and shows the waiting panel until the server says
        // the race is ready; a reply with no data counts as not ready.
        while (MyReceiveData.raceReady == false)
        {

            yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);

            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data ?? new data();
            UnityEngine.Debug.Log("LC reading raceReady : " + MyReceiveData.raceReady.ToString());
            if (MyReceiveData.raceReady == false)
            {
                WaitResponse.SetActive(true);
                MyExchangeMan.GetCallingRacecheck(MyExchangeMan.UrlCeC, "racecheck?idRace=" + MyQRcodeManager.MyCourse.IdRace.ToString());
                yield return new WaitForSecondsRealtime(0.1f);
                
            }

        }

        WaitResponse.SetActive(false);
        GoText.SetActive(true);

        UnityEngine.Debug.Log("Debug Racecheck: " + MyExchangeMan.MyReceivedMessageRuncheck[0].data.raceReady.ToString());
        OkCorout = true;
        LockerDepart = true;

        CompteurFeu = TogglesStarting.Count;
        StartOktime = Time.time;
        ResetCoroutine();

        StartCoroutine(Mycorout);
    }

    /// <summary>
    /// Reports this runner ready: MyId is serialized to JSON as the data of one message sent to the
    /// raceready endpoint. After the reply it requests racecheck once and starts ReadyWeb by name,
    /// so StartManuelButtonGo and ExitCourse can stop it by that name.
    /// </summary>
    IEnumerator SendOKreadMessage()
    {
        string data = JsonUtility.ToJson(MyQRcodeManager.MyId);
        ReceivedMessage mydata = new ReceivedMessage();
        mydata.err = false;
        mydata.data = data;
        mydata.msg = "pret";
        List<ReceivedMessage> MyGeneratedrunready = new List<ReceivedMessage>();
        MyGeneratedrunready.Add(mydata);

        // This indented JSON is only logged; PostReady receives the list itself.
        string jsonString = JsonUtility.ToJson(MyGeneratedrunready.ToArray()[0], true);
        UnityEngine.Debug.Log("data to send: " + jsonString);

        MyExchangeMan.PostReady(MyExchangeMan.UrlCeC, MyGeneratedrunready, "raceready");
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
        
        MyExchangeMan.GetCallingRacecheck(MyExchangeMan.UrlCeC, "racecheck?idRace=" + MyQRcodeManager.MyCourse.IdRace.ToString());
        StartCoroutine("ReadyWeb");
    }

    /// <summary>
    /// Empties the stored racecheck replies, then starts the one-per-second light sequence or, in
    /// competition, the ready message. Either starts only when CompteurFeu is 0, so a second press
    /// while lights are counting starts nothing new; in both modes Ready is swapped for the
    /// automatic or manual Start button.
    /// </summary>
    private void Ready()
    {
        // /!\ numero 1 
        PushStopButton = false;
        FauxDepartCompet = false;
        LockerDepart = false;
       
        MyExchangeMan.MyReceivedMessageRuncheck.Clear();
        if (!MyQRcodeManager.ModeCompetition)
        {
            if (RetourPosition == false)
            {
                LockerDepart = true;
                Pret = true;

                if (CompteurFeu == 0)
                {
                    InvokeRepeating("Compteur", 0.01f, 1f);
                }


                if (ModeDeLancement == true)
                {
                    AutoStartButton.SetActive(true);
                    ReadyButton.SetActive(false);
                }
                if (ModeDeLancement == false)
                {
                    StartButton.SetActive(true);
                    ReadyButton.SetActive(false);
                }

            }
        }
        else
        {
            if (RetourPosition == false)
            {
                Pret = true;

                if (CompteurFeu == 0)
                {
                    StartCoroutine("SendOKreadMessage");
                }


                if (ModeDeLancement == true)
                {
                    AutoStartButton.SetActive(true);
                    ReadyButton.SetActive(false);
                }
                if (ModeDeLancement == false)
                {
                    StartButton.SetActive(true);
                    ReadyButton.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// A press while Compteur is still invoked or the lock is closed is a false start: the
    /// false-start panel shows, the attempt stops and in competition the server is told through
    /// racefalsestart. The invoke is cancelled only at the go, so a press during the random delay
    /// after the last light is also false. Otherwise: go at 12.000 s and a press at 12.237 s give
    /// 0.237 s, shown as 237ms.
    /// </summary>
    private void StartManuelButtonGo()
    {
        EnCourse = true;
        StartButton.SetActive(false);
        StopButton.SetActive(true);
        GoText.SetActive(false);
        if (IsInvoking("Compteur") || LockerDepart == false)
        {
            CancelInvoke("Compteur");

            FauxDepart.SetActive(true);
            if(MyQRcodeManager.ModeCompetition)
            {
                // In competition the pending ready message and readiness poll are stopped and the
                // server told of the false start.
                StopCoroutine("SendOKreadMessage");
                StopCoroutine("ReadyWeb");
                UnityEngine.Debug.Log("Sending Faux Depart");
                string data = JsonUtility.ToJson(MyQRcodeManager.MyId);
                ReceivedMessage mydata = new ReceivedMessage();
                mydata.err = false;
                mydata.data = data;
                mydata.msg = "faux depart";
                List<ReceivedMessage> MyGeneratedrunready = new List<ReceivedMessage>();
                MyGeneratedrunready.Add(mydata);

                MyExchangeMan.PostReady(MyExchangeMan.UrlCeC, MyGeneratedrunready, "racefalsestart");
                // Makes StopCourse, called next, send the display straight to the result panel.
                FauxDepartCompet = true;
            }
            StopCourse();

        }
        else
        {
            try
            {
                // The text is set before the Bluetooth write, so it still shows if the write
                // throws; the exception is swallowed.
                ReactionTime = Time.time - StartOktime;
                RetourReactionText.text = Mathf.Round(ReactionTime * 1000).ToString() + "ms";
                UnityEngine.Debug.Log("Temps de reaction:" + ReactionTime.ToString());
                BLEmanage.WriteOnDeviceTRAMESTARTIMMEDIAT();
            }
            catch
            {
            }
        }

        foreach (GameObject feu in TogglesStarting)
        {
            if (feu.GetComponent<Toggle>().isOn == true)
            {
                feu.GetComponent<Toggle>().isOn = false;
            }
        }
    }

    /// <summary>
    /// Opens the launch panel only when CourseManager reports everything defined, copying the race
    /// name, resetting the light counter and clearing the previous result; otherwise it shows the
    /// no-race alert.
    /// </summary>
    public void SetNameCourse()
    {
        if (CourseManager.GetOkAllDefine())
        {
            LancementPanel.SetActive(true);
            NomDeLaCourse.text = NomDeCourseRecup.text;
            CompteurFeu = 0;

            //Ici il y a le reset du Result
            Result.ResetResult();
        }
        else
        {
            //Pop-up d'avertissement
            AlertNoCourses.SetActive(true);
        }
    }



    /// <summary>
    /// With no press to time in automatic mode, the reaction time is recorded as 0.
    /// </summary>
    private void StartAutoGo()
    {
        EnCourse = true;
        ReactionTime = 0;
        RetourReactionText.text = "0 ms";
        AutoStartButton.SetActive(false);
        StopButton.SetActive(true);

    }

    /// <summary>
    /// In competition it marks the stop as pushed and replaces the result with a fixed forced-stop
    /// entry; stopping Mycorout keeps Playtest from later showing the end buttons.
    /// </summary>
    private void ControleurCompetition()
    {
        if (MyQRcodeManager.ModeCompetition)
        {
            PushStopButton = true;
            Result.ResetResult();
            Result.RapidValueSet(300, 0, 1, 4000, "Arrêt forcé", 3);
        }
        StopCoroutine(Mycorout);

    }

    /// <summary>
    /// Returns to the ready layout: cancels the light sequence and pending go, clears the lights,
    /// restores the start-up buttons and resets the phase flags and CompteurFeu. A competition
    /// false start then jumps to the result panel, and the immediate stop frame is sent with
    /// failures only logged. Mycorout is left running here.
    /// </summary>
    private void StopCourse()
    {

        if (IsInvoking("Compteur"))
        {
            CancelInvoke("Compteur");
        }
        try
        {
            // StartingSignalCorout may be null if no light sequence ran; the failure is ignored.
            StopCoroutine(StartingSignalCorout);
        }
        catch
        {

        }
        if (TogglesStarting.Count > 0)
        {
            foreach (GameObject feu in TogglesStarting)
            {
                feu.GetComponent<Toggle>().isOn = false;

            }
        }


        ReadyButton.SetActive(true);
        QuitButton.SetActive(true);
        PositionAutoButton.SetActive(true);
        StopButton.SetActive(false);
        AutoStartButton.SetActive(false);
        StartButton.SetActive(false);
        FinishButton.SetActive(false);
        EndingTheCourses.SetActive(false);
        CompteurFeu = 0;

        //bouléens de controles
        Pret = false;
        DebutCourse = false;
        EnCourse = false;
        FinCourse = false;
        RetourPosition = false;
        OkCorout = false;
        StopButton.SetActive(false);
        ReadyButton.SetActive(true);
        if (GoText.activeSelf)
        {
            GoText.SetActive(false);
        }
        if (FauxDepartCompet)
        {
            Result.ResetResult();
            LancementPanel.SetActive(false);
            EndingTheCourses.SetActive(false);
            FinishButton.SetActive(false);
            QuitButton.SetActive(true);
            ResultPanel.SetActive(true);
            FauxDepartCompet = false;
        }
        try
        {
            BLEmanage.WriteOnDeviceTRAMESTOPIMMEDIAT();
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e);
        }
    }
    /// <summary>
    /// Leaves for CartoPanel with the same reset as StopCourse, also stopping the competition ready
    /// coroutines and the run timer, but sends no Bluetooth frame.
    /// </summary>
    private void ExitCourse()
    {
        if (IsInvoking("Compteur"))
        {
            CancelInvoke("Compteur");
        }
        if (MyQRcodeManager.ModeCompetition)
        {

            LockerDepart = false;
            StopCoroutine("SendOKreadMessage");
            StopCoroutine("ReadyWeb");
        }
        try
        {
            if (StartingSignalCorout != null)
            {
                // A go delay still pending is stopped, so it cannot fire afterwards.
                StopCoroutine(StartingSignalCorout);
            }
        }
        catch
        {

        }
        // The timed run of a race under way is stopped too, so its end buttons do not show later.
        if (PlaytestCount != 0)
        {
            StopCoroutine(Mycorout);
        }

        foreach (GameObject feu in TogglesStarting)
        {
            feu.GetComponent<Toggle>().isOn = false;

        }
        ReadyButton.SetActive(true);
        QuitButton.SetActive(true);
        PositionAutoButton.SetActive(true);
        StopButton.SetActive(false);
        AutoStartButton.SetActive(false);
        StartButton.SetActive(false);
        FinishButton.SetActive(false);
        EndingTheCourses.SetActive(false);
        CompteurFeu = 0;

        //bouléens de controles
        Pret = false;
        if (GoText.activeSelf)
        {
            GoText.SetActive(false);
        }


        DebutCourse = false;
        EnCourse = false;
        FinCourse = false;
        RetourPosition = false;
        OkCorout = false;

        CartoPanel.SetActive(true);
        LancementPanel.SetActive(false);

    }

    /// <summary>
    /// Hides the launch panel and shows the loading and result panels, filling defaults through
    /// RapidValueSet when the Bluetooth state indicator is off. StopCourse then sends the stop
    /// frame before SentAskingMesure starts.
    /// </summary>
    private void EndOfTheCourse()
    {
        LancementPanel.SetActive(false);
        EndingTheCourses.SetActive(false);
        FinishButton.SetActive(false);
        QuitButton.SetActive(true);

        // BLEmanage.qRcode must be assigned, as this read sits outside any try block.
        if (BLEmanage.qRcode.StateIndicator.isOn == false)
        {
            Result.RapidValueSet();
        }
        LoadingResultPanel.SetActive(true);
        ResultPanel.SetActive(true);
        StopCourse();
        StartCoroutine(SentAskingMesure());

    }

   /// <summary>
   /// Waits one second after the stop frame, then asks the device for its summary frame; a
   /// Bluetooth failure is ignored.
   /// </summary>
   public IEnumerator SentAskingMesure()
    {
        yield return new WaitForSeconds(1f);
        try
        {

            UnityEngine.Debug.Log("trame Mesure");
            BLEmanage.WriteOnDeviceTRAMESBILAN();
        }
        catch
        {

        }
    }


    private void PoseAuto()
    {

    }
}
