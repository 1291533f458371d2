/*
 * Swaps which of two handlers a button runs, and writes random numbers into text fields.
 * SwitchOnClick toggles currentOnClick between 0 and 1 and rebinds the button to OnClick0 or
 * OnClick1 to match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TestOnClick : MonoBehaviour
{
    public Button buttonDoOnClick;
    public Text textOnClick;

    public int currentOnClick = 0;

    public void SwitchOnClick()
    {
        // From the default 0, the first call gives 1 and the next gives 0, so the value
        // alternates.
        currentOnClick = (currentOnClick+1)%2;
        // Clearing first leaves exactly one script-added handler after each switch. Listeners set
        // in the Inspector are not removed by RemoveAllListeners.
        buttonDoOnClick.onClick.RemoveAllListeners();

        if (currentOnClick == 0)
        {
            buttonDoOnClick.onClick.AddListener(OnClick0);
        }
        else
        {
            buttonDoOnClick.onClick.AddListener(OnClick1);
        }
        
    }
 
    public void OnClick0()
    {
        // Integer Random.Range excludes its upper bound, so this gives 1 to 1577, while OnClick1
        // gives 1578 to 3155, so the two ranges never overlap.
        this.textOnClick.text = "onclick0 zero: " + Random.Range(  1,1578  ); 
    }

    public void OnClick1()
    {
        this.textOnClick.text = "onclick1 one : " + Random.Range(1578, 3156);
    }

    

    public void OnClickToutLeTemps()
    {

        this.buttonDoOnClick.GetComponentInChildren<Text>().text = "Do Onclick() : " + Random.Range(  0,60 ) ;

        string myString = "ABOUL";

        char[] myCharArray = new char[myString.Length];
        myCharArray = myString.ToCharArray();

        List<string> shuffledStringList = new List<string>();

        for (int indexChar = 0; indexChar < myCharArray.Length; indexChar++)
        {
            
        }

    }

    void ShuffleLetters(string prefix , string suffix2Shuf, ref List<string> storageList, int indexLetterToPutFirst)
    {
    

        if (suffix2Shuf.Length > 1)
        {

            // on conserve tte les lettres sauf celle a l'index ...
            char[] subChar = new char[suffix2Shuf.Length - 1];

            // This is the write position in subChar, which trails indexSufChar by one after the
            // skipped letter. With "ABC" and index 1, subChar becomes "AC".
            int indexToFullInsubChar = 0;

            for (int indexSufChar = 0; indexSufChar < suffix2Shuf.Length ; indexSufChar++)
            {
                if (indexSufChar != indexLetterToPutFirst)
                {
                    subChar[indexToFullInsubChar] = suffix2Shuf[indexSufChar];
                    indexToFullInsubChar++;
                }
            }

            string shufSubSTring = new string(subChar);

          
            for (int indexShufSubString = 0; indexShufSubString < shufSubSTring.Length; indexShufSubString++)
            {
                
            }
            
        }
      
    }

    /// <summary>
    /// Copies the first z chars, places y, then shifts the rest right by one. For example, x "abc",
    /// y 'X' and z 1 give "aXbc". z must lie in 0..x.Length or the indexing throws.
    /// </summary>
    string InsertYAtPosZInX(char[] x, char y, int z)
    {
        char[] answ = new char[x.Length + 1];

        int k = 0;

        for (int i = 0; i < z; i++)
        {
            answ[i] = x[i];
            k++;

        }

        answ[k] = y;

        for (int i = (k + 1); i < answ.Length; i++)
        {
            answ[i] = x[i - 1];

        }

        return new string(answ);

    }



}
