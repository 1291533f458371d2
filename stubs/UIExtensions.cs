// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): the line renderers that draw the
// carto and result graphs and the snapping scroll view. Renderers keep the data, draw nothing;
// ScrollSnapRect keeps the page shown. The scripts name ScrollSnapRect without a namespace.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        /// <summary>The line's points; the scripts also write this field directly.</summary>
        public Vector2[] m_points = new Vector2[0];
        public Vector2[] Points { get => m_points; set => m_points = value ?? new Vector2[0]; }
        public float Resoloution { get; set; }
        public float minWidth => 0;
        public float minHeight => 0;
    }

    public class UILineConnector : UIBehaviour
    {
    }
}

public class ScrollSnapRect : UIBehaviour
{
    /// <summary>The page the view shows (moved to by LerpToPage).</summary>
    public int CurrentPage { get; private set; }
    /// <summary>Moves to a page of the ScrollRect's content; a page outside it is ignored.</summary>
    public void LerpToPage(int aPageIndex)
    {
        RectTransform content = GetComponent<ScrollRect>()?.content;
        if (aPageIndex >= 0 && content != null && aPageIndex < content.childCount) CurrentPage = aPageIndex;
    }
}
