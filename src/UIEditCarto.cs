/*
 * Shows or hides the carto edit panel held by the given UIDirectory.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditCarto : MonoBehaviour
{
    public UIDirectory uiDirectory;
    
    public void OpenCartoEdit(bool openState)
    {
        this.uiDirectory.PanelCartoEdit.SetActive(openState);
    }
}
