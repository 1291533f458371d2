/*
 * Drives a tutorial highlighter and the hint indicators around it. Start places the highlighter on
 * the first target button, appends the dot images under ContainerDot to ListOfDotImage and hides
 * the race and carto hints. PlayAnime tweens the highlighter to each button whose index matches a
 * lit dot. Passer closes the tutorial and shows a hint only for panels that are not displayed.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationControl_V2 : MonoBehaviour
{
    public RectTransform HighlighterTuto;

    [SerializeField]
    public List<Image> ListOfDotImage = new List<Image>();

    [SerializeField]
    public List<GameObject> TargetButtons = new List<GameObject>();

    public UnityEngine.RectTransform FirstStepTuto;

    public GameObject ContainerDot;


    public Sprite dotOn;
    public Sprite dotOff;

    public UIDirectory uiDirectory;

    private DG.Tweening.Sequence sequence;


    // Start is called before the first frame update
    void Start()
    {
        HighlighterTuto.transform.position = TargetButtons[0].transform.position;
        // Dot order follows the hierarchy under ContainerDot, and PlayAnime pairs dot i with
        // TargetButtons[i], so both lists must be in the same order and TargetButtons must be at
        // least as long as the dot list.
        ListOfDotImage.AddRange(ContainerDot.GetComponentsInChildren<Image>());
        uiDirectory.TextHintRace.gameObject.SetActive(false); ;
        uiDirectory.TextHintCarto.gameObject.SetActive(false);
        uiDirectory.ArrowHintRace.SetActive(false);
        uiDirectory.ArrowHintCarto.SetActive(false);
    }

    public void PlayAnime()
    {
        int count = 0;
        // Killing the previous sequence stops an unfinished move from competing with the new one
        // when PlayAnime is called again.
        sequence?.Kill();
        sequence = DOTween.Sequence();

        foreach (Image dot in ListOfDotImage)
        {
            if (dot.sprite == dotOn)
            {
                // Index 0 gets the wide 350 by 122 frame and every later button the narrow 80.42
                // by 122 one. With the third dot lit, the highlighter goes to TargetButtons[2] at
                // the narrow size in 0.3 s. Several lit dots chain one 0.3 s step each.
                if (count > 0)
                {
                    sequence.Append(HighlighterTuto.DOMove(TargetButtons[count].transform.position, 0.3f))
                    .Join(HighlighterTuto.DOSizeDelta(new Vector2(80.42f, 122), 0.3f));
                }
                else
                {
                    sequence.Append(HighlighterTuto.DOMove(TargetButtons[count].transform.position, 0.3f))
                    .Join(HighlighterTuto.DOSizeDelta(new Vector2(350.0f, 122.0f), 0.3f));
                }

            }
            sequence.Play();
            // count rises for every dot, lit or not, so it always equals the dot's position in the
            // list.
            count++;
        }
    }

    public void FunctionShowIndicIf()
    {
        if (!uiDirectory.PanelCartoDisplay.activeSelf)
        {
            uiDirectory.ArrowHintCarto.SetActive(true);
            uiDirectory.TextHintCarto.gameObject.SetActive(true);
           
        }
            

        if (!uiDirectory.PanelRaceInfoTraining.activeSelf && !uiDirectory.PanelRaceInfoCompetition.activeSelf)
        {
            uiDirectory.ArrowHintRace.SetActive(true);
            uiDirectory.TextHintRace.gameObject.SetActive(true);
        }
            
    }


    public void Passer()
    {
        FunctionShowIndicIf();
        uiDirectory.PanelTuto.SetActive(false);
        uiDirectory.PanelScrollView.SetActive(true);
    }
}
