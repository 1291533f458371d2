using UnityEngine;
using UnityEngine.UI;

public class TimeNow : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Needs a Text on the same object; it is looked up every frame and shows local 24-hour
        // time.
        this.gameObject.GetComponent<Text>().text = System.DateTime.Now.ToString("HH:mm");
    }
}
