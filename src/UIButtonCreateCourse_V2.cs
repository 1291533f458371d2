/*
 * Opens and closes a panel of race-creation buttons with DOTween animations, wired to two
 * UIDirectory buttons in Start. Opening fills ButtonList with the panel's direct children and
 * closing clears it, so each opening rebuilds the list from the current children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UIButtonCreateCourse_V2 : MonoBehaviour
{
    [SerializeField]
    [Header("Liste des boutons pour les courses")]
    private List<Transform> ButtonList = new List<Transform>();

    public UIDirectory uiDirectory;

    Sequence Sequences;

    void Start()
    {
        uiDirectory.ButtonOpenAddRaceButtons.onClick.AddListener(() => 
        {
            Apparition();
        });
        uiDirectory.ButtonCloseAddRaceButtons.onClick.AddListener(() => 
        { 
            closeAddCourses(); 
        });
        DOTween.Init();
    }

    void Apparition()
    {

        // The hidden-panel check keeps the list from being filled twice. The close button is
        // turned 45 degrees here and tweened back to 0 in the sequence.
        if(!uiDirectory.PanelAddRaceButtons.activeSelf)
        {
            uiDirectory.ButtonCloseAddRaceButtons.transform.Rotate(0f, 0f, 45f);
            uiDirectory.PanelAddRaceButtons.SetActive(true);

            foreach (var item in uiDirectory.PanelAddRaceButtons.GetComponentsInChildren<Transform>())
            {

                if (item.parent == uiDirectory.PanelAddRaceButtons.transform)
                {
                    ButtonList.Add(item);
                    item.localScale = new Vector3(1f, 1f, 1f);
                }
                  
            }
            Sequences = DOTween.Sequence();
            int nombreElement = ButtonList.Count; int j = 0;
            // Every child but the last gets a punch of one seventh of its scale, starting at 0.1 s
            // for the first, 0 s for the second and 0.2 s for the rest. The last child gets no
            // punch and instead adds the close button's rotation back to 0.
            foreach (Transform item in ButtonList)
            {
                if (j < nombreElement-1)
                {
                    if (j == 0)
                    {
                        Sequences.Insert(0.1f, item.DOPunchScale(item.transform.localScale / 7f, 0.5f, 1, 1f));
                    }
                    else if (j == 1)
                    {
                        Sequences.Insert(0f, item.DOPunchScale(item.transform.localScale / 7f, 0.5f, 1, 1f));
                    }
                    else
                    {
                        Sequences.Insert(0.2f, item.DOPunchScale(item.transform.localScale / 7f, 0.5f, 1, 1f));
                    }
                    

                } 
                else
                {
            
                    Sequences.Join(uiDirectory.ButtonCloseAddRaceButtons.transform.DORotate(new Vector3(0f, 0f, 0f), 0.5f));
                }
                j = j + 1;
            }
            Sequences.Play();
        }
        
    }

    public void SetScale()
    {
        foreach (Transform item in ButtonList)
        {
            item.localScale = new Vector3(1f, 1f, 1f);
            Sequences.Kill(true);
        }
    }

    void closeAddCourses()
    {
        // Kill(true) completes the running tweens before removing them. Scales are then reset to
        // 1, so the next opening starts from normal size.
        Sequences.Kill(true);

        foreach (Transform item in ButtonList)
        {
            item.localScale = new Vector3(1f, 1f, 1f);
        }
        ButtonList.Clear();
        uiDirectory.PanelAddRaceButtons.SetActive(false);
    }
}
