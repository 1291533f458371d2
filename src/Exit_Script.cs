/*
 * Shows the ExitConfirmation object when exitButton is called or, on Android, when Escape (the
 * back key) is pressed; exitApp ends the process by killing it.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class Exit_Script : MonoBehaviour
{
    public GameObject ExitConfirmation;

    public void exitButton()
    {
        ExitConfirmation.SetActive(true);
    }

    public void exitApp()
    {
        UnityEngine.Debug.Log("quitting");
        Process.GetCurrentProcess().Kill();
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            { exitButton(); }
        }

    }


}
