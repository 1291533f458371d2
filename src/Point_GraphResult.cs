/*
 * Holds the Text that shows a graph point's zone number.
 */
using UnityEngine;
using UnityEngine.UI;

public class Point_GraphResult : MonoBehaviour
{
    public Text ZoneNumber;

}
