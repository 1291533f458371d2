/*
 * Subscribes to a TestEvents event in Start and, on each firing, shows a random integer from 0 to
 * 41.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestEvents2 : MonoBehaviour
{
    public Text testText;
    public TestEvents te;

    void Start()
    {
        te.TheTestButtonWasClickedVoid += DoEventThings; 
    }

    public void DoEventThings()
    {
        testText.text = "Valeur : " + Random.Range(0, 42).ToString();
    }

}
