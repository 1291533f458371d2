/*
 * Keeps the team name and the active race and carto labels in step. The top input field is copied
 * into the scroll-view field on demand, and while the component is enabled it listens to AppState
 * change events and writes the new values into both team fields or the scroll-view labels.
 */
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.UI;

public class TextUI_V2 : MonoBehaviour
{
    public InputField TeamNameTop;
    public InputField TeamNameScrollView;
    [HideInInspector]
    public bool TeamNameIsSet;

    /// <summary>
    /// Both this and TeamNameFromAppState set TeamNameIsSet after writing a name.
    /// </summary>
    public void TeamNameRetranscription()
    //Read the top field and write the same text on the top left panel
    {
        TeamNameScrollView.text = TeamNameTop.text;
        TeamNameIsSet = true;
    }

    public void TeamNameFromAppState(string name)
    {
        TeamNameTop.text = name;
        TeamNameScrollView.text = name;
        TeamNameIsSet = true;
    }

    /// <summary>
    /// Handlers are added on enable and removed on disable in matching pairs, so a disabled
    /// component receives no AppState events and re-enabling does not register them twice.
    /// </summary>
    private void OnEnable()
    {
        TeamNameScrollView.gameObject.SetActive(true);
        AppState.Instance.TeamNameChanged += TeamNameFromAppState;
        AppState.Instance.CurrentRaceInfoChanged += OnRaceChanged;
        AppState.Instance.CurrentCartoChanged += OnCartoChanged;
    }

    void OnDisable()
    {
        AppState.Instance.TeamNameChanged -= TeamNameFromAppState;
        AppState.Instance.CurrentRaceInfoChanged -= OnRaceChanged;
        AppState.Instance.CurrentCartoChanged -= OnCartoChanged;
    }

    void OnCartoChanged()
    {
        UIDirectory.Instance.TextScrollViewActiveCarto.text = AppState.Instance.CurrentCarto.NomCarto;
    }

    void OnRaceChanged()
    {
        UIDirectory.Instance.TextScrollViewActiveRace.text = AppState.Instance.CurrentRaceInfo.raceName;
    }
}
