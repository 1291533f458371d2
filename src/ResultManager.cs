/*
 * Fills the result panel after a run and, in competition mode, exchanges results with the server
 * through MyExchangeMan. RapidValueSet with arguments posts the rounded results to racevalues and
 * starts AskingResult, which queries racefinish until the reply reports finished, then shows the
 * rank; outside competition the rank is random. ValueSet later adds the accelerations and hides
 * the loading panel, and CloseResult stops any polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ResultManager : MonoBehaviour
{
    //Return value start
    public Text NameCourse;
    public Text Rank;
    public Text TypeArret;
    public Text DistanceCourse;
    public Text ModeDeLancement;
    public Text TimeCourses;
    public Text DistMesuree;
    public Text AccelerationX;
    public Text AccelerationY;
    public Text Speed;
    public Text Energy;
    public LancementCourse NoCheatAlllowed;

    public ManagerCourse ValueReturn;
    public LancementCourse MyCourseManager;
    public QRCodeManager_V2 MyQRmanager;
    public Bluetooth_Manager MyBLeManager;
    public WebExchangeManager MyExchangeMan;
    public GameObject LoadingResultPanel;
    public GameObject PanelResult;
    public GameObject PanelBase;
    public void Start()
    {
         
    }
    
    
    
    /// <summary>
    /// Waits for a stored racecheck reply, then, while element 0's msg is not "ready", waits for
    /// ResponseGetOk and asks racecheck again; element 0's data is logged at the end.
    /// </summary>
    public IEnumerator Test()
    {
        Debug.Log("Ok1");
        yield return new WaitUntil(() =>
            MyExchangeMan.MyReceivedMessage.Count != 0);
        Debug.Log(MyExchangeMan.ResponseGetOk);
        while (MyExchangeMan.MyReceivedMessage[0].msg !="ready")
        {
            Debug.Log("Ok3");
            yield return new WaitUntil(() =>
                MyExchangeMan.ResponseGetOk);
            MyExchangeMan.GetCalling(MyExchangeMan.UrlCeC, "racecheck");
        }
        Debug.Log("Ok4");
        Debug.Log(MyExchangeMan.MyReceivedMessage[0].data);
    } 
    /// <summary>
    /// Each racefinish request and each read waits on ResponseGetOk; RapidValueSet empties
    /// MyReceivedMessageRunfinish first, so no earlier reply sits at element 0.
    /// </summary>
    public IEnumerator AskingResult()
    {
        yield return new WaitUntil(() =>
            MyExchangeMan.ResponseGetOk);
        MyExchangeMan.GetCallingRacefinish(MyExchangeMan.UrlCeC, "racefinish?idRace="+MyQRmanager.MyCourse.IdRace.ToString()+"&idTeam="+MyQRmanager.MyCourse.IdTeam.ToString());
        
        yield return new WaitUntil(() =>
            MyExchangeMan.ResponseGetOk);
        Debug.Log("My Data:"+MyExchangeMan.MyReceivedMessageRunfinish[0].data?.ToString());
        // Repeats the query while finished is false, with no delay besides the round trip, reading
        // each new reply at element 0.
        while (MyExchangeMan.MyReceivedMessageRunfinish[0].data.finished == false )
        {
            MyExchangeMan.GetCallingRacefinish(MyExchangeMan.UrlCeC, "racefinish?idRace="+MyQRmanager.MyCourse.IdRace.ToString()+"&idTeam="+MyQRmanager.MyCourse.IdTeam.ToString());
        
            yield return new WaitUntil(() =>
                MyExchangeMan.ResponseGetOk);
            Debug.Log("Pass Test Race finish");
        }
        // A position of 0 is shown as no rank, with a black medal image and empty rank text; any
        // other position whitens the medal and prints the number.
        if (MyExchangeMan.MyReceivedMessageRunfinish[0].data.result.position == 0)
        {
            UIDirectory.Instance.ImageResultsMedalRank.color = Color.black;
            Rank.text = "";

        }
        else
        {
            UIDirectory.Instance.ImageResultsMedalRank.color = Color.white;
            Rank.text = MyExchangeMan.MyReceivedMessageRunfinish[0].data.result.position.ToString()??"";
          
            
        }
        Debug.Log("Pass Test Race finish:"+MyExchangeMan.MyReceivedMessageRunfinish[0].data.result.position);

    }
    /// <summary>
    /// Puts every field back to its placeholder, copying race name, length and launch mode from the
    /// setup inputs on ValueReturn, and sets both graphs to a two-point line at the origin.
    /// </summary>
    public void ResetResult()
    {
        Rank.text = "";
        NameCourse.text = ValueReturn.InputFieldNomCourse.text;
        TypeArret.text = "Non défini";
        DistanceCourse.text = ValueReturn.LongeurCourseInput.text+" m";
        ModeDeLancement.text = ValueReturn.RetourModeDepart.text;
        TimeCourses.text = "0.00 s";
        DistMesuree.text = "0 m";
        Speed.text = "0 m/s";
        AccelerationX.text = "0 m/s²";
        AccelerationY.text = "0 m/s²";
        Energy.text = "0 J";
        List<Vector2> resetVector = new List<Vector2>();
        Vector2 Vector00 = new Vector2(0f,0f);
        resetVector.Add(Vector00);
        resetVector.Add(Vector00);
        MyBLeManager.GraphconnectConstruct.Points =resetVector.ToArray();
        MyBLeManager.GraphConstructor.m_points = resetVector.ToArray();
    }
    public void RapidValueSet(float TimeCourse ,float SpeedMoy,float dist,float Econso,string TypeArr,int TypeArrInt)
    {
        // The nested results initializer has no new, so it sets fields on the results object that
        // ResultatId already holds. Rounding goes through decimal, whose Math.Round rounds halves
        // to even: 2.665 gives 2.66 and 2.675 gives 2.68. timeReact scales ReactionTime by 1000,
        // so 0.2374 becomes 237.
        var json = JsonUtility.ToJson(new ResultatId(){
            idTeam = MyQRmanager.MyCourse.IdTeam,
            idRace = MyQRmanager.MyCourse.IdRace,
            results =
            {
                distance = (double)Math.Round((decimal)dist,2),
                chrono = (double)Math.Round((decimal)TimeCourse,3),
                timeReact = Mathf.Round(MyCourseManager.ReactionTime*1000),
                energyConso = (double)Math.Round((decimal)Econso,1),
                typeFin = TypeArrInt
            }
        });
        List<ReceivedMessage> ResultReadyToSend =new List<ReceivedMessage>();
        if (MyQRmanager.ModeCompetition)
        {
            ResultReadyToSend=MyExchangeMan.PrepDataInList(json,"racevalues");
            MyExchangeMan.PostReady(MyExchangeMan.UrlCeC, ResultReadyToSend,"racevalues");
        }

        // Random.Range with int bounds excludes its upper bound, so the made-up rank is 1, 2 or 3.
        if (!MyQRmanager.ModeCompetition)
        {
           
            Rank.text = Mathf.RoundToInt(UnityEngine.Random.Range(1, 4)).ToString()??"";
        }
        else
        {
            MyExchangeMan.MyReceivedMessageRunfinish.Clear();
            Debug.Log("ID race:"+MyQRmanager.MyCourse.IdRace.ToString()+", ID team: "+MyQRmanager.MyCourse.IdTeam.ToString());
            StartCoroutine("AskingResult");
        }
        NameCourse.text = ValueReturn.InputFieldNomCourse.text;
        TypeArret.text = TypeArr;
        // In competition mode the displayed length is the course's Longueur and ModeDeLancement
        // keeps its earlier text; otherwise both come from the setup inputs.
        if (MyQRmanager.ModeCompetition)
        {
            DistanceCourse.text = MyQRmanager.MyCourse.Longueur.ToString()+" m";
        }
        else
        {
            DistanceCourse.text = ValueReturn.LongeurCourseInput.text+" m";
            ModeDeLancement.text = ValueReturn.RetourModeDepart.text;
        }

       
        if (MyQRmanager.ModeCompetition)
        {
            DistanceCourse.text = MyQRmanager.MyCourse.Longueur +" m";
        }
        else
        {
            DistanceCourse.text = ValueReturn.LongeurCourseInput.text+" m";
            ModeDeLancement.text = ValueReturn.RetourModeDepart.text;
        }

        TimeCourses.text = Math.Round((decimal)TimeCourse,3)+"s";
        DistMesuree.text = Math.Round((decimal)dist,2)+"m";
        Speed.text = Math.Round((decimal)SpeedMoy,2)+" m/s";
        // Energy is written only when nonzero, so a zero leaves the previous text, such as the 0 J
        // set by ResetResult.
        if (Econso!=0)
        {
            Energy.text = Math.Round((decimal)Econso,1)+" J";
        }

        
    }
    
    /// <summary>
    /// Fills only the two acceleration texts, rounded to two decimals, and hides the loading panel.
    /// </summary>
    public void ValueSet(float TimeCourse ,float SpeedMoy, float AccMoyX, float AccMoyY,float dist,float Econso)
    {
       
        AccelerationX.text = Math.Round((decimal)AccMoyX,2) +" m/s²";
        AccelerationY.text = Math.Round((decimal)AccMoyY,2)+" m/s²";
        
        LoadingResultPanel.SetActive(false);
    }
    /// <summary>
    /// Fills every field with generated values: time from the max-time input, distance random
    /// between 5 and the length input plus 1, e.g. 5 to 101 for a length of 100, and random
    /// acceleration, speed and energy. float.Parse throws on text it cannot read as a number.
    /// </summary>
    public void RapidValueSet()
    {
        NameCourse.text = ValueReturn.InputFieldNomCourse.text;
        Rank.text = Mathf.RoundToInt(UnityEngine.Random.Range(1, 4)).ToString()??"";
        DistanceCourse.text = ValueReturn.LongeurCourseInput.text+" m";
        float TimeCourse = float.Parse(ValueReturn.TempsMaxCourseInput.text);
        TimeCourses.text = TimeCourse+"s";
        DistMesuree.text =Math.Round((decimal)UnityEngine.Random.Range(5f,  float.Parse(ValueReturn.LongeurCourseInput.text)+1),2)+"m";
        ModeDeLancement.text = ValueReturn.RetourModeDepart.text;
        AccelerationX.text = Math.Round((decimal)UnityEngine.Random.Range(5f,10f),2)+"m/s²";
        AccelerationY.text = Math.Round((decimal)UnityEngine.Random.Range(0f,1f),2) +"m/s²";
        Speed.text = Math.Round((decimal)UnityEngine.Random.Range(5f,10f),2)+"m/s";
        Energy.text = Math.Round((decimal)UnityEngine.Random.Range(0f,2f),2)+"J";
        LoadingResultPanel.SetActive(false);
    }

    /// <summary>
    /// Stops every coroutine on this component, ending any AskingResult or Test polling, resets the
    /// QR detection image to NotDetected and swaps the result panel back for the base panel.
    /// </summary>
    public void CloseResult()
    {
        StopAllCoroutines();
        MyQRmanager.DetectQRCodeCourse.sprite =MyQRmanager.NotDetected;
        PanelResult.SetActive(false);
        PanelBase.SetActive(true);
    }
}
