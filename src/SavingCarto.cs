/*
 * Saves, lists, applies and deletes CartoMoteur entries kept together in one XML file,
 * CartoMoteur/SauvegardeCarto.xml under persistentDataPath. The list panel gets one prefab row per
 * saved entry, each with a preview line, a click that applies it and a trash button that removes
 * it from the file and destroys the row. Saving appends to the file and adds a row only if the
 * list is already built, so the two paths do not duplicate rows. Applying sets AppState's current
 * entry before Cartomanager loads it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Application = UnityEngine.Application;

public class SavingCarto : MonoBehaviour
{
    public int counter = 0;
    public int numberOfAssemblyInit;
    public int numberOfAssemblyAfter;
    public GameObject ContainerSavedCarto;
    public GameObject PrefabCartoSave;
    public GameObject AlertNoSave;
    public CartomoteurV2_V2 Cartomanager;
    
    /// <summary>
    /// Ensures the CartoMoteur folder exists and leaves an empty file in place of any old one; the
    /// writer is closed at once so the file is not held open for later writes.
    /// </summary>
    void CreateXML()
    {
        if (!Directory.Exists(Application.persistentDataPath+"/CartoMoteur"))
        {
            Directory.CreateDirectory(Application.persistentDataPath+"/CartoMoteur");
        }
        FileInfo Fileexist = new FileInfo(Application.persistentDataPath+"/CartoMoteur/SauvegardeCarto.xml");
        
        StreamWriter writer;
        if (!Fileexist.Exists)
        {
            writer = Fileexist.CreateText();
        }
        else
        {
            Fileexist.Delete();
            writer = Fileexist.CreateText();
        }
        writer.Close();
    }
    
    /// <summary>
    /// Builds rows only while the container is empty, so reopening the panel adds no duplicates;
    /// rows for later saves come from savingDataForNextSession. With no file at all it shows
    /// AlertNoSave instead.
    /// </summary>
    public void LoadingCartoPanelCreation()
    {
        Debug.Log(ContainerSavedCarto.transform.childCount);
        if (ContainerSavedCarto.transform.childCount == 0)
        {     
            if (Data_reader_write_Carto.existornot(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml"))
            {

                List<CartoMoteur> CartoMoteurrs = new List<CartoMoteur>();
                var ToLoad=Data_reader_write_Carto.Load(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml");
                foreach (CartoMoteur CMtr in ToLoad.multiple_you)
                {
                    GameObject CartoLoader;
                    CartoLoader = Instantiate(PrefabCartoSave, ContainerSavedCarto.transform);
                    List<Zones> zonesToLoad = new List<Zones>();
                    float MaxTimeToSet = CMtr.MaxDuration;
                    zonesToLoad.AddRange(CMtr.ZonesCarto);
                    // Each lambda captures its own iteration's CMtr, since C# foreach gives every
                    // pass a fresh variable, so each row applies its own entry.
                    CartoLoader.GetComponent<Button>().onClick.AddListener(delegate { ApplyCartoCarto(CMtr);});
                    CartoLoader.transform.Find("Nom de la carto").gameObject.GetComponent<Text>().text = CMtr.NomCarto;
                    CartoLoader.transform.Find("Date").gameObject.GetComponent<Text>().text = CMtr.DateSave;
                    List<Vector2> lis = new List<Vector2>();
                    Vector2 Vector00 = new Vector2(0f, 0f);
                    lis.Add(Vector00);
                    // Preview points start at the origin; each zone maps to x = TimeValue /
                    // MaxDuration and y = SpeedValue / 2000, so time 5 of 20 at speed 1000 gives
                    // (0.25, 0.5). A MaxDuration of 0 gives Infinity or NaN from float division,
                    // not an exception.
                    foreach (Zones zone in CMtr.ZonesCarto)
                    {
                        Vector2 VectorCreated = new Vector2(
                            zone.TimeValue / CMtr.MaxDuration,
                            zone.SpeedValue / 2000f);
                        lis.Add(VectorCreated);
                    }
                    CartoLoader
                        .transform.Find("screenshot")
                        .transform.Find("MiniCartoRender")
                        .gameObject
                        .GetComponent<UILineRenderer>()
                        .m_points = lis.ToArray();
                    // Delete removes the first saved map whose name and save date match, so of
                    // two maps with the same name the one tapped goes. If none matches, counter
                    // equals Count and RemoveAt throws.
                    CartoLoader.transform.Find("Button poubelle").gameObject.GetComponent<Button>().onClick.AddListener(delegate
                    {
                        // The name is read from the row's label at click time, while the date
                        // comes from the captured entry.
                        String CartoName = CartoLoader.transform.Find("Nom de la carto").gameObject.GetComponent<Text>().text;
                        
                        List<CartoMoteur>SavingTemp = new List<CartoMoteur>();
                        // The file is reloaded on each click, so entries saved after this list was
                        // built are kept when the remaining list is written back.
                        SavingTemp = Data_reader_write_Carto.Load(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml").multiple_you;
                        int counter = 0;
                        foreach (CartoMoteur tempMoteur in SavingTemp)
                        {
                            if (tempMoteur.NomCarto.Equals(CartoName) && tempMoteur.DateSave == CMtr.DateSave)
                            {
                                break;
                            }
                            counter++;
                        }
                        SavingTemp.RemoveAt(counter);
                        ReorganisedSave(SavingTemp);
                        // The row is destroyed only after the shortened list has been saved.
                        Destroy(CartoLoader);
                    });
                }
            }
             
            else
            {
              AlertNoSave.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Applies the entry from CartoMoteur.GetDefaultCartomoteur without reading or writing the save
    /// file.
    /// </summary>
    public void LoadDefaultCarto()
    {
        CartoMoteur defaultCarto = CartoMoteur.GetDefaultCartomoteur(); 
        ApplyCartoCarto(defaultCarto);
    }
    
    /// <summary>
    /// Records the entry as AppState's current one before the display loads it, then opens
    /// PanelScrollView after ApplyCarto has swapped the list panel for the home screen.
    /// </summary>
    public void ApplyCartoCarto(CartoMoteur cartoToLoad)
    {
        AppState.Instance.CurrentCarto =  cartoToLoad;
        ApplyCarto(cartoToLoad.ZonesCarto,cartoToLoad.MaxDuration,cartoToLoad.NomCarto);
        UIDirectory.Instance.PanelScrollView.SetActive(true);
    }
    String test = @"\--";
    /// <summary>
    /// Sets the displayed name, hands zones and max duration to Cartomanager, then hides the list
    /// and shows the home screen.
    /// </summary>
    public void ApplyCarto(List<Zones> zonesCarto,float MaxDurationSave,string cartoName) 
    {
        Cartomanager.SetCartoNameDisplay(cartoName);
        Cartomanager.LoadCartoFromData(zonesCarto,MaxDurationSave); 
        
        UIDirectory.Instance.PanelLoadCartoList.SetActive(false);
        UIDirectory.Instance.PanelHomeScreen.SetActive(true);
         
    }
    /// <summary>
    /// Creates the file if missing, then saves a fresh Data_reader_write_Carto holding exactly the
    /// given list, which is how a deletion reaches the file; AddRange on the new instance needs its
    /// multiple_you list to exist already.
    /// </summary>
    public void ReorganisedSave(List<CartoMoteur> CartoSavedAftersuppress)
    {
        if (!Data_reader_write_Carto.existornot(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml"))
        {
            CreateXML(); 

        }
        Data_reader_write_Carto cartoData = new Data_reader_write_Carto();
        FileInfo Saving = new FileInfo(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml");
        if (Saving.Length == 0)
        {

            cartoData.multiple_you.AddRange(CartoSavedAftersuppress);
             
            cartoData.Save(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml");
            Debug.Log("file edited: "+Application.persistentDataPath);
        }
        else
        {

            
            cartoData.multiple_you.AddRange(CartoSavedAftersuppress);
            cartoData.Save(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml");
            Debug.Log("file edited");
            
        }
    }
    
    
    public void savingDataForNextSession(CartoMoteur savingRes)
    {
        if (!Data_reader_write_Carto.existornot(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml"))
        {
            CreateXML(); 

        }
        Data_reader_write_Carto cartoData = new Data_reader_write_Carto();
        // FileInfo.Length throws FileNotFoundException for a missing file, which is why CreateXML
        // runs first; a zero length marks a file with nothing to load.
        FileInfo Saving = new FileInfo(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml");
        if (Saving.Length == 0)
        {
            cartoData.multiple_you.Add(savingRes);
             
            cartoData.Save(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml");
            Debug.Log("file edited: "+Application.persistentDataPath);

        }
        else
        {

            // Otherwise the saved entries are loaded and the new one appended, so a file holding 3
            // entries holds 4 after this save.
            cartoData.multiple_you = Data_reader_write_Carto.Load(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml").multiple_you;
            cartoData.multiple_you.Add(savingRes);
            cartoData.Save(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml");
            Debug.Log("file edited");
            
        }

        // A row is added only when the list is already built; if the container is empty, the next
        // LoadingCartoPanelCreation reads this entry from the file, and a row added here would
        // make it skip building all the others.
        if (ContainerSavedCarto.transform.childCount != 0)
        {         
            GameObject CartoLoader;
            CartoLoader = Instantiate(PrefabCartoSave, ContainerSavedCarto.transform);
            List<Zones> zonesToLoad = new List<Zones>();
            float MaxTimeToSet = savingRes.MaxDuration;
            zonesToLoad.AddRange(savingRes.ZonesCarto);
            CartoLoader.GetComponent<Button>().onClick.AddListener(delegate { ApplyCartoCarto(savingRes);});
            CartoLoader.transform.Find("Nom de la carto").gameObject.GetComponent<Text>().text = savingRes.NomCarto;
            CartoLoader.transform.Find("Date").gameObject.GetComponent<Text>().text = savingRes.DateSave;
            List<Vector2>lis = new List<Vector2>();
            Vector2 Vector00 = new Vector2(0f,0f);
            lis.Add(Vector00);
            foreach (var zone in savingRes.ZonesCarto)
            {
                Vector2 VectorCreated = new Vector2();
                // Same preview scaling as in LoadingCartoPanelCreation.
                VectorCreated.x = ((zone.TimeValue/savingRes.MaxDuration));
                VectorCreated.y =  (zone.SpeedValue / 2000f); 
                lis.Add(VectorCreated);
            }
            CartoLoader
                .transform.Find("screenshot")
                .transform.Find("MiniCartoRender")
                .gameObject
                .GetComponent<UILineRenderer>()
                .m_points = lis.ToArray();
            // Same deletion as on list-built rows: the first saved entry matching the label's name
            // and savingRes's save date is removed, and RemoveAt throws if none matches.
            CartoLoader.transform.Find("Button poubelle").gameObject.GetComponent<Button>().onClick.AddListener(delegate
            {
                String CartoName = CartoLoader.transform.Find("Nom de la carto").gameObject.GetComponent<Text>().text;
                List<CartoMoteur>SavingTemp = new List<CartoMoteur>();
                SavingTemp = Data_reader_write_Carto.Load(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml").multiple_you;
                int counter = 0;
                foreach (CartoMoteur tempMoteur in SavingTemp)
                {
                    if (tempMoteur.NomCarto.Equals(CartoName) && tempMoteur.DateSave == savingRes.DateSave)
                    {
                        break;
                    }
                    counter++;
                }
                SavingTemp.RemoveAt(counter);
                ReorganisedSave(SavingTemp);
                Destroy(CartoLoader);
            });
        }
    }
    
    /// <summary>
    /// Returns null, not an empty list, when the file does not exist, so callers must tell a
    /// missing file apart from an empty one.
    /// </summary>
    public List<CartoMoteur> LoadSavedCartoFromXML()
    {
        if (Data_reader_write_Carto.existornot(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml"))
        {
            return Data_reader_write_Carto.Load(Application.persistentDataPath + "/CartoMoteur/SauvegardeCarto.xml").multiple_you;
        }
        else
        {
            return null;
        }
        
        
    }

    public List<CartoMoteur> savingInitial = new List<CartoMoteur>();
}
