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
        

        // Gives this rect the viewport object's size, whatever its anchors.
        xy.Set(size_viewport_OBJ.width, size_viewport_OBJ.height);
        this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, xy.x);
        this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, xy.y);

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
