/*
 * Sets which UI panels are visible when the scene starts. The base menu, tutorial, scroll view and
 * motor-mapping panels are shown, and the rest listed in Start are hidden.
 * PanelCourseRetourCompetitionInterface is not touched, so it keeps the active state it has in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartAppGestion : MonoBehaviour
{
    /// <summary>
    /// The header labels the group in the Inspector. Both attributes attach to PanelMenuBase, the
    /// first field that follows them.
    /// </summary>
    [SerializeField]
    [Header("Liste des différents panels")]

    public GameObject PanelMenuBase;
    public GameObject PanelTuto;
    public GameObject PanelScrollview;
    public GameObject PanelOptionDeCourse;
    public GameObject PanelLancementDeCourse;
    public GameObject PanelOptionDeCarto;
    public GameObject PanelAlert;
    public GameObject PanelSucces;
    public GameObject PanelRenommer;
    public GameObject PanelFauxDepart;
    public GameObject PanelFailure;
    public GameObject PanelRegister;
    public GameObject PanelScan;
    public GameObject PanelParamMoteur;
    public GameObject PanelParamCourse;
    public GameObject PanelResultat;
    public GameObject PanelTestCapteur;
    public GameObject PanelCartomoteur;

    public GameObject PanelCourseRetourInterface;
    public GameObject PanelCourseRetourCompetitionInterface;

    private float minutes;
    private float seconds;
    private float miliseconds;
    private int counter;
    
    public Text Testing;
    #region StartMethode
    /// <summary>
    /// Runs once before the first frame, so these states override the active flags saved in the
    /// scene. Every referenced panel must be assigned in the Inspector: the first missing one
    /// throws, and the panels after it keep their scene state.
    /// </summary>
    void Start()
    {
        PanelMenuBase.SetActive(true);
        PanelTuto.SetActive(true);
        PanelScrollview.SetActive(true);
        
        PanelTestCapteur.SetActive(false);
        PanelOptionDeCourse.SetActive(false);
        PanelLancementDeCourse.SetActive(false);
        PanelOptionDeCarto.SetActive(false);
        
        PanelAlert.SetActive(false);
        PanelSucces.SetActive(false);
        PanelRenommer.SetActive(false);
        PanelFauxDepart.SetActive(false);
        PanelFailure.SetActive(false);
        
        PanelRegister.SetActive(false);
        PanelScan.SetActive(false);
        
        PanelParamMoteur.SetActive(false);
        PanelParamCourse.SetActive(false);
        PanelResultat.SetActive(false);
        // Unlike the other settings panels, the motor-mapping panel starts visible.
        PanelCartomoteur.SetActive(true);
        PanelCourseRetourInterface.SetActive(false);
    }
    #endregion 

}
