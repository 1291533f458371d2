/*
 * Drives an editable speed-over-time graph. Each point is a zone with a time on the horizontal
 * axis (milliseconds, 0 to MaxDuration) and a speed on the vertical axis (0 to MaxSpeed), and line
 * segments join the points, starting from the graph origin. Four parallel lists hold the point
 * objects, the segments, the times and the speeds, where index i-1 belongs to zone i. The sliders
 * and input fields act on the selected point through ValueSpeed and ValueTime, which move it,
 * redraw its segments and rebuild the byte lists held by BleManage. Loading runs CreateNewCarto
 * and then adds the saved zones in order. Saving turns the lists back into a CartoMoteur, stores
 * it in AppState and the save manager, and reloads it in the display panel; a change of
 * MaxDuration is caught in Update and rescales the stored times.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;


/// <summary>
/// One component serves both an editable panel and a read-only display panel, chosen by the
/// serialized editable flag; Start calls HidePanelsDependingOnEditableState to decide which
/// controls show.
/// </summary>
public class CartomoteurV2_V2 : MonoBehaviour
{
    public UIDirectory uiDirectory;

    [Space(5), Header("Corresponding cartomotor graph")]
    public GameObject PanelCartoGraph;

    [Space(5), Header("Editability")]
    [SerializeField]
    private bool editable = false;
    public GameObject PanelEditableButtons;

    [Space(5), Header("UI")]
    public Button ButtonCartoLaunchRace;
    public Button ButtonCartoCancelEdit;
    public Button ButtonCartoSaveEdit;
    public Toggle ToggleSaveAndSendToMotor;
    public Image BackgroundImage;
    public Text TextNameCartoBottom; //nom du carto en bas, visible par default
    public InputField InputNameCartoTop;

    [Space(5)]
    public Slider SliderTime;
    public InputField InputTime;
    public Slider SliderSpeed;
    public InputField InputSpeed;

    [Space(5)]
    public Button ButtonPreviousPoint;
    public Button ButtonNextPoint;
    public Button ButtonDeletePoint;
    public Button ButtonAddPoint;

    public Text TextSelectedPoint;

    [Space(5), Header("Configuration & Run")]
    public RectTransform GraphBoundaries;
    public GameObject ContainerGraphLine;
    public GameObject PrefabPoint;
    public GameObject PrefabLine;

    public GameObject OriginOfGraph;
    public GameObject OriginForSliders;

    /// <summary>
    /// Replaced in Start by the speed slider's maxValue, so the inspector value only counts before
    /// Start; a speed equal to MaxSpeed sits at the full graph height.
    /// </summary>
    public int MaxSpeed = 1200;
    /// <summary>
    /// Duration the stored times are currently scaled to; Update compares it with MaxDuration every
    /// frame and rescales when they differ, so code that resets times for the current MaxDuration
    /// must also set it, as CreateNewCarto does.
    /// </summary>
    private int AncientDuration = 5000;
    public int MaxDuration = 5000;

    public GameObject BoundaryLeft;
    public GameObject BoundaryRight;
    /// <summary>
    /// Thickness of every segment, used as the height of its sizeDelta.
    /// </summary>
    float WidthLine = 1.75f;

    /// <summary>
    /// 1-based number of the zone the sliders and inputs act on; 0 after CreateNewCarto means
    /// nothing is selected, and list lookups always use SelectedPoint - 1.
    /// </summary>
    public int SelectedPoint;
    /// <summary>
    /// Copy of ListPoint.Count refreshed after each add and delete; CreateNewCarto uses it as the
    /// number of entries to remove, and SaveCarto and LockEdit test it for an empty graph.
    /// </summary>
    public int NumberOfPoint;

    public GameObject FondArrowBleu;

    bool pris = false;

    [HideInInspector]
    public bool NewCarto = false;

    public SavingCarto CartoLoadSaveManager;
    public Bluetooth_Manager_V2 BleManage;

    /// <summary>
    /// Point objects in zone order; kept parallel with ListTime, ListSpeed and ListOfLine, whose
    /// entry i-1 is the segment ending at point i.
    /// </summary>
    public List<GameObject> ListPoint
    {
        get;
        set;
    }
    public List<GameObject> ListOfLine
    {
        get;
        set;
    }
    /// <summary>
    /// Time of each zone in milliseconds on the current MaxDuration scale; InputTime shows it
    /// divided by 1000.
    /// </summary>
    public List<float> ListTime
    {
        get;
        set;
    }
    /// <summary>
    /// Speed of each zone in slider units; InputSpeed shows it divided by 100, so 500 appears as 5.
    /// </summary>
    public List<float> ListSpeed
    {
        get;
        set;
    }
    public bool Pris
    {
        get;
        set;
    }

    /// <summary>
    /// The lists are created in Awake because OnEnable runs before Start and can already load a
    /// carto into them.
    /// </summary>
    private void Awake()
    {
        ListPoint = new List<GameObject>();
        ListOfLine = new List<GameObject>();
        ListTime = new List<float>();
        ListSpeed = new List<float>();
    }

    //fonctions pour publier aux autres scripts
    public void CreateNewCarto()
    {
        if (!PanelCartoGraph.activeSelf)
        {
            PanelCartoGraph.SetActive(true);
        }

        NewCarto = true;
        // Entries are removed from the end backwards so every RemoveAt index stays valid; the loop
        // starts at NumberOfPoint and expects ListOfLine to hold at least that many segments.
        for (int i = NumberOfPoint; i > 0; i--) //destruction et suppression de tous les points et line
        {
            Destroy(ListOfLine[i - 1]);
            Destroy(ListPoint[i - 1]);
            ListPoint.RemoveAt(i - 1);
            ListOfLine.RemoveAt(i - 1);
            ListSpeed.RemoveAt(i - 1);
            ListTime.RemoveAt(i - 1);

        }

        // No point is selected, so the overlays are hidden until RegulateSlider shows them again.
        BoundaryLeft.SetActive(false);
        BoundaryRight.SetActive(false);
        SelectedPoint = 0;
        NumberOfPoint = 0;
        SliderTime.maxValue = MaxDuration;
        SliderTime.minValue = 0;
        SliderTime.value = 0;
        // The time slider again spans the whole graph width, placed at x 0 and at the height of
        // OriginForSliders.
        SliderTime.gameObject.transform.localPosition = new Vector3(0,OriginForSliders.transform.localPosition.y);
        SliderTime.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width, SliderTime.gameObject.GetComponent<RectTransform>().sizeDelta.y);
        SliderSpeed.value = 0;
        InputTime.text = (0).ToString();
        InputSpeed.text = (0).ToString();
        print("Created new carto !!!!");
        // Syncing AncientDuration here stops Update from rescaling the freshly emptied lists.
        AncientDuration = MaxDuration;
        NewCarto = false;
    }

    public void SetCartoFromAppStateCurrentCarto()
    {
        // Expects AppState.Instance.CurrentCarto to be set before this is called.
        print(gameObject.name + " : [SetCartoFromAppStateCurrentCarto] appCarto : " + AppState.Instance.CurrentCarto);
        LoadCartoInGraph(AppState.Instance.CurrentCarto);
    }

    public void LoadCartoInGraph(CartoMoteur carto2Load)
    {
        // Both name fields get the carto name, then the points are rebuilt, passing the saved
        // MaxDuration so the times are rescaled to this graph's MaxDuration.
        InputNameCartoTop.text = carto2Load.NomCarto;
        TextNameCartoBottom.text = carto2Load.NomCarto;
        LoadCartoFromData(carto2Load.ZonesCarto, carto2Load.MaxDuration);

    }

    public void SetCartoNameDisplay(string cartoName)
    {
        InputNameCartoTop.text = cartoName;
        TextNameCartoBottom.text = cartoName;
    }

    public void CloseSelfIfEditable()
    {
        // On a read-only panel this call has no effect.
        if (editable)
            gameObject.SetActive(false);
    }

    public void HidePanelsDependingOnEditableState()
    {
        // Editable panel: the background, the save toggle, the name input and the value inputs are
        // enabled, and the launch-race button is hidden; the else branch hides every edit control
        // and shows the name as plain text.
        if (editable)
        {  //Panel edition ON :  --prepare pour edition! --
            BackgroundImage.enabled = true;
            ButtonCartoLaunchRace.gameObject.SetActive(false);
            ToggleSaveAndSendToMotor.gameObject.SetActive(true);

            TextNameCartoBottom.gameObject.SetActive(false);    //set le nom du carto en editant dans l'input
            InputNameCartoTop.gameObject.SetActive(true);
            InputNameCartoTop.interactable = true;

            InputTime.interactable = true;
            InputSpeed.interactable = true;
        }
        else
        {
            ButtonCartoSaveEdit.gameObject.SetActive(false);
            BackgroundImage.enabled = false;
            ButtonCartoCancelEdit.gameObject.SetActive(false);
            ToggleSaveAndSendToMotor.gameObject.SetActive(false);
            SliderSpeed.gameObject.SetActive(false);
            SliderTime.gameObject.SetActive(false);
            PanelEditableButtons.SetActive(false);
            //--nettoyant pour juste maintient de lecture d'un carto depuis le panelle
            TextNameCartoBottom.gameObject.SetActive(true);     //set le nom du carto en bas
            InputNameCartoTop.gameObject.SetActive(false);
            InputNameCartoTop.interactable = false;
            InputTime.interactable = false;
            InputSpeed.interactable = false;
        }
    }

    public void LoadCartoFromData(List<Zones> PointZones, float MaxDurationSave)
    {
        Debug.Log(gameObject.name + " : CMV2 : LoadCartoFromData start");
        // Clearing first means a load always replaces the graph and never merges into it.
        CreateNewCarto();
        // Zones become points in list order, so their order in the data decides the point
        // numbering and the segment chain.
        foreach (Zones zone in PointZones)
        {
            InstantiatePointOnGraph(zone.SpeedValue, zone.TimeValue, MaxDurationSave, zone.ZoneNum, GraphBoundaries);
        }

        // The hint arrow and text are hidden once a carto is loaded, even when its zone list is
        // empty.
        uiDirectory.ArrowHintCarto.SetActive(false);
        uiDirectory.TextHintCarto.gameObject.SetActive(false);
        Debug.Log(gameObject.name + " : CMV2 : LoadCartoFromData end");
    }

    public void SaveCartoFromButton()
    {


        // Pre-fills the save panel with at most 20 characters of the current name; the actual save
        // happens later in SaveCarto.
        uiDirectory.PanelSaveCartoName.GetComponentInChildren<InputField>().text = TruncateString(InputNameCartoTop.text, 20);
        uiDirectory.PanelSaveCartoName.SetActive(true);
    }

    public string TruncateString(string value, int maxLength)
    {
        // Null or empty input comes back unchanged; a 25-character name with maxLength 20 is cut
        // to its first 20 characters.
        if (string.IsNullOrEmpty(value)) return value;
        return value.Length <= maxLength ? value : value.Substring(0, maxLength);
    }

    void OnEnable()
    {
        // Reloading the current carto each time the editable panel becomes active shows whatever
        // was last saved or chosen.
        if (editable && AppState.Instance.CurrentCarto != null)
        {
            LoadCartoInGraph(AppState.Instance.CurrentCarto);
        }
    }

    /// <summary>
    /// Decides whether SaveCarto picks a free numbered name instead of the typed one. It returns
    /// true for an empty name, for the bare prefix "Entrainement " (13 characters including the
    /// trailing space) and for that prefix followed by an integer. A name shorter than 13
    /// characters, or with any other start, returns false.
    /// </summary>
    bool NameIsToBeNumbered(string name2check)
    {
        if (name2check == "" ||
            name2check == "Entrainement ")
        {
            Debug.Log("CM NameIsToBeNumbered : OK first if : <" + name2check + ">");
            return true;
        }

        // This guard keeps Substring(0, 13) below from throwing on short names.
        if (name2check.Length < 13)
        {
            Debug.Log("CM NameIsToBeNumbered : Not to be numbered : <" + name2check + ">");
            return false;
        }

        //check if the name begins by "Entrainement"
        if (name2check.Substring(0, 13) == "Entrainement ")
        {
            try
            {
                // Example: "Entrainement 7" leaves "7", which parses, so the result is true;
                // "Entrainement 7b" throws FormatException and falls through to false. A suffix
                // too large for an int raises OverflowException, which the general handler logs.
                string num = name2check.Substring(13, name2check.Length - 13);
                Debug.Log("CM NameIsToBeNumbered : sbstr : <" + num + ">");
                int ind = Int32.Parse(num);
                Debug.Log("CM NameIsToBeNumbered : parsing ok : " + ind);
                return true;
            }
            catch (FormatException fe)
            {
                Debug.Log("CM NameIsToBeNumbered : <" + name2check + "> : its suffix not an int or not parsable." +
                    "\n" + fe.Message);
            }
            catch (Exception e)
            {
                Debug.LogError("CM NameIsToBeNumbered Error : " + e);
            }
        }

        return false;
    }

    public void SaveCarto()
    {
        Debug.Log("CM SaveCarto 0 SaveCartoing...");
        // With no points nothing is built: the method only logs, clears the name field and leaves
        // AppState as it was.
        if (NumberOfPoint > 0)
        {
            #region
            CartoMoteur cartoParamed = new CartoMoteur();
            // Save stamp as local day/month/year hours:minutes:seconds text.
            cartoParamed.DateSave = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            cartoParamed.MaxDuration = MaxDuration;

            Debug.Log("CM SaveCarto 2 cartoParamed1...");

            // Unity object test: the branch runs when the name input exists; without it the carto
            // gets a fixed default name.
            if (uiDirectory.InputEditCartoSaveDiscardName) //if carto must be saved with a specific name
            {
                Debug.Log(gameObject.name + " : CM SaveCarto 2.5 panelExisted ...");
                if (!NameIsToBeNumbered(uiDirectory.InputEditCartoSaveDiscardName.text))
                {
                    Debug.Log("CM SaveCarto 2.6 if ...");
                    // A typed name that needs no numbering is used as it stands.
                    cartoParamed.NomCarto = uiDirectory.InputEditCartoSaveDiscardName.text;
                }
                else //cherche le nombre dans Entrainement + num :
                {

                    Debug.Log("CM SaveCarto 2.6 else ...");
                    // Numbered naming reads every saved carto and takes the smallest non-negative
                    // index not yet used. Example: saved "Entrainement 0", "Entrainement 1" and
                    // "Entrainement 3" give indices {0, 1, 3}, so the loop stops at 2 and the new
                    // name is "Entrainement 2".
                    List<CartoMoteur> allCarto = new List<CartoMoteur>();
                    allCarto = CartoLoadSaveManager.LoadSavedCartoFromXML();

                    int freeNumber = 0;
                    if (allCarto != null)
                    {
                        Dictionary<int, string> indices = new Dictionary<int, string>();
                        foreach (CartoMoteur c in allCarto)
                        {
                            // Contains matches the text anywhere in the name, but the index is
                            // always read from character 13 onward; names whose tail doesn't parse
                            // are skipped.
                            if (c.NomCarto.Contains("Entrainement "))
                            {
                                Debug.Log("CM SaveCarto --- found 1 Entrainement...");
                                try
                                {
                                    int ind = Int32.Parse(c.NomCarto.Substring(13, c.NomCarto.Length - 13));
                                    Debug.Log("CM SaveCarto found carto : ind : <" +
                                        ind + ">");

                                    // A second carto with the same index makes Add throw
                                    // ArgumentException; the general catch logs it and moves on,
                                    // and the index stays counted as used.
                                    indices.Add(ind, c.NomCarto);
                                }
                                catch (FormatException fe)
                                {
                                    Debug.LogWarning("CM SaveCarto : Could not parse, exception caught :\n" +
                                        fe.Message);
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    Debug.LogError("CM SaveCarto : Error while parsing :\n" +
                                       e.Message);
                                    continue;
                                }
                            }
                        }

                        // Linear search from 0 for the first unused index.
                        while (indices.ContainsKey(freeNumber))
                        {
                            freeNumber++;
                        }

                        cartoParamed.NomCarto = "Entrainement " + (freeNumber);
                        Debug.Log("CM SaveCarto SavingCartos.NomCarto : " + cartoParamed.NomCarto);
                    }
                    else
                    {
                        // When no saved list could be read, the name falls back to index 0.
                        cartoParamed.NomCarto = "Entrainement " + (freeNumber);
                        Debug.Log("CM SaveCarto ELSE SavingCartos.NomCarto : " + cartoParamed.NomCarto);

                    }
                }
            }
            else //set au nom par defaut :
            {
                Debug.Log("CM SaveCarto 2.5 name par defauted...");
                cartoParamed.NomCarto = "default Name";
            }

            // Zones are numbered from 1 in list order, and i serves both as ZoneNum and as the
            // 1-based index into ListTime, pairing each speed with its time.
            int i = 1;
            List<Zones> zonesList = new List<Zones>();
            foreach (float f in ListSpeed)
            {
                Zones zones = new Zones();
                zones.SpeedValue = f;
                zones.TimeValue = ListTime[i - 1];
                zones.ZoneNum = i;
                zonesList.Add(zones);
                i++;
            }
            // ZonesCarto must already be a list once CartoMoteur is constructed.
            cartoParamed.ZonesCarto.AddRange(zonesList);
            #endregion//--je creer mon nouveau carto
            

            // The new carto becomes current before it is shown and persisted, so panels reading
            // AppState get this version.
            AppState.Instance.CurrentCarto = cartoParamed;
            InputNameCartoTop.text = cartoParamed.NomCarto;
            TextNameCartoBottom.text = cartoParamed.NomCarto;

            //your carto is saved, reload it in the panel carto below :
            uiDirectory.PanelCartoDisplay.GetComponentInChildren<CartomoteurV2_V2>().MaxDuration = MaxDuration;
            // MaxDuration is copied to the display graph just before this, so the rescale factor
            // in its InstantiatePointOnGraph is 1 and the points keep their times there; its
            // CreateNewCarto also syncs its AncientDuration, so Update there doesn't rescale
            // again.
            uiDirectory.PanelCartoDisplay.GetComponentInChildren<CartomoteurV2_V2>().LoadCartoInGraph(AppState.Instance.CurrentCarto);
            Debug.Log("CM SaveCarto 6 panelCartoDisplay loaded...");

            // Written to storage last, after the in-memory state and the display are updated.
            CartoLoadSaveManager.savingDataForNextSession(cartoParamed);//new carto is here saved
            Debug.Log("CM SaveCarto 7 nextSessioned...");
        }
        else
        {
            Debug.Log("CM SaveCarto !!! NO POINTS");
        }

        // The name field is cleared on every call, points or not, so the next save starts from an
        // empty name, which NameIsToBeNumbered treats as a request for a numbered name.
        uiDirectory.InputEditCartoSaveDiscardName.text = "";
        Debug.Log("CM SaveCarto 8 SaveCartoed... : Name : " + AppState.Instance.CurrentCarto?.NomCarto);

    }

    /// <summary>
    /// Adds a saved zone as the new last point and selects it. The time is rescaled from the
    /// duration it was saved with to the current MaxDuration: saved duration 5000, MaxDuration
    /// 10000 and time 2500 give 5000. The spawn position is temporary; ValueSpeed and ValueTime
    /// below set the real one and create or resize the segment ending at this point.
    /// </summary>
    public void InstantiatePointOnGraph(float speed, float time, float MaxDurationSaved, int number, RectTransform graph)
    {
        GameObject point_Zone;
        point_Zone = Instantiate(PrefabPoint, new Vector3(graph.rect.width * (time * MaxDuration / MaxDurationSaved), (speed / MaxSpeed) * graph.rect.height, 0), graph.transform.rotation, graph.transform);
        // Parks the point at the right edge (x equal to the graph width, y 0) until the calls
        // below place it.
        point_Zone.GetComponent<RectTransform>().anchoredPosition = new Vector2(graph.rect.width, 0);

        ListPoint.Add(point_Zone);
        point_Zone.name = "Point_Zone_" + ListPoint.Count.ToString();
        // The label shows the zone number from the data, while PointNumber.Number is the list
        // position; the two match only when zones arrive in numbering order.
        point_Zone.GetComponentsInChildren<Text>()[0].text = "Z" + number.ToString();
        if (TextSelectedPoint)
            TextSelectedPoint.text = "Z" + number.ToString();
        NumberOfPoint = ListPoint.Count;
        // Selecting the new point makes RegulateSlider and the slider callbacks below work on it.
        SelectedPoint = ListPoint.Count;
        point_Zone.GetComponent<PointNumber>().Number = SelectedPoint;
        point_Zone.GetComponent<PointNumber>().CartoManager = this.GetComponent<CartomoteurV2_V2>();

        // The time and speed go into the lists before RegulateSlider, which reads ListTime for the
        // neighbours.
        ListTime.Add(time * MaxDuration / MaxDurationSaved);
        ListSpeed.Add(speed);

        // RegulateSlider runs before the slider values are set, so the time slider already spans
        // from the previous point's time to MaxDuration when the new time is assigned.
        RegulateSlider(SelectedPoint);
        SliderSpeed.value = speed;
        SliderTime.value = time * MaxDuration / MaxDurationSaved;

        // Setting a slider value fires its listener only when the value changes, and only after
        // Start has registered it; the explicit calls make sure the point is placed either way.
        ValueSpeed(SliderSpeed.value, SelectedPoint);
        ValueTime(SliderTime.value, SelectedPoint);
        AdjustAlignmentLine(SelectedPoint);
    }

    /// <summary>
    /// Add-button path: appends a point at the end of the time axis with speed 500, labels it with
    /// the next zone number and selects it. Example: with MaxSpeed 1200 and a graph 300 units tall,
    /// speed 500 sits 125 units up. The time slider then lets the user move it left, down to the
    /// previous point's time.
    /// </summary>
    public void InstantiateNewPointOnGraph()
    {
        GameObject point_Zone;
        point_Zone = Instantiate(PrefabPoint, new Vector3(GraphBoundaries.rect.width, 0 * GraphBoundaries.rect.height, 0), GraphBoundaries.transform.rotation, GraphBoundaries.transform);
        point_Zone.GetComponent<RectTransform>().anchoredPosition = new Vector2(GraphBoundaries.rect.width, 0);
        Debug.Log(GraphBoundaries.rect.height);


        print("InstantiateNexPointOnGraph : " + point_Zone.name);
        ListPoint.Add(point_Zone);
        point_Zone.name = "Point_Zone_" + ListPoint.Count.ToString();
        point_Zone.GetComponentsInChildren<Text>()[0].text = "Z" + ListPoint.Count.ToString();
        if (TextSelectedPoint)
            TextSelectedPoint.text = "Z" + ListPoint.Count.ToString();
        NumberOfPoint = ListPoint.Count;
        SelectedPoint = ListPoint.Count;
        point_Zone.GetComponent<PointNumber>().Number = SelectedPoint;
        point_Zone.GetComponent<PointNumber>().CartoManager = this.GetComponent<CartomoteurV2_V2>();
        Debug.Log(MaxDuration);
        // Stored before RegulateSlider so the range it computes includes this point as the last
        // one.
        ListTime.Add(MaxDuration);
        ListSpeed.Add(500);

        RegulateSlider(SelectedPoint);
        SliderSpeed.value = 500;
        SliderTime.value = MaxDuration;

        ValueSpeed(SliderSpeed.value, SelectedPoint);
        ValueTime(SliderTime.value, SelectedPoint);
        AdjustAlignmentLine(SelectedPoint);
    }

    public void SuppressOne(int Select)
    {
        // Deletes point Select together with its incoming segment, speed and time, then renumbers
        // the later points. The three branches cover the first point, the last point and a point
        // in between; when only one point remains none of them applies and nothing is removed.
        if (Select == 1 && ListPoint.Count > 1)
        {
            Destroy(ListPoint[Select - 1]);//detruire point à delete
            Destroy(ListOfLine[Select - 1]);//detruire line correspondant
            ListSpeed.RemoveAt(Select - 1); //detruire speed
            ListTime.RemoveAt(Select - 1);  //detruire time
            ListPoint.RemoveAt(Select - 1); //retirer a la liste
            ListOfLine.RemoveAt(Select - 1);//retirer a la liste
            // Every remaining point came after the removed first one, so all numbers drop by one
            // and each point's incoming segment is redrawn; the new first segment starts again
            // from the origin.
            foreach (GameObject go in ListPoint)
            {
                go.GetComponent<PointNumber>().Number = go.GetComponent<PointNumber>().Number - 1;//-1 tous les Points number sup
                AdjustAlignmentLine(go.GetComponent<PointNumber>().Number);
                go.GetComponentInChildren<Text>().text = "Z" + go.GetComponent<PointNumber>().Number.ToString();
            }
            SliderSpeed.value = ListSpeed[Select - 1];
            SliderTime.value = ListTime[Select - 1];
            RegulateSlider(SelectedPoint);
        }
        if (Select == ListPoint.Count && ListPoint.Count > 1)
        {
            // No point followed the removed last one, so nothing needs renumbering.
            Destroy(ListPoint[Select - 1]);//detruire point à delete
            Destroy(ListOfLine[Select - 1]);//detruire line correspondant
            ListSpeed.RemoveAt(Select - 1); //detruire speed
            ListTime.RemoveAt(Select - 1);  //detruire time
            ListPoint.RemoveAt(Select - 1); //retirer a la liste
            ListOfLine.RemoveAt(Select - 1);//retirer a la liste
            ListPoint[Select - 2].GetComponent<PointNumber>().selectedPoint();
        }
        if (Select > 1 && Select < ListPoint.Count)
        {
            Destroy(ListPoint[Select - 1]);//detruire point à delete
            Destroy(ListOfLine[Select - 1]);//detruire line correspondant
            ListSpeed.RemoveAt(Select - 1); //detruire speed
            ListTime.RemoveAt(Select - 1);  //detruire time
            ListPoint.RemoveAt(Select - 1); //retirer a la liste
            ListOfLine.RemoveAt(Select - 1);//retirer a la liste
            foreach (GameObject go in ListPoint)
            {
                // Only points after the removed one shift down: removing Z3 of five renames Z4 and
                // Z5 to Z3 and Z4.
                if (go.GetComponent<PointNumber>().Number > Select)
                {
                    go.GetComponent<PointNumber>().Number = go.GetComponent<PointNumber>().Number - 1;//-1 tous les Points number sup
                    AdjustAlignmentLine(go.GetComponent<PointNumber>().Number);
                    go.GetComponentInChildren<Text>().text = "Z" + go.GetComponent<PointNumber>().Number.ToString();
                }
            }
            // The sliders now show the values of the point that moved into the removed slot.
            SliderSpeed.value = ListSpeed[Select - 1];
            SliderTime.value = ListTime[Select - 1];
        }
        // The final refresh works on SelectedPoint, not on Select.
        NumberOfPoint = ListPoint.Count;
        RegulateSlider(SelectedPoint);
        ValueSpeed(SliderSpeed.value, SelectedPoint);
        ValueTime(SliderTime.value, SelectedPoint);
        AdjustAlignmentLine(SelectedPoint);
    }

    public void AdjustAlignmentLine(int SelectOne)
    {
        // Redraws the segment ending at point SelectOne and, when a later point exists, the one
        // leaving it. Segment i-1 starts at point i-1, or at OriginOfGraph for point 1, and is as
        // long as the distance between its two ends. Its pivot sits at the left-middle edge so it
        // extends from its start, and it is rotated by the atan2 angle in degrees: a rise of 100
        // over a run of 100 gives 45 degrees.
        float Angle = 0;
        if (SelectOne == 1)//alignement de premiere line
        {
            if (ListPoint.Count > 1)//ajust line 1 + 1er creation line 2
            {
                float line_Zone_One;
                line_Zone_One = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - OriginOfGraph.GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - OriginOfGraph.GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_One, WidthLine);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = OriginOfGraph.transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - OriginOfGraph.transform.position.y, ListPoint[SelectOne - 1].transform.position.x - OriginOfGraph.transform.position.x) * 180 / Mathf.PI;
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);


                float line_Zone_Tow;
                line_Zone_Tow = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne].GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_Tow, WidthLine);
                ListOfLine[SelectOne].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne].GetComponent<RectTransform>().position = ListPoint[SelectOne - 1].transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne].transform.position.y - ListPoint[SelectOne - 1].transform.position.y, ListPoint[SelectOne].transform.position.x - ListPoint[SelectOne - 1].transform.position.x) * 180 / Mathf.PI;
                ListOfLine[SelectOne].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);
            }
            else if (ListOfLine.Count < 1)//instantiation 1er line si n'existe pas
            {
                float line_Zone_One;
                line_Zone_One = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - OriginOfGraph.GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - OriginOfGraph.GetComponent<RectTransform>().localPosition.y, 2));
                GameObject line_Zone;
                line_Zone = Instantiate(PrefabLine, ContainerGraphLine.transform);
                line_Zone.GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_One, WidthLine);
                line_Zone.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                line_Zone.GetComponent<RectTransform>().position = OriginOfGraph.transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - OriginOfGraph.transform.position.y, ListPoint[SelectOne - 1].transform.position.x - OriginOfGraph.transform.position.x) * 180 / Mathf.PI;
                line_Zone.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);
                ListOfLine.Add(line_Zone);
            }
            else
            {
                float line_Zone_One;
                line_Zone_One = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - OriginOfGraph.GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - OriginOfGraph.GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_One, WidthLine);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = OriginOfGraph.transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - OriginOfGraph.transform.position.y, ListPoint[SelectOne - 1].transform.position.x - OriginOfGraph.transform.position.x) * 180 / Mathf.PI;
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);
            }
        }
        else
        {
            // Point with a successor: both the incoming segment from the previous point and the
            // outgoing one to the next point are redrawn.
            if (ListPoint.Count > SelectOne)
            {
                float line_Zone_One;
                line_Zone_One = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_One, WidthLine);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = ListPoint[SelectOne - 2].transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - ListPoint[SelectOne - 2].transform.position.y, ListPoint[SelectOne - 1].transform.position.x - ListPoint[SelectOne - 2].transform.position.x) * 180 / Mathf.PI;
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);

                float line_Zone_Tow;
                line_Zone_Tow = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne].GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_Tow, WidthLine);
                ListOfLine[SelectOne].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne].GetComponent<RectTransform>().position = ListPoint[SelectOne - 1].transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne].transform.position.y - ListPoint[SelectOne - 1].transform.position.y, ListPoint[SelectOne].transform.position.x - ListPoint[SelectOne - 1].transform.position.x) * 180 / Mathf.PI;
                ListOfLine[SelectOne].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);
            }
            else if (ListOfLine.Count < SelectOne)
            {
                // Last point with no segment yet: a new one is created from the previous point and
                // appended.
                float line_Zone_One;
                line_Zone_One = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.y, 2));
                GameObject line_Zone;
                line_Zone = Instantiate(PrefabLine, ContainerGraphLine.transform);
                line_Zone.GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_One, WidthLine);
                line_Zone.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                line_Zone.GetComponent<RectTransform>().position = ListPoint[SelectOne - 2].transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - ListPoint[SelectOne - 2].transform.position.y, ListPoint[SelectOne - 1].transform.position.x - ListPoint[SelectOne - 2].transform.position.x) * 180 / Mathf.PI;
                line_Zone.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);
                ListOfLine.Add(line_Zone);
            }
            else
            {
                float line_Zone_One;
                // Last point whose segment already exists: only the incoming segment is redrawn.
                line_Zone_One = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(line_Zone_One, WidthLine);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = ListPoint[SelectOne - 2].transform.position;
                Angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - ListPoint[SelectOne - 2].transform.position.y, ListPoint[SelectOne - 1].transform.position.x - ListPoint[SelectOne - 2].transform.position.x) * 180 / Mathf.PI;
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, Angle);
            }
        }
    }

    public void DragPoint(int Select)//drag point pas active
    {
        if (!NewCarto)
        {
            // Raycasts the UI at the mouse position and only logs the names of the objects hit;
            // nothing is moved.
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);

            if (0 != results.Count)
            {
                foreach (RaycastResult result in results)
                {
                    Debug.Log("raycast test: " + result.gameObject.name);
                }
            }
        }
    }

    public void ValueSpeed(float value, int Select)//quand slider vitesse change
    {
        // Moves the point vertically to speed/MaxSpeed of the graph height, stores the speed and
        // shows it divided by 100. It then redraws the point's segments and rebuilds
        // BleManage.SpeedList from every speed, not just this one.
        if (!NewCarto)
        {
            ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select - 1].transform.localPosition.x, GraphBoundaries.rect.height * (value / MaxSpeed));
            ListSpeed[Select - 1] = value;
            InputSpeed.text = (value / 100).ToString();

            AdjustAlignmentLine(Select);
            BleManage.SpeedList.Clear();

            foreach (float speed in ListSpeed)
            {
                // The float is truncated to int and only its two low bytes are sent, high byte
                // first: on a little-endian platform GetBytes puts the low byte at index 0.
                // Example: 500 is 0x01F4 and is sent as 0x01, 0xF4.
                int temp = (int)speed;
                BleManage.SpeedList.Add(BitConverter.GetBytes(temp)[1]);
                BleManage.SpeedList.Add(BitConverter.GetBytes(temp)[0]);
            }
        }
    }


    public void RegulateSlider(int Select)//regulation du slider de temps afin qu'il n'y ai pas superposition des points (zone physique)
    {
        // Confines the time slider to the interval between the neighbouring points so a point
        // can't pass them. The interval runs from the previous point's time (0 for the first
        // point) to the next point's time (MaxDuration for the last). The slider is resized to
        // that share of the graph width and centred on it, and the two boundary overlays cover
        // what lies outside.
        float Time_previous;
        float Time_follow;

        Pris = true;
        if (Select > 1)
        {
            Time_previous = ListTime[Select - 2];
        }
        else
        {
            Time_previous = 0;
        }

        if (Select < ListTime.Count)
        {
            Time_follow = ListTime[Select];
        }
        else
        {
            Time_follow = MaxDuration;
        }

        // Example: width 1000, MaxDuration 5000 and neighbours at 1000 and 3000 give a range of
        // 2000, a slider 400 wide and a centre at x = 200 + 200 - 500 = -100; the left overlay is
        // 200 wide and the right one 400.
        float RangeDelta = Time_follow - Time_previous;
        SliderTime.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width * (RangeDelta / MaxDuration), SliderTime.gameObject.GetComponent<RectTransform>().sizeDelta.y);
        SliderTime.maxValue = Time_follow;
        SliderTime.minValue = Time_previous;



        // When the interval's midpoint lies in the second half of the duration, the slider moves
        // to the height of OriginForSliders; otherwise it keeps its current height.
        if (Time_previous + (RangeDelta / 2) >= MaxDuration / 2)
        {
            SliderTime.gameObject.transform.localPosition = new Vector3(GraphBoundaries.rect.width * (RangeDelta / MaxDuration) / 2 + GraphBoundaries.rect.width * (Time_previous / MaxDuration) - GraphBoundaries.rect.width / 2, OriginForSliders.transform.localPosition.y);
        }
        else
        {
            SliderTime.gameObject.transform.localPosition = new Vector3(GraphBoundaries.rect.width * (RangeDelta / MaxDuration) / 2 + GraphBoundaries.rect.width * (Time_previous / MaxDuration) - GraphBoundaries.rect.width / 2, SliderTime.transform.localPosition.y);
        }

        // All three branches size the overlays the same way; the ends of the axis come from
        // Time_previous being 0 and Time_follow being MaxDuration.
        if (Select == 1)//limitation des deplacement du slider temps + 1er
        {
            BoundaryLeft.SetActive(true);
            BoundaryRight.SetActive(true);
            BoundaryRight.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width * (MaxDuration - Time_follow) / MaxDuration, GraphBoundaries.rect.height);
            BoundaryLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width * Time_previous / MaxDuration, GraphBoundaries.rect.height);
        }
        else if (Select == ListPoint.Count && Select != 1)//si le dernier element
        {
            BoundaryLeft.SetActive(true);
            BoundaryRight.SetActive(true);
            BoundaryRight.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width * (MaxDuration - Time_follow) / MaxDuration, GraphBoundaries.rect.height);
            BoundaryLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width * Time_previous / MaxDuration, GraphBoundaries.rect.height);
        }
        else//point entre le dernier et le premier
        {
            BoundaryLeft.SetActive(true);
            BoundaryRight.SetActive(true);
            BoundaryRight.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width * (MaxDuration - Time_follow) / MaxDuration, GraphBoundaries.rect.height);
            BoundaryLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(GraphBoundaries.rect.width * Time_previous / MaxDuration, GraphBoundaries.rect.height);
        }
    }


    public void ValueTime(float value, int Select)//quand slider temps change
    {
        // Moves the point horizontally to value/MaxDuration of the graph width, clamped between
        // its neighbours' x positions, and stores the raw value in ListTime even when the position
        // was clamped. The four branches cover a middle point, the first of several points, the
        // last of several points and a lone point.
        if (!NewCarto)
        {
            if (ListPoint.Count > Select && Select > 1)//positionnement relatif au autre points
            {
                // Example: width 1000, MaxDuration 5000 and value 2500 give x 500; if the previous
                // point sits at x 600, the point is held at 600.
                if (GraphBoundaries.rect.width * (value / MaxDuration) >= ListPoint[Select - 2].transform.localPosition.x && GraphBoundaries.rect.width * (value / MaxDuration) <= ListPoint[Select].transform.localPosition.x)
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(GraphBoundaries.rect.width * (value / MaxDuration), ListPoint[Select - 1].transform.localPosition.y);
                }
                else if (GraphBoundaries.rect.width * (value / MaxDuration) <= ListPoint[Select - 2].transform.localPosition.x)
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select - 2].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                }
                else if (GraphBoundaries.rect.width * (value / MaxDuration) >= ListPoint[Select].transform.localPosition.x)
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                }
                ListTime[Select - 1] = value;
            }

            else if (ListPoint.Count > Select && Select == 1)//premier point par rapport aux autres
            {
                if (GraphBoundaries.rect.width * (value / MaxDuration) <= ListPoint[Select].transform.localPosition.x)
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(GraphBoundaries.rect.width * (value / MaxDuration), ListPoint[Select - 1].transform.localPosition.y);
                }
                else
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                }
                ListTime[Select - 1] = value;
            }
            else if (ListPoint.Count == Select && Select != 1)//par rapports aux autres
            {
                if (GraphBoundaries.rect.width * (value / MaxDuration) >= ListPoint[Select - 2].transform.localPosition.x)
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(GraphBoundaries.rect.width * (value / MaxDuration), ListPoint[Select - 1].transform.localPosition.y);
                }
                else
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select - 2].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                }
                ListTime[Select - 1] = value;
            }
            else if (ListPoint.Count == Select && Select == 1)//nombre de points egal 1
            {
                ListPoint[Select - 1].transform.localPosition = new Vector3(GraphBoundaries.rect.width * (value / MaxDuration), ListPoint[Select - 1].transform.localPosition.y);
                ListTime[Select - 1] = value;
            }

            // Shown in seconds, so 2500 becomes 2.5.
            InputTime.text = (value / 1000).ToString();

            // TimeList is rebuilt as the gap from each zone's time to the one before it, two bytes
            // each, high byte first like the speeds. Example: times 1000, 2500 and 5000 are sent
            // as 1000, 1500 and 2500. A time of 0 is sent as 1 minus the previous time, so a first
            // point at 0 is sent as 1.
            BleManage.TimeList.Clear();
            int ancTime = 0;
            foreach (float timeL in ListTime)
            {
                int temp = (int)timeL;
                if (temp == 0)
                {
                    BleManage.TimeList.Add(BitConverter.GetBytes((1 - ancTime))[1]);
                    BleManage.TimeList.Add(BitConverter.GetBytes((1 - ancTime))[0]);
                    ancTime = temp;
                }
                else
                {
                    BleManage.TimeList.Add(BitConverter.GetBytes(temp - ancTime)[1]);
                    BleManage.TimeList.Add(BitConverter.GetBytes(temp - ancTime)[0]);
                    ancTime = temp;
                }
            }

            // Segments are redrawn after the point has its final position.
            AdjustAlignmentLine(Select);
        }
    }

    //---------------- Manual Carto ----------------\\

    public void ButtonPrecedent() //bouton change le point selectionner pour le SCRIPT, si exsitant
    {
        // Moves the selection one point back when there is one; setting the slider values fires
        // their listeners, which read the new SelectedPoint. RegulateSlider runs in every case,
        // refitting the time slider to the selection.
        if (SelectedPoint - 1 > 0)
        {
            SelectedPoint = SelectedPoint - 1;
            SliderSpeed.value = ListSpeed[SelectedPoint - 1];
            SliderTime.value = ListTime[SelectedPoint - 1];
            if (TextSelectedPoint)
                TextSelectedPoint.text = "Z" + SelectedPoint;
        }
        RegulateSlider(SelectedPoint);
    }
    public void ButtonNext()//bouton change le point selectionner, si exsitant
    {
        // Same as ButtonPrecedent in the other direction, stopping at the last point.
        if (SelectedPoint + 1 <= ListPoint.Count)
        {
            SelectedPoint = SelectedPoint + 1;
            SliderSpeed.value = ListSpeed[SelectedPoint - 1];
            SliderTime.value = ListTime[SelectedPoint - 1];
            if (TextSelectedPoint)
                TextSelectedPoint.text = "Z" + SelectedPoint;
        }
        RegulateSlider(SelectedPoint);
    }

    void Start()
    {
        // Start runs after the first OnEnable, so an editable panel may already hold a loaded
        // carto when the controls are wired here.
        if (editable)
            print("STARTED EDITABLE GRAPH CARTO PANEL...");
        HidePanelsDependingOnEditableState();


        // Taking MaxSpeed from the slider keeps the vertical scale and the slider range equal.
        MaxSpeed = (int)SliderSpeed.maxValue;

        // Each listener reads SelectedPoint when it fires, so it acts on the current selection and
        // not on the one at Start.
        ButtonDeletePoint.onClick.AddListener(() => { SuppressOne(SelectedPoint); });
        ButtonPreviousPoint.onClick.AddListener(() => { ButtonPrecedent(); });
        ButtonNextPoint.onClick.AddListener(() => { ButtonNext(); });
        ButtonAddPoint.onClick.AddListener(() => { InstantiateNewPointOnGraph(); });
        SliderSpeed.onValueChanged.AddListener((value) => { ValueSpeed(value, SelectedPoint); });
        SliderTime.onValueChanged.AddListener((value) => { ValueTime(value, SelectedPoint); });
        InputSpeed.onEndEdit.AddListener((value) => { InputChangeValueSpeed(value, SelectedPoint); });
        InputTime.onEndEdit.AddListener((value) => { InputChangeValueTime(value, SelectedPoint); });  

        
    }

    public void LockEdit(bool value)
    {
        // false unlocks editing: the edit controls and overlays are shown, the points become
        // clickable, and race launch and the save-and-send toggle are disabled. true locks the
        // graph only when it has points, hiding those controls and switching the toggle on; with
        // no points it shows the no-point alert and changes nothing else.
        if (!value)
        {
            FondArrowBleu.SetActive(false);
            BoundaryLeft.SetActive(true);
            BoundaryRight.SetActive(true);
            ButtonCartoLaunchRace.interactable = false;

            if (ListPoint.Count > 0)
            {
                foreach (GameObject cartoListPoint in ListPoint) //active les boutons des points
                {
                    cartoListPoint.GetComponent<Button>().enabled = true;
                }
            }

            PanelEditableButtons.SetActive(true);
            SliderSpeed.gameObject.SetActive(true);
            SliderTime.gameObject.SetActive(true);
            InputSpeed.gameObject.SetActive(true);
            InputTime.gameObject.SetActive(true);
            ToggleSaveAndSendToMotor.interactable = false;
        }
        else
        {
            if (NumberOfPoint > 0)
            {
                FondArrowBleu.SetActive(true);
                BoundaryLeft.SetActive(false);
                BoundaryRight.SetActive(false);

                if (ListPoint.Count > 0)
                { //only for reading, no edition, no selection
                    foreach (GameObject cartoListPoint in ListPoint) //desactive les boutons des points
                    {
                        cartoListPoint.GetComponent<Button>().enabled = false;
                    }
                }

                PanelEditableButtons.SetActive(false);
                SliderSpeed.gameObject.SetActive(false);
                SliderTime.gameObject.SetActive(false);
                InputSpeed.gameObject.SetActive(false);
                InputTime.gameObject.SetActive(false);
                ToggleSaveAndSendToMotor.interactable = true;
                ToggleSaveAndSendToMotor.isOn = true;
            }
            else
            {
                uiDirectory.PanelAlertNoPoint.SetActive(true);
            }
        }
    }
    void InputChangeValueSpeed(string Value, int Select)
    {
        // The typed speed is in hundreds of slider units, so 5 becomes 500. MaxSpeed / 100 is
        // integer division, so 1200 gives a cap of 12; a larger entry is clamped to the cap and
        // the slider set to MaxSpeed, which reaches ValueSpeed through the slider listener.
        if (float.Parse(Value) > MaxSpeed / 100)
        {
            InputSpeed.text = (MaxSpeed / 100).ToString();
            SliderSpeed.value = MaxSpeed;
        }
        else
        {
            SliderSpeed.value = float.Parse(Value) * 100;
        }
    }
    void InputChangeValueTime(string Value, int Select)
    {
        // The typed time is in seconds and is clamped to the slider's current range, which
        // RegulateSlider set from the neighbours' times: with a range of 1000 to 3000, typing 4
        // gives 3 and a slider value of 3000, and typing 2 gives 2000.
        if (float.Parse(Value) > SliderTime.maxValue / 1000)
        {
            InputTime.text = (SliderTime.maxValue / 1000).ToString();
            SliderTime.value = SliderTime.maxValue;
        }
        else if (float.Parse(Value) < SliderTime.minValue / 1000)
        {
            InputTime.text = (SliderTime.minValue / 1000).ToString();
            SliderTime.value = SliderTime.minValue;
        }
        else
        {
            SliderTime.value = float.Parse(Value) * 1000;
        }
    }

    public void AdjustAllForNewDuration()
    {
        // Rescales every stored time by MaxDuration / AncientDuration, rounded to whole
        // milliseconds: 1234 going from 5000 to 10000 becomes 2468. The times are written back to
        // ListTime, and the time slider's range is refitted through RegulateSlider.
        print("AdjustAllForNewDuration called on " + gameObject.name);
        int c = 0;
        print("ListTime count : " + ListTime.Count);
        List<float> tempList = new List<float>();
        foreach (float time in ListTime)
        {
            tempList.Add(Mathf.Round(time / AncientDuration * MaxDuration));
            Debug.Log("element n°" + c + ": " + tempList[c]);
            c++;
        }
        // Results are gathered in a separate list first, because assigning into a List while a
        // foreach walks it throws.
        ListTime.Clear();
        foreach (float time in tempList) //tried to modify it directly in the list but not working
        {
            Debug.Log(gameObject.name + " adding time [" + ListTime.Count + "] : " + time);
            ListTime.Add(time);

        }

        // The slider's maximum becomes the larger of the two durations before RegulateSlider
        // narrows it again for the selected point.
        if (MaxDuration > AncientDuration)
        {
            SliderTime.maxValue = MaxDuration;
        }
        else
        {
            SliderTime.maxValue = AncientDuration;
        }

        RegulateSlider(SelectedPoint);
        print("BEFORE :: ancient duration : " + AncientDuration + " // max duration : " + MaxDuration);
        // Updated last so that Update stops calling this method once the rescale is done.
        AncientDuration = MaxDuration;
        print("AFTER ::: ancient duration : " + AncientDuration + " // max duration : " + MaxDuration);
    }

    public void EnvoieOK()
    {
        
    }

    private void Update()
    {
        // Polling means that setting MaxDuration from anywhere triggers the rescale on the next
        // frame.
        if (AncientDuration != MaxDuration)
        {
            AdjustAllForNewDuration();
        }
    }

}
