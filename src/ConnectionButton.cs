/*
 * Shows an SSID and a MAC address on a button by copying both strings into its two assigned Text
 * labels.
 */
using UnityEngine.UI;
using UnityEngine;

public class ConnectionButton : MonoBehaviour {

    public Text SSID;
    public Text MacAdress;


    public void InitializeConnectionButton(string SSID_Value, string MacAdressValue)
    {
        SSID.text = SSID_Value;
        MacAdress.text = MacAdressValue;
    }
}
