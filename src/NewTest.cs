/*
 * Prints a public, Inspector-editable string to the console when DisplayStrTest is called.
 */
using UnityEngine;

public class NewTest : MonoBehaviour
{
    public string StringTest = "Hello";

    public void DisplayStrTest()
    {
	print(StringTest);
    }
}
