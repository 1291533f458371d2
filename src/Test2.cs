/*
 * Prints the value at a given index of a linked Test1's float list.
 */
using UnityEngine;

public class Test2 : MonoBehaviour
{
    public Test1 test1;

    public void RetrieveFromTest1(int index)
    {
        print("RETRIEVING : " + test1.ListFloats[index].ToString() + " / index " + index.ToString());
    }

}
