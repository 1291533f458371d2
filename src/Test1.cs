/*
 * Holds a public list of three floats. Awake fills it with fixed values, and each Reshuffle call
 * replaces them with three random values between -1 and 1 and prints them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Test1 : MonoBehaviour
{

    public List<float> ListFloats { get; set; }

    private void Awake()
    {
        ListFloats = new List<float>();
        ListFloats.Add(0.5f);
        ListFloats.Add(0.6f);
        ListFloats.Add(0.98f);
    }

    public void Reshuffle()
    {
        ListFloats.Clear();
        ListFloats.Add(Random.Range(-1f, 1f));
        ListFloats.Add(Random.Range(-1f, 1f));
        ListFloats.Add(Random.Range(-1f, 1f));
        // Indexes 0 to 2 always exist here, because the three Adds run right after Clear.
        print("[TEST1] Liste : ( " + ListFloats[0].ToString() + " ; " + ListFloats[1].ToString() + " ; " + ListFloats[2].ToString() + " )");
    }

}
