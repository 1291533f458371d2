/*
 * Data holder pairing a slider object with power and time values.
 */
using UnityEngine;

public class CartObject
{
    public GameObject RefSliderPower;
    public float PowerValue;
    public float TimeValue;
}
