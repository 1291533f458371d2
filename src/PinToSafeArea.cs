using UnityEngine;

public class PinToSafeArea : MonoBehaviour {

    Rect lastSafeArea;
    RectTransform parentRectTransform;

    // Use this for initialization
    void Start () {
        //Get parent RectTransform
        parentRectTransform = transform.parent.GetComponentInParent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () {
	    // Reapplies only when the safe area changes, such as on rotation, not on every frame.
	    if(lastSafeArea != Screen.safeArea)
        {
            ApplySafeArea();
        }
	}

    void ApplySafeArea()
    {
        Rect safeArea = Screen.safeArea;
        
        //Convert the pixel value to our GUI
        float pixelToGUIScale = parentRectTransform.rect.width / Screen.width;
        float minX = safeArea.xMin * pixelToGUIScale;
        // offsetMax is measured inward from the top-right corner, so the right and top insets are
        // negative.
        float maxX = -(Screen.width - safeArea.xMax) * pixelToGUIScale;
        float minY = safeArea.yMin * pixelToGUIScale;
        float maxY = -(Screen.height - safeArea.yMax) * pixelToGUIScale;

        //Set our object to it
        RectTransform myRect = GetComponent<RectTransform>();
        myRect.offsetMin = new Vector2(minX, minY);
        myRect.offsetMax = new Vector2(maxX, maxY);

        //Cache our safearea
        lastSafeArea = Screen.safeArea;
    }
}
