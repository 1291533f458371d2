using UnityEngine;
using UnityEngine.UI;

public class aspect_filter : MonoBehaviour
{

    public GameObject viewportOBJ = null;

    // Start is called before the first frame update
    void Start()
    {

        Rect size_viewport = this.GetComponent<RectTransform>().rect;
        Vector2 xy = size_viewport.size;
        Rect size_viewport_OBJ = viewportOBJ.GetComponent<RectTransform>().rect;
        

        // Only changes the local copy xy; the size of neither rect is changed.
        xy.Set(size_viewport_OBJ.width, size_viewport_OBJ.height);

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
