/*
 * Splits a slider value in 0-255 into an 8-bit colour, with three bits each for red and green and
 * two for blue, and paints the attached image with it. The plus and minus buttons step that slider
 * one unit at a time within the same range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ColourPicker : MonoBehaviour
{
    public Slider ColorSelector;
    public Image MatATTACHED;

    public void changeCOLOUR()     // convert an int (0-255) to the matching shades of color for Red, Green, and Blue
    {
        int idx = (int)ColorSelector.value;
        List<int> vals = new List<int>();
        int x = 0;
        // Takes bits from the highest down, so vals[0] is bit 7. For example, 200 gives 11001000:
        // red 110 is 6/7 (about 0.857), green 001 is 1/7 (about 0.143), and blue is 0.
        for (int i = 7; i >= 0; i--)
        {
            if ((idx - x) / Mathf.Pow(2, i) >= 1)
            {
                x += (int)Mathf.Pow(2, i);
                vals.Add(1);
                Debug.Log(x);
            }
            else
            {
                vals.Add(0);
            }
        }
        var r = (Mathf.Pow(2, 2) * vals[0] + Mathf.Pow(2, 1) * vals[1] + Mathf.Pow(2, 0) * vals[2]) * 255f / 7f / 255f;  // 255/7
        var g = (Mathf.Pow(2, 2) * vals[3] + Mathf.Pow(2, 1) * vals[4] + Mathf.Pow(2, 0) * vals[5]) * 255f / 7f / 255f;
        // Blue has only two bits, so its 0-3 value scales to 0-1 in thirds.
        var b = (Mathf.Pow(2, 1) * vals[6] + Mathf.Pow(2, 0) * vals[7]) * (255 / 3) / 255;

        r = (float)Math.Round(r, 3);
        g = (float)Math.Round(g, 3);
        b = (float)Math.Round(b, 3);
        MatATTACHED.color = new Color(r,g,b);
    }

    
    public void ButtonPlus()    // adust the lever for color using these 
    {
        // The bounds keep the slider within the 0-255 range that the bit split expects.
        if(ColorSelector.value < 255)
        {
            ColorSelector.value++;
        }

    }
    public void ButtonMinus()
    {
        if(ColorSelector.value > 0)
        {
            ColorSelector.value--;
        }
    }

}
