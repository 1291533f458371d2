using UnityEngine;
using UnityEngine.UI;

public class Version : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Application.version is the version set in the player settings; a Text on the same object
        // is required.
        this.GetComponent<Text>().text = "CeC Version:" + Application.version;

    }
}
