/*
 * Logs a message on Awake, then writes the application version into a Text on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test3 : MonoBehaviour
{
    public Text version;
    private void Awake()
    {
        Debug.Log("HOLA AWAKE unitYo");
    }
    void Start()
    {
        version.text = "Version\n"+Application.version;
    }



}
