/*
 * Drives the pop-up of carto creation buttons. Opening collects the panel's direct children into
 * ButtonList and plays a DOTween sequence that punch-scales them and turns the close button back
 * from 45 degrees to 0. Closing resets their scales, kills the sequence and clears the list.
 * Creating a carto goes ahead only when CourseConfig.OkAllDefine is true; otherwise the no-race
 * alert appears.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIButtonAddCarto_V2 : MonoBehaviour
{
    public UIDirectory uiDirectory;
    [SerializeField] private List<Transform> ButtonList = new List<Transform>();
    private DG.Tweening.Sequence Sequences;
    public ManagerCourse_V2 CourseConfig;
    public CartomoteurV2_V2 CartoManager;
    void Start()
    {
        uiDirectory.ButtonOpenAddCartoButtons.onClick.AddListener(() =>
        {
            Apparition();
        });
        uiDirectory.ButtonCloseAddCartoButtons.onClick.AddListener(() =>
        {
            closeAddCarto();
        });

        uiDirectory.ButtonCreateNewCarto.GetComponent<Button>().onClick.AddListener(() =>
        {
            AddCarto();
        }
        );

        DOTween.Init();
    }
    void AddCarto()
    {
        
        // OkAllDefine decides whether a new carto can be created; the panel is hidden and
        // ButtonList emptied before CartoManager builds it.
        if(CourseConfig.OkAllDefine == true)
        {
            uiDirectory.PanelAddCartoButtons.SetActive(false);
            ButtonList.Clear();
            uiDirectory.PanelCartoDisplay.SetActive(true);
            uiDirectory.ArrowHintCarto.SetActive(false);
            uiDirectory.TextHintCarto.gameObject.SetActive(false);
            uiDirectory.ButtonOpenAddCartoButtons.gameObject.SetActive(true);
            CartoManager.CreateNewCarto();
        }
        else
        {
            uiDirectory.PanelAlertNoRace.SetActive(true);
        }
        
    }
    void Apparition()
    {
        // Runs only while the panel is hidden, so repeated clicks do not add the same buttons to
        // ButtonList again.
        if (uiDirectory.PanelAddCartoButtons.activeSelf == false)
        {
            uiDirectory.ButtonCloseAddCartoButtons.transform.Rotate(0,0,45);
            uiDirectory.PanelAddCartoButtons.SetActive(true);
            
            foreach (Transform trans in uiDirectory.PanelAddCartoButtons.GetComponentsInChildren<Transform>())
            {
                // GetComponentsInChildren also returns the panel itself and deeper descendants;
                // the parent check keeps only direct children.
                if (trans.parent == uiDirectory.PanelAddCartoButtons.transform)
                {
                    ButtonList.Add(trans);
                    trans.transform.localScale =new Vector3(1,1,1);
                }    
            }
            Sequences = DOTween.Sequence();

            int ButtonCount = ButtonList.Count;
            int Ordre= 0;
            
            // For every child except the last, a punch of one seventh of its scale is scheduled,
            // at 0.1 s for index 0, at 0 for index 1, and at 0.2 s for the rest; the last child
            // gets no punch and joins the close button's rotation instead. With 4 children,
            // indices 0 to 2 punch and index 3 adds the rotation.
            foreach(Transform items in ButtonList)
            {
                if(Ordre < ButtonCount-1)
                {
                    if (Ordre == 0)
                    {
                        Sequences.Insert(0.1f,items.DOPunchScale(items.transform.localScale/7,0.5f,1,0));
                    }
                    else if (Ordre == 1)
                    {
                        Sequences.Insert(0,items.DOPunchScale(items.transform.localScale/7,0.5f,1,1));
                    }
                    else 
                    {
                        Sequences.Insert(0.2f,items.DOPunchScale(items.transform.localScale/7,0.5f,1,1));
                    }
                }
                else
                {
                    Sequences.Join(uiDirectory.ButtonCloseAddCartoButtons.transform.DORotate(new Vector3(0,0,0),0.5f));
                }
                Ordre = Ordre+ 1;
            }
            Sequences.Play();
        }
    }
    void closeAddCarto()
    {
        // Scales are set back to 1 so that buttons interrupted mid-punch do not stay enlarged when
        // the panel reopens.
        foreach(Transform items in ButtonList)
        {   
            
            items.localScale = new Vector3(1,1,1);   
        }
        Sequences.Kill();
        ButtonList.Clear();
        uiDirectory.PanelAddCartoButtons.SetActive(false);
    }
}
