using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpenMenu_V2 : MonoBehaviour
{
    public List<string> ObjectList = new List<string>();//Create a new list to store the name of all the children of the parent in the ScrollView

    public UIDirectory uiDirectory;

    #region UNITY Callbacks

    void Start()
    {
        //Add a listener to the open menu button => on click do the ShowMenu inner callback
        uiDirectory.ButtonOpenMenu.onClick.AddListener(delegate { ShowMenu(); });
    }

    #endregion UNITY Callbacks

    private void ShowMenu()//Open the menu
    {
        int IndexObjAimed = 0;
        ObjectList.Clear();
        // GetComponentsInChildren walks the whole subtree and includes the content object itself.
        // The parent test keeps only direct children, so pages count in hierarchy order.
        foreach (Transform child in uiDirectory.PanelScrollViewContent.GetComponentsInChildren<Transform>())
        {
            if (child.parent == uiDirectory.PanelScrollViewContent.transform)
            {
                ObjectList.Add(child.name);
            }
        }

        // FindIndex gives -1 when no direct child is named exactly "Panel menu". The list is
        // cleared first, so the index follows the children's order at this click.
        IndexObjAimed = ObjectList.FindIndex(x => x.CompareTo("Panel menu") == 0);

        //go to the element with Name == Panel menu
        uiDirectory.PanelScrollView.GetComponent<ScrollSnapRect>().LerpToPage(IndexObjAimed);
    }

}
