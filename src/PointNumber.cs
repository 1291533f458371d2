/*
 * Makes this point the selected one on CartoManager. Number is 1-based and indexes ListSpeed and
 * ListTime at Number − 1. The time slider's range is set to 0..MaxDuration before its value, so
 * the stored time is not clamped to an older range.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointNumber : MonoBehaviour
{
    public int Number;


    public CartomoteurV2_V2 CartoManager;

    public void selectedPoint()
    {
        
        CartoManager.SelectedPoint = Number;

        CartoManager.SliderTime.minValue = 0f;
        CartoManager.SliderTime.maxValue = CartoManager.MaxDuration;
        CartoManager.SliderSpeed.value = CartoManager.ListSpeed[Number - 1];
        CartoManager.SliderTime.value = CartoManager.ListTime[Number - 1];

        if (CartoManager.TextSelectedPoint)
        {
            CartoManager.TextSelectedPoint.text = "Z" + CartoManager.SelectedPoint.ToString();
        }
        CartoManager.RegulateSlider(CartoManager.SelectedPoint);

        CartoManager.Pris = false;
    }
}
