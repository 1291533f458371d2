/*
 * Drives an animated pop-up menu of buttons for adding a course. Apparition shows ContainerButton,
 * collects its active direct children into ButtonList, and plays a DOTween sequence of scale
 * punches and a rotation of the close button. closeAddCourses and SetScale end that sequence and
 * empty the list; only closeAddCourses hides the container.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIButtonCreateCourses : MonoBehaviour
{
    [Header("Bouton ou container de boutton")]
    [SerializeField]
    public GameObject AddCoursesButton = null;

    public GameObject ContainerButton = null;

    public GameObject ButtonCloseAddCourses = null;

    // liste des buttons intérieures
    [SerializeField]
    [Header("Liste des boutons pour les courses")]
    private List<Transform> ButtonList = new List<Transform>();

    private Sequence Sequences;

    // Start is called before the first frame update
    void Start()
    {
        AddCoursesButton.GetComponent<Button>().onClick.AddListener(() => {Apparition();});
        ButtonCloseAddCourses.GetComponent<Button>().onClick.AddListener(() => {closeAddCourses();});

        DOTween.Init();
    }

    private void Apparition()
    {
        
        if (!ContainerButton.activeSelf)
        {
            // initilisation des boutons
            ButtonCloseAddCourses.transform.Rotate(0, 0, 45);
            ContainerButton.SetActive(true);

            foreach (Transform child in ContainerButton.GetComponentsInChildren<Transform>())
            {
                if (child.parent == ContainerButton.transform)
                {
                    ButtonList.Add(child);
                    child.localScale = new Vector3(1,1,1);
                }
            }

            // animation des boutons
            Sequences = DOTween.Sequence();



            int ItemCount = ButtonList.Count;
            int index = 0;
            foreach (Transform Item in ButtonList){

                if(index < (ItemCount-1)){
                    // Every punch here uses elasticity 1. Because the final child only adds the
                    // close button's rotation, two children give a single punch.
                    if(index==0){Sequences.Insert(0.1f, Item.DOPunchScale(Item.transform.localScale/7, 0.5f, 1, 1));}
                    else if(index==1){Sequences.Insert(0, Item.DOPunchScale(Item.transform.localScale/7, 0.5f, 1, 1));}
                    else {Sequences.Insert(0.2f, Item.DOPunchScale(Item.transform.localScale/7, 0.5f, 1, 1));}
                    
                }else{
                    Sequences.Join(ButtonCloseAddCourses.transform.DORotate(new Vector3(0,0,0), 0.5f));
                }
                index++;
            }

            Sequences.Play();

        }

    }

    /// <summary>
    /// Ends the animation and resets the collected buttons but leaves the container shown.
    /// </summary>
    public void SetScale()
    {
        foreach (Transform Item in ButtonList){

            Item.localScale = new Vector3(1,1,1);
            
        }
        // Kill(true) completes the sequence first, so the close button jumps to 0 degrees.
        Sequences.Kill(true);
        ButtonList.Clear();
    }

    private void closeAddCourses()
    {
        // Completing the sequence before the loop lets the loop set each button's final scale to
        // 1.
        Sequences.Kill(true);
        foreach (Transform Item in ButtonList){

            Item.localScale = new Vector3(1,1,1);

        }
        ButtonList.Clear();
        ContainerButton.SetActive(false);
        
    }
}
