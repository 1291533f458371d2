/*
 * Drives an animated pop-up menu of buttons for adding a carto. Start hooks three buttons to
 * Apparition, closeAddCarto and AddCarto. Apparition shows ContainerButton, gathers its direct
 * children into ButtonList and plays a DOTween sequence of scale punches plus a rotation of the
 * close button. closeAddCarto and AddCarto each empty ButtonList and hide the container. AddCarto
 * then, if CourseConfig allows it, switches the hint UI and asks CartoManager for a new carto.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIButtonAddCarto : MonoBehaviour
{
    // liste des buttons intérieures


    [SerializeField]
    private List<Transform> ButtonList = new List<Transform>();

    [Tooltip("set the button that will permit to add carto")]
    public GameObject AddCartoButton;
    [Tooltip("container of the list of button to add a carto")]
    public GameObject ContainerButton;

    /// <summary>
    /// Rebuilt on every opening of the menu; closeAddCarto kills it.
    /// </summary>
    private Sequence Sequences;

    [Tooltip("Button to close the menu for adding carto")]
    public GameObject ButtonCloseAddCarto;
    [Tooltip("Button for adding new carto")]
    public GameObject AddNewCarto;
    [Tooltip("UI object Link")]
    public GameObject ContainerSlider;
    public GameObject FlecheIndication;
    public GameObject TextAjoutIndication;
    public GameObject AlertPanel;
    [Tooltip("class link")]
    public ManagerCourse CourseConfig = null;
    public CartomoteurV2_V2 CartoManager = null;
   

    private void Start()
    {
        AddCartoButton.GetComponent<Button>().onClick.AddListener(() => {Apparition();});
        ButtonCloseAddCarto.GetComponent<Button>().onClick.AddListener(() => {closeAddCarto();});
        AddNewCarto.GetComponent<Button>().onClick.AddListener(() => {AddCarto();});

        DOTween.Init();

    }

    private void AddCarto()
    {
        // When OkAllDefine is false, only AlertPanel is shown and the menu stays as it was.
        if (CourseConfig.OkAllDefine)
        {
            // Gestion object UI

            ContainerButton.SetActive(false);
            ButtonList.Clear();
            ContainerSlider.SetActive(true);
            FlecheIndication.SetActive(false);
            AddCartoButton.SetActive(true);
            TextAjoutIndication.SetActive(false);



            CartoManager.CreateNewCarto();
        }
        else
        {
            AlertPanel.SetActive(true);
        }
   
    }

    private void Apparition()
    {
        
        // Skipped while the container is open, so repeated clicks do not add the same children to
        // ButtonList again.
        if (!ContainerButton.activeSelf)
        {
            // initilisation des boutons
            ButtonCloseAddCarto.transform.Rotate(0, 0, 45);
            ContainerButton.SetActive(true);

            // GetComponentsInChildren returns the container itself and active descendants at every
            // depth, so the parent test keeps only the direct children.
            foreach (Transform child in ContainerButton.GetComponentsInChildren<Transform>())
            {
                if (child.parent == ContainerButton.transform)
                {
                    ButtonList.Add(child);
                    // Resetting to 1 first makes each punch localScale/7, about 0.14 per axis.
                    child.localScale = new Vector3(1,1,1);
                }
            }

            // animation des boutons
            Sequences = DOTween.Sequence();


            int ItemCount = ButtonList.Count;
            int index = 0;
            foreach (Transform Item in ButtonList){

                // The last child gets no punch; its turn adds the close button's rotation back to
                // 0 instead. With three children, index 0 punches at 0.1 s, index 1 at 0 s and
                // index 2 adds the rotation. With an empty list, no rotation is added and the
                // button keeps its 45 degrees.
                if(index < (ItemCount-1)){
                    if(index==0){Sequences.Insert(0.1f, Item.DOPunchScale(Item.transform.localScale/7, 0.5f, 1, 0));}
                    else if(index==1){Sequences.Insert(0, Item.DOPunchScale(Item.transform.localScale/7, 0.5f, 1, 1));}
                    else {Sequences.Insert(0.2f, Item.DOPunchScale(Item.transform.localScale/7, 0.5f, 1, 1));}
                    
                }else{
                    Sequences.Join(ButtonCloseAddCarto.transform.DORotate(new Vector3(0,0,0), 0.5f));
                }
                index++;
            }
          

            Sequences.Play();

        }

    }

    private void closeAddCarto()
    {
        foreach (Transform Item in ButtonList){

            Item.localScale = new Vector3(1,1,1);
        }
        // Scales are reset before the kill, and false leaves other tweened values, such as the
        // close button's rotation, where they stand rather than jumping to their end.
        Sequences.Kill(false);
        ButtonList.Clear();
        ContainerButton.SetActive(false);
    }






}
