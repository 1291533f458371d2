using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves the measures of the last race in the XML file that ShareButton_Function shares; each race
/// replaces the previous one.
/// </summary>
public class saving_scene : MonoBehaviour
{
    public void savingDataForNextSession(string raceName, List<Mesure> measures)
    {
        Data_reader_write Fileexist = new Data_reader_write();
        Fileexist.multiple_you.AddRange(measures);
        Fileexist.Save(Application.persistentDataPath + @"/zjdjd.xml");
        Debug.Log("saving_scene : " + measures.Count + " measures of the race " + raceName + " saved");
    }
}
