using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class OpenMenu : MonoBehaviour
{
    public GameObject OpenMenuButton;
    public List<string> ObjectList = new List<string>();
    public GameObject Container;
    public ScrollSnapRect PanelScrollView;
    // Start is called before the first frame update
    void Start()
    {
        OpenMenuButton.GetComponent<Button>().onClick.AddListener(() => 
        {
            ShowMenu();
        });
    }

    void ShowMenu()
    {
        int i = 0;
        ObjectList.Clear();
        foreach (var item in Container.GetComponentsInChildren<Transform>())
        {
            if(item.parent == Container.transform)
            {
                ObjectList.Add(item.name);
            }
        }

        // FindIndex gives -1 if no child has that name. ObjectList is cleared first, so the index
        // follows the children's order at this click.
        i = ObjectList.FindIndex(x=> x.CompareTo("Panel menu") == 0);

        PanelScrollView.LerpToPage(i);
    }
}
