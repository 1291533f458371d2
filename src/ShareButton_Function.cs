/*
 * Shares one XML file from the app's persistent data folder through a fresh NativeShare instance
 * whenever Sharing is called.
 */
using UnityEngine;

public class ShareButton_Function : MonoBehaviour
{
    public NativeShare SharingFunction = new NativeShare();

    public void Sharing()
    {
        SharingFunction = new NativeShare();
        SharingFunction.AddFile(Application.persistentDataPath + @"/zjdjd.xml").Share();
    }


}
