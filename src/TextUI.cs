/*
 * Copies the team name text into the scroll text and records through NomDeTeamSetted that it did.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextUI : MonoBehaviour
{
    public Text NomDeLaTeam;
    public Text NomDeLaTeamScroll;

    [HideInInspector]
    public bool NomDeTeamSetted = false;

    public void TeamNameRetranscription()
    {
        this.NomDeLaTeamScroll.text = this.NomDeLaTeam.text;
        NomDeTeamSetted = true;
    }
}
