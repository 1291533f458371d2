/*
 * Fires a parameterless C# event each time OnButtonClicked is called, and does nothing when no
 * handler is subscribed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestEvents : MonoBehaviour
{
    public Button testButton;

    public delegate void VoidEventDelegate(); 
    public event VoidEventDelegate TheTestButtonWasClickedVoid;

    public void OnButtonClicked()
    {
        TheTestButtonWasClickedVoid?.Invoke();
    }

}
