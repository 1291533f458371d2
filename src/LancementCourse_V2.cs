/*
 * Runs the race launch screen of a Unity app. It wires the launch buttons, plays a starting-light
 * sequence in training mode or waits for a server go in competition mode, measures the reaction
 * time on a manual start and times the race against a maximum duration. Ready starts one of two
 * paths: the light sequence, which is driven by InvokeRepeating of Compteur and finished by the
 * StartingSignal hold, or the SendOKreadMessage then ReadyWeb polling of the race-check endpoint.
 * Both paths end with OkCorout true, CompteurFeu equal to the light count and the Playtest timer
 * running, and Update turns that into an automatic start when ModeDeLancement is set. StopCourse,
 * ExitCourse and EndOfTheCourse return the buttons and flags to their pre-Ready state, and
 * EndOfTheCourse then asks the Bluetooth device for the result frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;
using System.IO.Pipes;


/*NOTES:

1) Est appeler dès que l'on appuis sur un bouton de depart, dans Ready()
2) Déclenche les différentes modes de lancement, affiche/enlève les boutons associés (Ready, Start auto etc...)

*/




public class LancementCourse_V2 : MonoBehaviour
{
    /// <summary>
    /// Result receives ResetResult and RapidValueSet calls when a race is prepared, forced to stop
    /// or ended.
    /// </summary>
    [SerializeField, Header("SCRIPTS")]
    public ResultManager_V2 Result;
    public ManagerCourse_V2 CourseManager;
    public QRCodeManager_V2 MyQRcodeManager;
    /// <summary>
    /// Web exchange used in competition mode: PostReady carries the ready and false-start messages,
    /// GetCallingRacecheck sends the polling requests, and ResponseGetOk plus
    /// MyReceivedMessageRuncheck[0] are read back as the answer.
    /// </summary>
    public WebExchangeManager MyExchangeMan;

    [Space(10), Header("UI")]
    public UIDirectory uiDirectory;
    public GameObject buttonQuitRace;

    /// <summary>
    /// Filled in Start with the direct children of the starting-lights panel, in hierarchy order,
    /// which is the order Compteur lights them.
    /// </summary>
    [SerializeField, Header("Starting lights")]
    private List<GameObject> TogglesStarting = new List<GameObject>();

    /// <summary>
    /// Index of the next light to turn on; it equals TogglesStarting.Count once the whole row is
    /// lit, which Update reads as the end of the sequence.
    /// </summary>
    private int CompteurFeu;

    /// <summary>
    /// Set when the start is given, either by the lights going out or by the server's go. Update
    /// needs it together with a full CompteurFeu before it acts, and AskingStateRace skips the
    /// opponent false-start alert once it is set.
    /// </summary>
    private bool OkCorout;

    public Bluetooth_Manager_V2 BLEmanage;

    private bool Pret;
    private bool DebutCourse;
    private bool EnCourse;
    private bool FinCourse;
    private bool RetourPosition;

    /// <summary>
    /// Set by StartingSignal just before its extra Compteur call, so that call takes the lights-out
    /// branch; Update clears it again.
    /// </summary>
    private bool OKcorout2;

    /// <summary>
    /// True for an automatic start, where Update starts the race itself; false for a manual start
    /// through the Start button.
    /// </summary>
    private bool ModeDeLancement;

    /// <summary>
    /// While false, pressing Start counts as a false start. Ready sets it at once in training; in
    /// competition only ReadyWeb sets it, after the server reports the race ready.
    /// </summary>
    private bool LockerDepart;
    /// <summary>
    /// Marks a competition false start, so StopCourse closes the launch and results panels and
    /// EndOfTheCourse skips opening the results.
    /// </summary>
    private bool fauxDepartCompet;

    public bool ButtonPanelClick;

    /// <summary>
    /// Read by Ready to choose which start button to show and by Update to decide whether to start
    /// the race automatically.
    /// </summary>
    public void SetModeDeLancement(bool Mode)
    {
        ModeDeLancement = Mode;
    }


    /// <summary>
    /// Polls the race-check answer while the race is reported ready, sending a new request every
    /// 0.1 s of real time. When raceReady turns false, or the first answer has no data, and this
    /// player's start has not been given yet, it shows the opponent false-start alert and ends the
    /// course.
    /// </summary>
    private IEnumerator AskingStateRace()
    {
        Debug.Log("LC : AskingStateRace start");
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
        data MyReceiveData = new data();
        if (MyExchangeMan.MyReceivedMessageRuncheck[0].data != null)
        {
            Debug.Log("LC : AskingStateRace Runcheck Go: non null," + MyExchangeMan.MyReceivedMessageRuncheck[0].data.raceReady);
            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data;
            Debug.Log(MyReceiveData.raceReady);
        }
        else
        {
            Debug.Log("LC : AskingStateRace Runcheck Go: null");
            MyReceiveData.raceReady = false;
        }
        while (MyReceiveData.raceReady)
        {
            yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data ?? new data();
            Debug.Log("--------RunReady Value:" + MyReceiveData.raceReady + "-------------------------");
            if (MyReceiveData.raceReady)
            {
                MyExchangeMan.GetCallingRacecheck(MyExchangeMan.UrlCeC, "racecheck?idRace=" + MyQRcodeManager.MyCourse.IdRace);
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        if (!MyReceiveData.raceReady && !OkCorout)
        {
            Debug.Log("LC : AskingStateRace faux depart adverse...");
            uiDirectory.PanelAlertFalseStartOpponent.SetActive(true);
            EndOfTheCourse();
        }

    }


    /// <summary>
    /// Time limit of the race. After time seconds of scaled game time it marks the race finished
    /// and swaps the Stop and Quit buttons for the two end-of-race buttons, whose click runs
    /// EndOfTheCourse.
    /// </summary>
    IEnumerator Playtest(float time)
    {
        yield return new WaitForSeconds(time);
        Debug.Log("End of Course");
        uiDirectory.ButtonLaunchRaceStop.gameObject.SetActive(false);
        FinCourse = true;
        uiDirectory.ButtonLaunchRaceQuitRace.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceText.gameObject.SetActive(true);
        uiDirectory.ButtonLaunchRaceEndRaceCircle.gameObject.SetActive(true);
    }

    private IEnumerator Mycorout;
    private int PlaytestCount;

    /// <summary>
    /// Builds a new Playtest enumerator each time; a coroutine enumerator cannot run again once it
    /// has finished. PlaytestCount records whether one has been built before, so StopCoroutine is
    /// skipped on the first call, when Mycorout is still null.
    /// </summary>
    private void ResetCoroutine()
    {
        if (PlaytestCount != 0)
        {
            StopCoroutine(Mycorout);
        }
        if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT)
        {
            // In playground mode the time limit is the confirmed race's max time, not the input
            // field's text, which may not be a number.
            Mycorout = Playtest(AppState.Instance.CurrentRaceInfo.maxTime);
        }
        else
        {
            Mycorout = Playtest(MyQRcodeManager.MyCourse.TempsMax);
        }

        PlaytestCount++;

    }

    /// <summary>
    /// Collects the light toggles and wires each launch button to its handler, then shows only
    /// Ready and Quit.
    /// </summary>
    void Start()
    {
        foreach (Transform child in uiDirectory.PanelLaunchRaceStartingLights.GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren also returns the panel itself and deeper descendants, so
            // only direct children are kept as lights.
            if (child.parent == uiDirectory.PanelLaunchRaceStartingLights.transform)
            {
                child.GetComponent<Toggle>().isOn = false;
                TogglesStarting.Add(child.gameObject);
            }
        }

        uiDirectory.ButtonLaunchRaceReady.onClick.AddListener(() => { Ready(); });
        uiDirectory.ButtonLaunchRaceStart.onClick.AddListener(() => { StartManuelButtonGo(); });
        uiDirectory.ButtonLaunchRaceStop.onClick.AddListener(() => { StopCourse(); });
        // Stop has two listeners, run in the order they were added: StopCourse resets the screen,
        // then ControleurCompetition records the forced stop and stops the time-limit timer.
        uiDirectory.ButtonLaunchRaceStop.onClick.AddListener(() => { ControleurCompetition(); });
        uiDirectory.ButtonLaunchRaceQuitRace.onClick.AddListener(() => {
            ExitCourse();
            
        });
        uiDirectory.ButtonLaunchRaceEndRaceText.onClick.AddListener(() => { EndOfTheCourse(); });
        uiDirectory.ButtonLaunchRaceEndRaceCircle.onClick.AddListener(() => { EndOfTheCourse(); });

        uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(true);
        uiDirectory.ButtonLaunchRaceQuitRace.gameObject.SetActive(true);
        uiDirectory.ButtonLaunchRaceStop.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStartAuto.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStart.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceCircle.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Random hold after the last light. After time seconds it lets Compteur run once more with
    /// OKcorout2 set, which puts the lights out and starts the race, and only then cancels the
    /// repeating Compteur calls. Until that cancel, IsInvoking("Compteur") stays true, so a manual
    /// Start pressed during the hold is a false start.
    /// </summary>
    IEnumerator StartingSignal(float time)
    {
        yield return new WaitForSeconds(time);
        Debug.Log("Temps aléatoire: " + time);
        OKcorout2 = true;
        Compteur();
        CancelInvoke("Compteur");

    }
    private IEnumerator StartingSignalCorout;

    /// <summary>
    /// Called once a second by InvokeRepeating from Ready, lighting one toggle per call. With five
    /// lights, the calls at about 0.01, 1.01, 2.01 and 3.01 s light indices 0 to 3, and the call at
    /// 4.01 s lights index 4, starts StartingSignal and leaves CompteurFeu at 5. Later repeating
    /// calls do nothing while OKcorout2 is false.
    /// </summary>
    void Compteur()
    {

        if (CompteurFeu < TogglesStarting.Count - 1)
        {
            TogglesStarting[CompteurFeu].GetComponent<Toggle>().isOn = true;
            CompteurFeu++;

        }

        else if (CompteurFeu == TogglesStarting.Count - 1)
        {
            TogglesStarting[CompteurFeu].GetComponent<Toggle>().isOn = true;


            if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT)
            {
                // Training uses a random hold of 0.1 to 0.5 s; otherwise temps_rand is divided by
                // 1000, so 1500 gives a hold of 1.5 s.
                StartingSignalCorout = StartingSignal(UnityEngine.Random.Range(0.1f, 0.5f));
            }
            else
            {
                StartingSignalCorout = StartingSignal(MyQRcodeManager.MyCourse.temps_rand / 1000f);
            }

            StartCoroutine(StartingSignalCorout);
            CompteurFeu++;
        }

        else if (OKcorout2)
        {
            foreach (GameObject feu in TogglesStarting)
            {
                feu.GetComponent<Toggle>().isOn = false;
            }
            // OkCorout together with CompteurFeu equal to the light count lets the next Update
            // apply the auto start and reset the counter.
            OkCorout = true;

            ResetCoroutine();
            StartCoroutine(Mycorout);

            // Reference time for the reaction time computed in StartManuelButtonGo.
            StartOktime = Time.time;
        }


    }
    public float StartOktime;
    public float ReactionTime;
    public int FalseStartCount = 0;


    /// <summary>
    /// Each frame, shows the lights panel only in training mode, then checks for a finished start
    /// sequence.
    /// </summary>
    public void Update()
    {
        if(AppState.Instance.CurrentMode != AppState.ModeApp.ENTRAINEMENT)
        {
            uiDirectory.PanelLaunchRaceStartingLights.SetActive(false);
        }
        else
        {
            uiDirectory.PanelLaunchRaceStartingLights.SetActive(true);
        }

        // Reached once after the lights go out or ReadyWeb gives the go. In auto mode the race
        // starts here and the start frame goes to the device; in manual mode only the counter is
        // reset, and the player's Start press is then timed by StartManuelButtonGo. Resetting
        // CompteurFeu to 0 keeps this block from running again.
        if (CompteurFeu == TogglesStarting.Count && OkCorout)
        {
            if (ModeDeLancement == true)
            {
                StartAutoGo();

                foreach (GameObject feu in TogglesStarting)
                {
                    feu.GetComponent<Toggle>().isOn = false;
                }
                // Any exception from the Bluetooth write is swallowed; the UI start above has
                // already happened.
                try
                {
                    BLEmanage.WriteOnDeviceTRAMESTARTIMMEDIAT();
                }
                catch
                {
                }

            }

            CompteurFeu = 0;
            OKcorout2 = false;
        }


    }

    /// <summary>
    /// Competition go signal. It waits for each race-check answer and, while the race is not ready,
    /// shows the wait text and asks again every 0.1 s of real time.
    /// </summary>
    public IEnumerator ReadyWeb()
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
        data MyReceiveData = new data();
        if (MyExchangeMan.MyReceivedMessageRuncheck[0].data != null)
        {
            Debug.Log("Runcheck Go: non null," + MyExchangeMan.MyReceivedMessageRuncheck[0].data.raceReady);
            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data;
            Debug.Log(MyReceiveData.raceReady);
        }
        else
        {
            Debug.Log("Racecheck Go: null");
            MyReceiveData.raceReady = false;
        }
        // A null data entry counts as not ready, here and inside the loop, so polling goes on.
        while (MyReceiveData.raceReady == false)
        {
            yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
            MyReceiveData = MyExchangeMan.MyReceivedMessageRuncheck[0].data ?? new data();
            Debug.Log("--------RaceReady Value:" + MyReceiveData.raceReady + "-------------------------");
            if (MyReceiveData.raceReady == false)
            {
                uiDirectory.TextLaunchRaceWAIT.gameObject.SetActive(true);
                MyExchangeMan.GetCallingRacecheck(MyExchangeMan.UrlCeC, "racecheck?idRace=" + MyQRcodeManager.MyCourse.IdRace);
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }
        uiDirectory.TextLaunchRaceWAIT.gameObject.SetActive(false);
        uiDirectory.TextLaunchRaceGO.gameObject.SetActive(true);
        Debug.Log("Debug Racecheck: " + MyExchangeMan.MyReceivedMessageRuncheck[0].data.raceReady);
        OkCorout = true;
        // From here on, a manual Start press is timed instead of being counted as a false start.
        LockerDepart = true;

        // Setting CompteurFeu to the light count, with OkCorout true, makes Update treat this like
        // the end of the light sequence: it auto-starts in auto mode and resets the counter in
        // either mode.
        CompteurFeu = TogglesStarting.Count;

        // Reaction time is measured from the moment the GO text appears.
        StartOktime = Time.time;

        ResetCoroutine();

        StartCoroutine(Mycorout);
        
    }

    /// <summary>
    /// Announces this player as ready: MyId as JSON, wrapped in a ReceivedMessage with msg "pret",
    /// is posted to the raceready endpoint. Once the post is answered, one race-check request is
    /// sent and ReadyWeb takes over the polling.
    /// </summary>
    IEnumerator SendOKreadMessage()
    {
        string jsonData = JsonUtility.ToJson(MyQRcodeManager.MyId);

        ReceivedMessage messageStarted = new ReceivedMessage();
        messageStarted.err = false;
        messageStarted.data = jsonData;
        messageStarted.msg = "pret";

        List<ReceivedMessage> receivedMessages = new List<ReceivedMessage>();
        receivedMessages.Add(messageStarted);
        // jsonString is built only for the log; PostReady receives the list itself.
        string jsonString = JsonUtility.ToJson(receivedMessages.ToArray()[0], true);
        Debug.Log("data to send: " + jsonString);

        MyExchangeMan.PostReady(MyExchangeMan.UrlCeC, receivedMessages, "raceready");
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk == true);
        MyExchangeMan.GetCallingRacecheck(MyExchangeMan.UrlCeC, "racecheck?idRace=" + MyQRcodeManager.MyCourse.IdRace);

        // Started by name, as Ready starts this coroutine, so that StartManuelButtonGo can stop
        // both with StopCoroutine by name.
        StartCoroutine("ReadyWeb");

    }

    /// <summary>
    /// Handler of the Ready button. It clears the previous start state, then starts the light
    /// sequence in training or the ready handshake in competition, and swaps Ready for Start or
    /// Start auto depending on ModeDeLancement.
    /// </summary>
    private void Ready()
    {
        Debug.Log("unityLC1 : Ready start");
        SetQuitRaceButtonActive(false);
        Debug.Log("unityLC1 : Ready 2");
        PushStopButton = false;
        fauxDepartCompet = false;
        LockerDepart = false;
        // Removes answers from an earlier race before the new handshake reads
        // MyReceivedMessageRuncheck[0].
        MyExchangeMan.MyReceivedMessageRuncheck.Clear();

        if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT)
        {
            if (RetourPosition == false)
            {
                // Training has no server go, so a start is allowed as soon as the lights finish; a
                // press before that is still caught by IsInvoking in StartManuelButtonGo.
                LockerDepart = true;
                Pret = true;
                // The CompteurFeu check keeps a second Ready from stacking another repeating
                // sequence on one already under way.
                if (CompteurFeu == 0)
                {
                    InvokeRepeating("Compteur", 0.01f, 1.0f);
                }
                if (ModeDeLancement == true)
                {
                    uiDirectory.ButtonLaunchRaceStartAuto.gameObject.SetActive(true);
                    uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(false);
                }

                if (ModeDeLancement == false)
                {
                    uiDirectory.ButtonLaunchRaceStart.gameObject.SetActive(true);
                    uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(false);
                    return;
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
                    // Started by name so that StartManuelButtonGo can stop it on a false start.
                    StartCoroutine("SendOKreadMessage"); //envoyer message de starting pour que les autres km soient en attente et lancer la routine du départ
                }
                if (ModeDeLancement == true)
                {
                    uiDirectory.ButtonLaunchRaceStartAuto.gameObject.SetActive(true);
                    uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(false);
                }

                if (ModeDeLancement == false)
                {
                    uiDirectory.ButtonLaunchRaceStart.gameObject.SetActive(true);
                    uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Handler of the manual Start button. A press while the light sequence is still running, or
    /// before LockerDepart is set, is a false start: the alert is shown, competition mode also
    /// reports it to the server, and StopCourse resets the screen. Otherwise the time since
    /// StartOktime is shown as the reaction time, for example 0.25 s as "250ms", and the device
    /// gets the start frame.
    /// </summary>
    private void StartManuelButtonGo()
    {
        EnCourse = true;
        uiDirectory.ButtonLaunchRaceStart.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStop.gameObject.SetActive(true);
        uiDirectory.TextLaunchRaceGO.gameObject.SetActive(false);

        if (IsInvoking("Compteur") == true || LockerDepart == false)
        {
            CancelInvoke("Compteur");
            uiDirectory.PanelAlertFalseStartSelf.SetActive(true);

            //Action de faux départ en competition
            if (AppState.Instance.CurrentMode != AppState.ModeApp.ENTRAINEMENT)
            {
                // SendOKreadMessage and ReadyWeb are stopped so that a server confirmation arriving
                // afterwards cannot restart the race timer after the false start.
                StopCoroutine("SendOKreadMessage");
                StopCoroutine("ReadyWeb");
                Debug.Log("Sending Faux Depart");
                String jsonData = JsonUtility.ToJson(MyQRcodeManager.MyId);
                ReceivedMessage messageStarted = new ReceivedMessage();
                messageStarted.err = false;
                messageStarted.data = jsonData;
                messageStarted.msg = "faux depart";
                List<ReceivedMessage> receivedMessages = new List<ReceivedMessage>();
                receivedMessages.Add(messageStarted);
                MyExchangeMan.PostReady(MyExchangeMan.UrlCeC, receivedMessages, "racefalsestart");
                //Envoyer message faux depart
                fauxDepartCompet = true;
            }

            StopCourse();
        }
        else
        {
            // Any exception in this block, including one from the Bluetooth write, is swallowed.
            try
            {
                ReactionTime = Time.time - StartOktime;
                uiDirectory.TextResultsReactionTime.text = (Mathf.Round(ReactionTime * 1000)).ToString() + "ms";
                Debug.Log("Temps de reaction:" + ReactionTime);
                BLEmanage.WriteOnDeviceTRAMESTARTIMMEDIAT();
            }
            catch
            {
            }
        }

        // All lights are put out, whichever branch ran.
        foreach (GameObject feu in TogglesStarting)
        {
            if (feu.GetComponent<Toggle>().isOn == true)
            {
                feu.GetComponent<Toggle>().isOn = false;
            }
        }




    }

    /// <summary>
    /// Opens the launch screen only after the engine has confirmed receipt of the carto, waiting at
    /// most maxWaitInSeconds.
    /// </summary>
    public void CarefulSetNameCourse(float maxWaitInSeconds)
    {
        StartCoroutine(WaitForEngineResponseBeforeSetNameCourse(maxWaitInSeconds));
    }

    /// <summary>
    /// Adds up frame time while the Bluetooth manager still waits for the carto answer. With
    /// acceptableDelay 3, the loop ends after about 3 s of frames even if no answer came. The
    /// outcome is read from CartoReceivedByEngine, not from how the loop ended.
    /// </summary>
    IEnumerator WaitForEngineResponseBeforeSetNameCourse(float acceptableDelay)
    {
        uiDirectory.PanelAlertSendingCartoToEngine.SetActive(true);
        float mytimer = 0;

        while(mytimer < acceptableDelay && BLEmanage.WaitingForResponseCartoReceived)
        {
            mytimer += Time.deltaTime;
            yield return null;
        }
        uiDirectory.PanelAlertSendingCartoToEngine.SetActive(false);
        if (BLEmanage.CartoReceivedByEngine)
        {
            SetNameCourse();
        }
        else
        {
            uiDirectory.PanelAlertCartoNotReceivedByEngine.SetActive(true);
        }
    }
    
    /// <summary>
    /// Opens the launch panel for the current race when CourseManager reports everything defined
    /// and the app is in training or has joined a competition race; otherwise it shows the no-race
    /// alert. It also resets the light counter and the previous results.
    /// </summary>
    public void SetNameCourse()
    {
        if(CourseManager.GetOkAllDefine())
        {
            if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT || AppState.Instance.CompetitionRaceJoined)
            {
                uiDirectory.PanelLaunchRace.SetActive(true);
                SetQuitRaceButtonActive(true);

                uiDirectory.TextLaunchRaceNameRace.text = AppState.Instance.CurrentRaceInfo.raceName;
                CompteurFeu = 0;
                Result.ResetResult();

               

            }
            else
            {
                uiDirectory.PanelAlertNoRace.SetActive(true);
            }


        }
        else
        {
            uiDirectory.PanelAlertNoRace.SetActive(true);
        }
    }

    /// <summary>
    /// An auto start has no player press, so the reaction time is shown as 0 ms.
    /// </summary>
    private void StartAutoGo()
    {
        EnCourse = true;
        ReactionTime = 0;
        uiDirectory.TextResultsReactionTime.text = "0 ms";
        uiDirectory.ButtonLaunchRaceStartAuto.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStop.gameObject.SetActive(true);
    }

    /// <summary>
    /// Set by ControleurCompetition on a forced stop in competition, and cleared by Ready.
    /// </summary>
    public bool PushStopButton;

    /// <summary>
    /// In competition mode, replaces the results with a fixed forced-stop result set through
    /// RapidValueSet and sets PushStopButton. In every mode it stops the Playtest timer, so that
    /// timer cannot later show the end-of-race buttons.
    /// </summary>
    private void ControleurCompetition()
    {
        //Method working on Competition mode
        //Needs to raise when we stop the course to send
        // a meassage to the website
        if (MyQRcodeManager.ModeCompetition)
        {
            PushStopButton = true;
            Result.ResetResult();
            Result.RapidValueSet(300, 0.0f, 1.0f, 4000, "Arrêt forcé", 3);
        }
        StopCoroutine(Mycorout);
    }

    /// <summary>
    /// Returns the launch screen to its pre-Ready state. It cancels the light sequence and its
    /// hold, puts out the lights, shows only Ready and Quit, clears the race flags and sends the
    /// stop frame to the device.
    /// </summary>
    void StopCourse()
    {
        if (IsInvoking("Compteur"))
        {
            CancelInvoke("Compteur");
        }
        try
        {
            // Any exception from stopping the hold coroutine is ignored.
            StopCoroutine(StartingSignalCorout);
        }
        catch
        {
        }

        if(TogglesStarting.Count > 0)
        {
            foreach (GameObject feu in TogglesStarting)
            {
                feu.GetComponent<Toggle>().isOn = false;
            }
        }



        uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(true);
        uiDirectory.ButtonLaunchRaceQuitRace.gameObject.SetActive(true);
        uiDirectory.ButtonLaunchRaceStop.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStartAuto.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStart.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceCircle.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceText.gameObject.SetActive(false);


        CompteurFeu = 0;
        Pret = false;
        DebutCourse = false;
        EnCourse = false;
        FinCourse = false;
        RetourPosition = false;
        OkCorout = false;

        uiDirectory.ButtonLaunchRaceStop.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(true);

        if (uiDirectory.TextLaunchRaceGO.gameObject.activeSelf)
        {
            uiDirectory.TextLaunchRaceGO.gameObject.SetActive(false);
        }

        // After a competition false start, the launch and results panels are closed as well. The
        // flag is cleared here, so EndOfTheCourse must read it before calling StopCourse.
        if (fauxDepartCompet == true)
        {
            Result.ResetResult();
            uiDirectory.PanelLaunchRace.SetActive(false);
            uiDirectory.ButtonLaunchRaceEndRaceText.gameObject.SetActive(false);
            uiDirectory.ButtonLaunchRaceEndRaceCircle.gameObject.SetActive(false);
            uiDirectory.ButtonLaunchRaceQuitRace.gameObject.SetActive(true);
            uiDirectory.PanelResults.SetActive(false);
            fauxDepartCompet = false;
        }

        try
        {
            BLEmanage.WriteOnDeviceTRAMESTOPIMMEDIAT();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

    }

    /// <summary>
    /// Handler of Quit. It performs the same reset as StopCourse, but sends no stop frame, leaves
    /// fauxDepartCompet as it is and returns to the carto panel; in competition it also removes the
    /// start permission.
    /// </summary>
    private void ExitCourse()
    {
        if (IsInvoking("Compteur"))
        {
            CancelInvoke("Compteur");
        }

        if (MyQRcodeManager.ModeCompetition == true)
        {
            LockerDepart = false;
        }

        // Reset on a compiler-generated iterator throws NotSupportedException; the empty catch
        // swallows it, so this step leaves StartingSignalCorout unchanged.
        try
        {
            if (StartingSignalCorout != null)
            {
                StartingSignalCorout.Reset();
            }


        }
        catch { }

        foreach (GameObject feu in TogglesStarting)
        {
            feu.GetComponent<Toggle>().isOn = false;
        }

        uiDirectory.ButtonLaunchRaceReady.gameObject.SetActive(true);
        uiDirectory.ButtonLaunchRaceQuitRace.gameObject.SetActive(true);
        uiDirectory.ButtonLaunchRaceStop.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStartAuto.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceStart.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceCircle.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceText.gameObject.SetActive(false);

        CompteurFeu = 0;
        Pret = false;
        if (uiDirectory.TextLaunchRaceGO.gameObject.activeSelf)
        {
            uiDirectory.TextLaunchRaceGO.gameObject.SetActive(false);
        }

        DebutCourse = false;
        EnCourse = false;
        FinCourse = false;
        RetourPosition = false;
        OkCorout = false;

        uiDirectory.PanelCartoDisplay.SetActive(true);
        uiDirectory.PanelLaunchRace.SetActive(false);
    }

    /// <summary>
    /// Reached from the end-of-race buttons or from an opponent false start. It closes the launch
    /// panel, fills a default result when the QR code state indicator is off, opens the results
    /// unless this was a competition false start, resets through StopCourse and then requests the
    /// result frame from the device.
    /// </summary>
    private void EndOfTheCourse()
    {
        bool debug = true;
        if (debug)
        {
            Debug.Log("LC EOTC starting...");
        }

        uiDirectory.PanelLaunchRace.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceText.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceEndRaceCircle.gameObject.SetActive(false);
        uiDirectory.ButtonLaunchRaceQuitRace.gameObject.SetActive(true);
        uiDirectory.ButtonReturn.SetActive(false);
        if (debug)
        {
            Debug.Log("LC EOTC panels & buttons management done...");
        }
        if (!BLEmanage.qRcode.StateIndicator.isOn)
        {
            if (debug)
            {
                Debug.Log("LC EOTC qrcode stateindicator is off, RapidValueSetting");
            }


            Result.RapidValueSet();

            if (debug)
            {
                Debug.Log("LC EOTC qrcode stateindicator is off, RapidValueSet");
            }


        }
        if (debug)
        {
            Debug.Log("LC EOTC stateIndicatormanaged");
        }

        if (!fauxDepartCompet)
        {
            if (debug)
            {
                Debug.Log("LC EOTC not a false start compet");
            }

            //changed this to accomodate the championship mode
            uiDirectory.PanelLoadingResults.SetActive(true);

            uiDirectory.PanelResults.SetActive(true);
        }
        if (debug)
        {
            Debug.Log("LC EOTC launching StopCourse");
        }

        // StopCourse sends the stop frame before SentAskingMesure asks for the result frame.
        StopCourse();

        if (debug)
        {
            Debug.Log("LC EOTC launching StopCourse");
        }

        uiDirectory.ButtonResultSenderOnResultPanel.SetActive(true);
        StartCoroutine(SentAskingMesure());
    }

    /// <summary>
    /// Shared by the two retry buttons. With openPanel true it only opens the loading panel and
    /// hides the results-panel button; with false it sends a new result request and hides the
    /// loading-panel button.
    /// </summary>
    public void RetryAskingResult(bool openPanel)
    {
        if (openPanel)
        {
            uiDirectory.PanelLoadingResults.SetActive(true);
            uiDirectory.ButtonResultSenderOnResultPanel.SetActive(false);

        }
        else
        {
            StartCoroutine(SentAskingMesure());
            uiDirectory.ButtonResultSenderOnLoadingPanel.SetActive(false);
        }
    }



    /// <summary>
    /// Requests the result frame over Bluetooth and waits for it. If the write throws, the retry UI
    /// is restored and the Bluetooth flags are cleared, so TrameMesureSent is false and the else
    /// branch below logs the error.
    /// </summary>
    public IEnumerator SentAskingMesure()
    {
        uiDirectory.ButtonResultSenderOnLoadingPanel.SetActive(false);
        uiDirectory.ImageResultsLoadingWaitingMesure.SetActive(true);

        try
        {
            Debug.Log("LC SentAskingMesure sending trame mesure");
            uiDirectory.TextAskingResult.text = "Chargement";
            uiDirectory.TextDescriptionAskingResult.text = "Récupération des résultats de course";
            BLEmanage.WriteOnDeviceTRAMESBILAN();

        }
        catch
        {
            uiDirectory.ButtonResultSenderOnLoadingPanel.SetActive(true);
            uiDirectory.ImageResultsLoadingWaitingMesure.SetActive(false);
            BLEmanage.TrameMesureSent = false;
            BLEmanage.CurrentlyReceivingTrameMesure = false;

            uiDirectory.TextAskingResult.text = "";
            uiDirectory.TextDescriptionAskingResult.text = "Pour effectuer une nouvelle récupération des résultats, appuyez sur le bouton.";

        }

        if (BLEmanage.TrameMesureSent)
        {
            // Waits while TrameMesureSent stays true, for at most 10 s of frame time. Afterwards
            // the flag is cleared and the retry button and text are shown, whether or not the wait
            // ended early.
            float timer = 10; //An actual timer with maximum count

            while (BLEmanage.TrameMesureSent && timer>0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            BLEmanage.TrameMesureSent = false;


            uiDirectory.ButtonResultSenderOnLoadingPanel.SetActive(true);
            uiDirectory.ImageResultsLoadingWaitingMesure.SetActive(false);
            BLEmanage.TrameMesureSent = false;

            uiDirectory.TextAskingResult.text = "";
            uiDirectory.TextDescriptionAskingResult.text = "Pour effectuer une nouvelle récupération des résultats, appuyez sur le bouton.";

        }
        else
        {
            Debug.LogError("LC SentAskingMesure error : Trame Mesure was not sent.");

        }
    }

    /// <summary>
    /// Drives the separate buttonQuitRace object, not uiDirectory.ButtonLaunchRaceQuitRace.
    /// </summary>
    public void SetQuitRaceButtonActive(bool active)
    {
        buttonQuitRace.SetActive(active);
    }




    private void PoseAuto()
    {
    }
}
/// <summary>
/// Serializable race settings. CurrentRaceInfo.maxTime is the Playtest limit in training, and
/// raceName is shown on the launch panel.
/// </summary>
[System.Serializable]
public struct RaceInfo
{
    public string raceName;
    public string raceMode;
    public string startMode;
    public float raceLength;
    public float maxTime;

    public RaceInfo(string rname, string rmode, string smode, float rlength, float mtime)
    {
        raceName = rname;
        raceMode = rmode;
        startMode = smode;
        raceLength = rlength;
        maxTime = mtime;
    }

    /// <summary>
    /// Fills raceMode with "Standard".
    /// </summary>
    public RaceInfo(string rname, string startmode, float rlength, float mtime) : this(rname, "Standard", startmode, rlength, mtime)
    {

    }

    /// <summary>
    /// Name only: chains to start mode "Manuel", raceLength 15 and maxTime 5, with raceMode
    /// "Standard" from the constructor above. Used as CurrentRaceInfo in training, it gives a 5 s
    /// Playtest limit.
    /// </summary>
    public RaceInfo(string rname) : this(rname, "Manuel", 15f, 5f)
    {
        
    }
}
