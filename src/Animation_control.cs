/*
 * Drives a tutorial overlay with DOTween. A highlighter rectangle slides onto the target button
 * that matches whichever page dot shows the on sprite. Hint panels with arrows appear for the
 * course and carto panels that are closed. Start must run before PlayAnime, because it fills the
 * dot list and places the highlighter on the first target.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Animation_control : MonoBehaviour
{
    public List<Image> ListOfDotImage = new List<Image>();
    public RectTransform highlighter;
    public RectTransform firststep;
    public GameObject ContainerDot;
    public Sprite dotOn;
    public Sprite dotOff;
    public List<GameObject> TargetButton = new List<GameObject>();
    public GameObject tutorial;
    public GameObject PanelBaseIndicAddCourse;
    public GameObject PanelBaseIndicArrowAddCourse;
    public GameObject PanelBaseIndicAddCarto;
    public GameObject PanelBaseIndicArrowAddCarto;
    public GameObject PanelCourse;
    public GameObject PanelCarto;
    Sequence sequence;
    void Start()
    {
        highlighter.transform.position = TargetButton[0].transform.position;
        // Entries set in the Inspector stay at the front of the list, so they shift every dot's
        // index against TargetButton; GetComponentsInChildren also returns an Image on the
        // container itself.
        ListOfDotImage.AddRange(ContainerDot.GetComponentsInChildren<Image>());
        PanelBaseIndicAddCarto.SetActive(false);
        PanelBaseIndicAddCourse.SetActive(false);
        PanelBaseIndicArrowAddCarto.SetActive(false);
        PanelBaseIndicArrowAddCourse.SetActive(false);
    }
    public void PlayAnime()
    {
        int i = 0;
        sequence = DOTween.Sequence();
        // The index i counts every dot, not only lit ones, so dot i is paired with
        // TargetButton[i]; each lit dot needs a matching target.
        foreach (var item in ListOfDotImage)
        {
            if (item.sprite == dotOn)
            {
                // Worked case: if dot 2 is lit, the highlighter moves to TargetButton[2] and
                // resizes to 80.42 by 122 over 0.3 s, while dot 0 gets the wide 350 size.
                if (i > 0)
                {
                    sequence.Append(highlighter.DOMove(TargetButton[i].transform.position, 0.3f))
                    .Join(highlighter.DOSizeDelta(new Vector2(80.42f, 122f), 0.3f));
                    
                }
                else
                {
                    sequence.Append(highlighter.DOMove(TargetButton[i].transform.position, 0.3f))
                    .Join(highlighter.DOSizeDelta(new Vector2(350, 122f), 0.3f));
                }
            }
            sequence.Play();
            i++;
        }
    }
    public void FunctionShowIndicIf()
    {
        // Each hint is shown only while its own panel is inactive; nothing here hides a hint again
        // once its panel opens.
        if (!PanelCarto.activeSelf) 
        {
            PanelBaseIndicArrowAddCarto.SetActive(true);
            PanelBaseIndicAddCarto.SetActive(true);
        }   
        if (!PanelCourse.activeSelf)
        {
            PanelBaseIndicArrowAddCourse.SetActive(true);
            PanelBaseIndicAddCourse.SetActive(true);
        }
    }
    public void Passer()
    {
        tutorial.SetActive(false);
        
    }
}
