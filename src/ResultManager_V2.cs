/*
 * After a run, RapidValueSet fills the results panel from the measured values and, outside
 * training mode, posts them as "racevalues" and starts AskingResult. AskingResult polls
 * "racefinish" until the server reports the race finished, then shows either the opponent
 * false-start alert or the rank. It then chains into AskingRaceRestart, which polls "raceafter"
 * for a replay flag within a bounded number of tries and labels the return button to match.
 * CloseResult either goes home (training) or opens the waiting panel, and ApplyRunValueOnReplay
 * asks the server once more and switches screens. Each GET request here is sent only after waiting
 * until MyExchangeMan.ResponseGetOk is true, and each reply is read from element 0 of the matching
 * MyExchangeMan message list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;

public class ResultManager_V2 : MonoBehaviour
{
    public UIDirectory uiDirectory;
    public ManagerCourse_V2 ValueReturn;
    public LancementCourse_V2 MyCourseManager;
    public QRCodeManager_V2 MyQRmanager;
    public Bluetooth_Manager_V2 MyBLeManager;
    public WebExchangeManager MyExchangeMan;
    /// <summary>
    /// Set true when AskingRaceRestart begins polling and set back to false once it has written its
    /// outcome to the waiting panel.
    /// </summary>
    public bool WaitingServeur;
    /// <summary>
    /// Counts raceafter polls in AskingRaceRestart; it is reset to 0 when that loop ends, so the
    /// next wait starts from zero.
    /// </summary>
    private int tryCounter = 0;
    /// <summary>
    /// Bounds the replay wait: the loop allows durationBeforeNoReplay * 2 polls, each followed by a
    /// 0.5 s pause, so the default 20 gives 40 polls, about 20 s plus reply time.
    /// </summary>
    public float durationBeforeNoReplay = 20f;

    // Start is called before the first frame update
    public void Start()
    {
        
    }

    /// <summary>
    /// Waits for a first received message, then keeps issuing racecheck requests, each after
    /// ResponseGetOk is true, until element 0 of MyReceivedMessage has msg "ready", and then logs
    /// its data.
    /// </summary>
    public IEnumerator Test()
    {
        Debug.Log("Ok1");
        yield return new WaitUntil(() => MyExchangeMan.MyReceivedMessage.Count != 0);
        Debug.Log(MyExchangeMan.ResponseGetOk);
        while (MyExchangeMan.MyReceivedMessage[0].msg != "ready")
        {
            Debug.Log("Ok3");
            yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
            MyExchangeMan.GetCalling(MyExchangeMan.UrlCeC, "racecheck");
            
        }
        Debug.Log("Ok4");
        Debug.Log(MyExchangeMan.MyReceivedMessage[0].data);
    }

    /// <summary>
    /// The race and team ids are read from MyQRmanager.MyCourse for every request, so they must be
    /// set before this coroutine starts.
    /// </summary>
    public IEnumerator AskingResult()
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        MyExchangeMan.GetCallingRacefinish(MyExchangeMan.UrlCeC, 
            $"racefinish?idRace={MyQRmanager.MyCourse.IdRace}" +
            $"&idTeam={MyQRmanager.MyCourse.IdTeam}");
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        Debug.Log("RM : My Data:" + MyExchangeMan.MyReceivedMessageRunfinish[0].data);
        
        
        

        // There is no delay between these requests, so polling is paced only by how long each
        // reply takes; the loop ends once element 0 reports finished as true.
        while (MyExchangeMan.MyReceivedMessageRunfinish[0].data.finished == false)
        {
            MyExchangeMan.GetCallingRacefinish(MyExchangeMan.UrlCeC, 
                $"racefinish?idRace={MyQRmanager.MyCourse.IdRace}" +
                $"&idTeam={MyQRmanager.MyCourse.IdTeam}");
            yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        }
        
        Debug.Log("RM : before if faux dep");
    
        // On a false start, ResetResult blanks the results and the screen switches from the launch
        // and results panels to the opponent false-start alert, leaving the quit and send buttons
        // visible.
        if (MyExchangeMan.MyReceivedMessageRunfinish[0].data.isFalseStart == true)
        {
            Debug.Log("RM : in if faux dep");
            ResetResult();
            uiDirectory.PanelLaunchRace.SetActive(false);
            uiDirectory.ButtonLaunchRaceEndRaceText.gameObject.SetActive(false);
            uiDirectory.ButtonLaunchRaceEndRaceCircle.gameObject.SetActive(false);
            uiDirectory.ButtonLaunchRaceQuitRace.gameObject.SetActive(true);
            uiDirectory.PanelResults.SetActive(false);
            uiDirectory.PanelAlertFalseStartOpponent.SetActive(true);
            uiDirectory.PanelLoadingResults.SetActive(false);
            uiDirectory.ButtonResultSenderOnResultPanel.SetActive(true);
            Debug.Log("RM : end if faux dep");
        }
        else
        {
            Debug.Log("RM : else if faux dep");
            // Position 0 shows a black medal with no number; any other value shows a white medal
            // with the number, e.g. position 2 writes "2".
            if (MyExchangeMan.MyReceivedMessageRunfinish[0].data.result.position == 0) {
                UIDirectory.Instance.ImageResultsMedalRank.color = Color.black;
                UIDirectory.Instance.TextResultsRank.text = "";
            }
            else {
                UIDirectory.Instance.ImageResultsMedalRank.color = Color.white;
                UIDirectory.Instance.TextResultsRank.text = $"{MyExchangeMan.MyReceivedMessageRunfinish[0].data.result.position}";
            }
            Debug.Log("RM : endelse if faux dep");
        }
        // Both branches go on to wait for a replay decision; AskingRaceRestart runs as its own
        // coroutine, so this method ends without waiting for it.
        StartCoroutine(AskingRaceRestart());
        Debug.Log("Pass Test Race finish:" + MyExchangeMan.MyReceivedMessageRunfinish[0].data.result.position);
    }
    /// <summary>
    /// Shows the waiting indicator and text, then polls raceafter until replay is non-zero or
    /// tryCounter reaches durationBeforeNoReplay * 2, and finally shows the return button with a
    /// label that matches the outcome.
    /// </summary>
    public IEnumerator AskingRaceRestart()
    {
        uiDirectory.IndicationLoadingWaitingResp.SetActive(true);
        WaitingServeur = true; //var to avoid race condition graphic

        uiDirectory.TextWaitingAnswer.text = "En attente";
        uiDirectory.TextDescriptionWaitingAnswer.text = "En attente de la réponse du serveur pour recommencer la course ou non...";

        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        MyExchangeMan.GetCallingRaceRetry(MyExchangeMan.UrlCeC, 
            $"raceafter?idRace={MyQRmanager.MyCourse.IdRace}" +
            $"&idTeam={MyQRmanager.MyCourse.IdTeam}");
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        Debug.Log("RM AskingRaceRestart: My Data:" + MyExchangeMan.MyReceivedMessageRaceRetry[0].data);

        

        // The loop goes on while replay stays 0; with the default 20, it stops after 40 polls even
        // if replay never changes.
        while (MyExchangeMan.MyReceivedMessageRaceRetry[0].replay == 0 && tryCounter < durationBeforeNoReplay * 2)
        {
            MyExchangeMan.GetCallingRaceRetry(MyExchangeMan.UrlCeC, 
                $"raceafter?idRace={MyQRmanager.MyCourse.IdRace}" +
                $"&idTeam={MyQRmanager.MyCourse.IdTeam}");

            yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
            // The half-second pause after each reply, together with tryCounter, turns the poll
            // count into a time limit.
            yield return new WaitForSeconds(0.5f);
            tryCounter++;

        }
        Debug.Log("RM AskingRaceRestart: Display button return");
        tryCounter = 0;
        uiDirectory.ButtonReturn.SetActive(true);
        uiDirectory.IndicationLoadingWaitingResp.SetActive(false);
        // Only replay 1 counts as a rematch; a timeout with replay still 0, or any other value,
        // gets the home label, whose note relies on ApplyRunValueOnReplayEnum asking the server
        // again.
        if (MyExchangeMan.MyReceivedMessageRaceRetry[0].replay == 1)
        {
            uiDirectory.TextWaitingAnswer.text = "Revanche !";
            uiDirectory.TextDescriptionWaitingAnswer.text = "La piste a demandé une revanche.\nAppuyez sur le bouton.";
            uiDirectory.ButtonReturn.GetComponentInChildren<Text>().text = "Rejouer";
        }
        else
        {
            uiDirectory.TextWaitingAnswer.text = "Pas de demande de revanche reçue.";
            uiDirectory.TextDescriptionWaitingAnswer.text = "(*) Si la piste a envoyé un signal de revanche entretemps, le bouton vous enverra sur l'écran correspondant.";
            uiDirectory.ButtonReturn.GetComponentInChildren<Text>().text = "Retour Accueil*";
        }
        WaitingServeur = false;//var to avoid race condition graphic

        Debug.Log("RM AskingRaceRestart: end. Active state of return button : " + uiDirectory.ButtonReturn.activeSelf);
    }

    /// <summary>
    /// Puts the results panel back to zero values with the current race name, typed length and
    /// start mode text, and flattens both graphs.
    /// </summary>
    public void ResetResult()
    {   
        // The logging below runs only while debug is non-zero, and it is set to 1 here.
        int debug = 1;
        if (debug != 0) {Debug.Log($"RM ResetResults starting...");}

        uiDirectory.TextResultsRank.text = "";
        uiDirectory.TextResultsRaceName.text = AppState.Instance.CurrentRaceInfo.raceName;
        uiDirectory.TextResultsStopType.text = "Non défini";
        uiDirectory.TextResultsRaceLength.text = uiDirectory.InputRaceConfigRaceLength.text + " m";
        uiDirectory.TextResultsStartMode.text = uiDirectory.TextRaceConfigStartMode.text;
        uiDirectory.TextResultsMeasuredTime.text = "0.00 s";
        uiDirectory.TextResultsMeasuredDistance.text ="0 m";
        uiDirectory.TextResultsSpeed.text = "0 m/s";
        uiDirectory.TextResultsAccelerationX.text = "0 m/s²"; 
        uiDirectory.TextResultsAccelerationY.text = "0 m/s²";
        uiDirectory.TextResultsEnergy.text = "0 J";


        // Each graph gets a two-point array of (0,0), which replaces the previous run's points.
        List<Vector2> resetVector = new List<Vector2>();
        if (debug != 0){Debug.Log($"RM ResetResults resetVector count 0 : {resetVector.Count}");}
        Vector2 point = new Vector2(0,0);
        resetVector.Add(point);
        if (debug != 0){Debug.Log($"RM ResetResults resetVector count 1 : {resetVector.Count}");}
        resetVector.Add(point);
        if (debug != 0){Debug.Log($"RM ResetResults resetVector count 2 : {resetVector.Count}");}


        if (debug != 0) { Debug.Log($"RM ResetResults graphing for race \"{AppState.Instance.CurrentRaceInfo.raceName}\"");}
        MyBLeManager.GraphconnectConstruct.Points = resetVector.ToArray();
        if (debug != 0) { Debug.Log($"RM ResetResults GraphconnectConstruct.Points : {MyBLeManager.GraphconnectConstruct.Points.Length}"); }
        // ToArray is called a second time, so the two graphs do not share one array.
        MyBLeManager.GraphConstructor.Points = resetVector.ToArray();
        if (debug != 0) { Debug.Log($"RM ResetResults GraphConstructor.Points : {MyBLeManager.GraphConstructor.Points.Length}"); }
        if (debug != 0) { Debug.Log("RM ResetResults end."); }
    }

    /// <summary>
    /// In training mode the values are only shown locally with a random rank; other modes also post
    /// the rounded values and start AskingResult to get the server's rank.
    /// </summary>
    public void RapidValueSet(float TimeCourse, float SpeedMoy, float dist, float Econso, string TypeArr, int TypeArrInt)
    {
        // Values are rounded through decimal before sending: distance to 2 places (12.3456 becomes
        // 12.35), chrono to 3, energy to 1, and ReactionTime is multiplied by 1000 and rounded
        // (0.2346 becomes 235). The results block is filled in place on the member that ResultatId
        // already holds.
        string jsonMsg = JsonUtility.ToJson(new ResultatId { idTeam = MyQRmanager.MyCourse.IdTeam, idRace = MyQRmanager.MyCourse.IdRace, 
            results = {
                distance = (double)Math.Round((decimal)dist,2),
                chrono = (double)Math.Round((decimal)TimeCourse,3), 
                timeReact = Mathf.Round(MyCourseManager.ReactionTime*1000),
                energyConso = (double)Math.Round((decimal)Econso,1),
                typeFin = TypeArrInt}});


        List<ReceivedMessage> message = new List<ReceivedMessage>();


        if (AppState.Instance.CurrentMode != AppState.ModeApp.ENTRAINEMENT)
        {
            message = MyExchangeMan.PrepDataInList(jsonMsg, "racevalues");

            MyExchangeMan.PostReady(MyExchangeMan.UrlCeC, message, "racevalues");
        }

        if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT)
        {
            
            // Random.Range with int bounds excludes the upper bound, so the rank is 1, 2 or 3.
            uiDirectory.TextResultsRank.text = Mathf.RoundToInt(UnityEngine.Random.Range(1,4)).ToString();
        }
        else
        {
            // Cleared before AskingResult starts, because that coroutine reads element 0 of this
            // list after each request.
            MyExchangeMan.MyReceivedMessageRunfinish.Clear(); 
            Debug.Log("ID race:"+ MyQRmanager.MyCourse.IdRace + ", ID team: " + MyQRmanager.MyCourse.IdTeam);
            StartCoroutine(AskingResult());
        }
        uiDirectory.TextResultsRaceName.text = AppState.Instance.CurrentRaceInfo.raceName;
        uiDirectory.TextResultsStopType.text = TypeArr;
        // In competition the length comes from the scanned course; in training it comes from the
        // typed length, and the start mode from the dropdown's selected option.
        if (AppState.Instance.CurrentMode != AppState.ModeApp.ENTRAINEMENT)
        {
            uiDirectory.TextResultsRaceLength.text = $"{MyQRmanager.MyCourse.Longueur} m";
        }
        else
        {
            uiDirectory.TextResultsRaceLength.text = uiDirectory.InputRaceConfigRaceLength.text + " m";
            uiDirectory.TextResultsStartMode.text = uiDirectory.DropdownRaceConfigStartMode.options[uiDirectory.DropdownRaceConfigStartMode.value].text;
        }
        // The on-screen rounding matches the values sent above: 3 places for time, and 2 for
        // distance and speed.
        uiDirectory.TextResultsMeasuredTime.text = Math.Round((decimal)TimeCourse,3)+"s";
        uiDirectory.TextResultsMeasuredDistance.text = Math.Round((decimal)dist,2) + "m";
        uiDirectory.TextResultsSpeed.text = Math.Round((decimal)SpeedMoy,2) + " m/s"; 
        // When energy is zero, the energy text is left as it was.
        if(Econso != 0)
        {
            uiDirectory.TextResultsEnergy.text = Math.Round((decimal)Econso,1) + " J";
        }
    }

    /// <summary>
    /// Writes the mean accelerations rounded to two places, then swaps the loading panel for the
    /// send button.
    /// </summary>
    public void ValueSet(float TimeCourse, float SpeedMoy, float AccMoyX, float AccMoyY, float dist, float Econso)
    {
        uiDirectory.TextResultsAccelerationX.text = Math.Round((decimal)AccMoyX, 2) + " m/s²";
        uiDirectory.TextResultsAccelerationY.text = Math.Round((decimal)AccMoyY, 2) + " m/s²";
        uiDirectory.PanelLoadingResults.SetActive(false);
        uiDirectory.ButtonResultSenderOnResultPanel.SetActive(true);
    }

    /// <summary>
    /// Fills the results panel with placeholder values: the rank, distance, accelerations, speed
    /// and energy are random, and the time is the configured maximum time.
    /// </summary>
    public void RapidValueSet()
    {
        uiDirectory.TextResultsRaceName.text = AppState.Instance.CurrentRaceInfo.raceName;
        uiDirectory.TextResultsRank.text = Mathf.RoundToInt(UnityEngine.Random.Range(1,4)).ToString();
        uiDirectory.TextResultsRaceLength.text = uiDirectory.InputRaceConfigRaceLength.text + " m";
        // float.Parse throws if the max-time or length input is empty or not a number in the
        // current culture's format.
        float TimeC =  float.Parse(uiDirectory.InputRaceConfigRaceMaxTime.text);
        uiDirectory.TextResultsMeasuredTime.text = TimeC.ToString() + "s";
        // Unity's float Random.Range includes both bounds, so a typed length of 100 gives a
        // distance from 5 to 101.
        uiDirectory.TextResultsMeasuredDistance.text = Math.Round((decimal)UnityEngine.Random.Range(5f,float.Parse(uiDirectory.InputRaceConfigRaceLength.text)+1),2) + "m";
        uiDirectory.TextResultsStartMode.text = uiDirectory.TextRaceConfigStartMode.text;
        uiDirectory.TextResultsAccelerationX.text = Math.Round((decimal)UnityEngine.Random.Range(5f,10f),2) + "m/s²"; 
        uiDirectory.TextResultsAccelerationY.text = Math.Round((decimal)UnityEngine.Random.Range(0f,1f),2) + "m/s²";
        uiDirectory.TextResultsSpeed.text = Math.Round((decimal)UnityEngine.Random.Range(5f,10f),2) + "m/s"; 
        uiDirectory.TextResultsEnergy.text = Math.Round((decimal)UnityEngine.Random.Range(0f,2f),2) + "J";
        uiDirectory.PanelLoadingResults.SetActive(false);
        uiDirectory.ButtonResultSenderOnResultPanel.SetActive(true);
    }

    public void OpenRetryWaitingWindow()
    {
        Debug.Log("RM: Opening Waiting Panel");
        uiDirectory.PanelWaitingResp.SetActive(true);
    }

    /// <summary>
    /// The coroutine is started on this component, so the StopAllCoroutines calls here can also end
    /// it.
    /// </summary>
    public void ApplyRunValueOnReplay()
    {
        StartCoroutine(ApplyRunValueOnReplayEnum());
    }

    /// <summary>
    /// Asks the server once more and routes: a replay with flagModifCarto false goes to the launch
    /// screen with carto edits locked; a replay with it true goes home with edits allowed; anything
    /// else, a replay without its data too, returns home and leaves the competition.
    /// </summary>
    public IEnumerator ApplyRunValueOnReplayEnum() 
    {
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);
        MyExchangeMan.GetCallingRaceRetry(MyExchangeMan.UrlCeC, 
            $"raceafter?idRace={MyQRmanager.MyCourse.IdRace}" +
            $"&idTeam={MyQRmanager.MyCourse.IdTeam}");
        yield return new WaitUntil(() => MyExchangeMan.ResponseGetOk);

        Debug.Log("RM: ApplyRunValueOnReplay start");
    
        if (MyExchangeMan.MyReceivedMessageRaceRetry[0].replay == 1 && MyExchangeMan.MyReceivedMessageRaceRetry[0].data != null)
        {

            

            Debug.Log("RM: ApplyRunValueOnReplay replay = 1");

            Debug.Log("RM: err : "+MyExchangeMan.MyReceivedMessageRaceRetry[0].err);
            if (MyExchangeMan.MyReceivedMessageRaceRetry[0].data == null)
            {
                Debug.Log("RM: data is null...");
            }
            else
            {
                Debug.Log("RM: data is not null...");
            }
            Debug.Log("RM: IdRace : "+MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdRace);
            Debug.Log("RM: flagModifCarto : " + MyExchangeMan.MyReceivedMessageRaceRetry[0].data.flagModifCarto);
            Debug.Log("RM: intermission...");
            if (MyExchangeMan.MyReceivedMessageRaceRetry[0].data.flagModifCarto == false) {
                Debug.Log("RM: Carto Lock");
                // Stops AskingRaceRestart's polling if it is still running, and this coroutine as
                // well; the remaining lines still run because no yield follows. It has to come
                // before the StartCoroutine below, which starts SendOKreadMessage on this same
                // component.
                StopAllCoroutines();
                AppState.Instance.ModifCartoAllowed = false; //We lock the modif, server said lock;
                uiDirectory.PanelResults.SetActive(false);
                uiDirectory.PanelLaunchRace.SetActive(true);
                uiDirectory.PanelWaitingResp.SetActive(false);
                // The ids from the reply are copied into both MyCourse and MyId, and every
                // raceafter and racefinish query in this class builds its query from MyCourse.
                MyQRmanager.MyCourse.IdRace = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdRace;
                MyQRmanager.MyId.idRace = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdRace;
                MyQRmanager.MyCourse.IdTeam = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdTeam;
                MyQRmanager.MyId.idTeam = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdTeam;
                MyQRmanager.MyCourse.LibRace = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.LibRace;
                StartCoroutine(MyQRmanager.SendOKreadMessage());
            }
            else
            {
                Debug.Log("RM: Carto unLock and replay");
                // Same ordering as the other branch: stop first, then start SendOKreadMessage at
                // the end.
                StopAllCoroutines();
                AppState.Instance.ModifCartoAllowed = true; //We unlock the modif, server said we could;
                MyQRmanager.DetectQRCodeCourse.sprite = MyQRmanager.NotDetected;
                MyQRmanager.MyCourse.IdRace = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdRace;
                MyQRmanager.MyId.idRace = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdRace;
                MyQRmanager.MyCourse.IdTeam = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdTeam;
                MyQRmanager.MyId.idTeam = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.IdTeam;
                MyQRmanager.MyCourse.LibRace = MyExchangeMan.MyReceivedMessageRaceRetry[0].data.LibRace;
                uiDirectory.PanelResults.SetActive(false);
                uiDirectory.PanelHomeScreen.SetActive(true);  
                uiDirectory.PanelWaitingResp.SetActive(false);
                StartCoroutine(MyQRmanager.SendOKreadMessage());   
            }
        }

        
        else //No replay
        {   
            Debug.Log("RM: no lock no replay");
            StopAllCoroutines();
            MyQRmanager.DetectQRCodeCourse.sprite = MyQRmanager.NotDetected;
            uiDirectory.PanelResults.SetActive(false);
            uiDirectory.PanelWaitingResp.SetActive(false);
            uiDirectory.PanelHomeScreen.SetActive(true);  
            // Only this branch and training-mode CloseResult clear CompetitionRaceJoined; both
            // replay branches leave it set.
            AppState.Instance.CompetitionRaceJoined = false;
        }
        // The return button is hidden whichever branch ran.
        uiDirectory.ButtonReturn.SetActive(false);
    }

    public void CloseResult()
    {
        // Training ends here directly; any other mode shows the waiting panel instead of leaving
        // the results.
        if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT)
        {
            Debug.Log("RM: entrainement");
            StopAllCoroutines();
            MyQRmanager.DetectQRCodeCourse.sprite = MyQRmanager.NotDetected;
            uiDirectory.PanelResults.SetActive(false);
            uiDirectory.PanelHomeScreen.SetActive(true);
            AppState.Instance.CompetitionRaceJoined = false;
        }
        else //On vérifie le type de compétition, donc toutes les autres que l'entrainement
        {
            Debug.Log("RM: Competition mode");
            OpenRetryWaitingWindow();
        }
    }
}
