/*
 * Sets the panel layout the app opens with: on Start it activates the home screen, tutorial and
 * scroll view panels and hides the other listed panels, such as results, QR scan, race
 * configuration and carto editing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartAppGestion_V2 : MonoBehaviour
{
    //l'unique but de ce script est de généré un état précis pour un début de journée
    public UIDirectory uiDirectory;
    /// <summary>
    /// Runs once when the component starts; any panel not listed here keeps the active state it has
    /// in the scene.
    /// </summary>
    private void Start()
    {   
        uiDirectory.PanelHomeScreen.SetActive(true);
        uiDirectory.PanelTuto.SetActive(true);
        uiDirectory.PanelScrollView.SetActive(true);
        uiDirectory.PanelAddRaceButtons.SetActive(false);
        uiDirectory.PanelAddCartoButtons.SetActive(false);
        uiDirectory.PanelAlertNoTransmission.SetActive(false);
        uiDirectory.PanelSuccessTransmission.SetActive(false);
        uiDirectory.PanelRename.SetActive(false);
        uiDirectory.PanelAlertFalseStartSelf.SetActive(false);
        uiDirectory.PanelFailureNoEngine.SetActive(false);
        uiDirectory.PanelSaveCartoYesNo.SetActive(false);
        uiDirectory.PanelScanQR.SetActive(false);
        uiDirectory.PanelConfigRace.SetActive(false);
        uiDirectory.PanelResults.SetActive(false);
        uiDirectory.PanelTestSensor.SetActive(false);
        uiDirectory.PanelCartoDisplay.SetActive(false);
        uiDirectory.PanelRaceInfoTraining.SetActive(false);
        uiDirectory.PanelRaceInfoCompetition.SetActive(false);
        uiDirectory.PanelCartoEdit.SetActive(false);

    }
}
