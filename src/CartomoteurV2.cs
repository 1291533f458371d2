/*
 * Edits a curve of speed over time on a UI graph, keeps it in step with a Bluetooth manager, and
 * saves and loads it as a CartoMoteur. Each point is held at the same index in four parallel
 * lists: its marker in ListPoint, the segment drawn into it in ListOfLine, its time in
 * milliseconds in ListTime, and its speed in ListSpeed. Point numbers such as SelectedPoint count
 * from 1, so point k lives at list index k-1. Slider and input events call ValueSpeed and
 * ValueTime for the selected point. These move the marker, store the value, redraw the adjoining
 * segments through AdjustAlignmentLine and rebuild the byte lists on BleManage. RegulateSlider
 * confines the time slider to the gap between the selected point's neighbours, and Update rescales
 * every time whenever MaxDuration is changed from outside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using DG.Tweening;
using System;

public class CartomoteurV2 : MonoBehaviour
{
    public UIDirectory uiDirectory;

    public GameObject MenuCarto;

    public GameObject PanelBase;
    public GameObject PanelMenuScroll;

    public RectTransform ContainerGraph;
    public GameObject ContainerGraphLine;
    public GameObject PrefabPoint;
    public GameObject PrefabLine;

    public GameObject OriginOfGraph;

    /// <summary>
    /// Holds the duration that the values in ListTime are currently scaled to. Update compares it
    /// with MaxDuration each frame and calls AdjustAllForNewDuration when they differ.
    /// </summary>
    public int AncientDuration = 5000;//Duration by default
    /// <summary>
    /// It is the divisor that turns milliseconds into graph x positions in RegulateSlider and
    /// ValueTime, and into rescaling factors when points are loaded.
    /// </summary>
    public int MaxDuration = 5000;// value not to be set at 0, for exemple 5000 (5sec)
    public ManagerCourse ManagerCourse;
    public GameObject ToggleLocker;
    public GameObject GoToLaunchCourses;
    public Bluetooth_Manager BleManage;

    /// <summary>
    /// Markers of the points in time order. A marker's PointNumber.Number holds its 1-based
    /// position in this list.
    /// </summary>
    public List<GameObject> ListPoint = new List<GameObject>();
    /// <summary>
    /// ListOfLine[i] is the segment ending at point i+1. It starts at OriginOfGraph for i = 0 and
    /// at the previous point otherwise, so it normally has as many entries as ListPoint.
    /// </summary>
    public List<GameObject> ListOfLine = new List<GameObject>();

    /// <summary>
    /// Times in milliseconds. ValueTimeInput shows them divided by 1000, so 2500 is shown as 2.5.
    /// </summary>
    public List<float> ListTime = new List<float>();
    /// <summary>
    /// Speeds in slider units. ValueSpeedInput shows them divided by 100, so 600 is shown as 6.
    /// </summary>
    public List<float> ListSpeed = new List<float>();

    public Slider TimeSlider;
    public Slider SpeedSlider;

    /// <summary>
    /// Start overwrites this with SpeedSlider.maxValue, so the vertical scale of the graph always
    /// matches the slider's range.
    /// </summary>
    public int MaxSpeed = 1200;
    /// <summary>
    /// 1-based number of the point being edited. It is 0 after CreateNewCarto, when no point is
    /// selected.
    /// </summary>
    public int SelectedPoint = 0;
    public int NumberOfPoint = 0;
    public Button PrecedentButton;
    public Button NextButton;
    public Button TrashButton;
    public Button AddButton;

    public InputField ValueTimeInput;
    public InputField ValueSpeedInput;

    public GameObject ConfigButtonGroup;

    /// <summary>
    /// Thickness given to every segment, as the height of its sizeDelta.
    /// </summary>
    private float WidthLine = 1.75f;

    public GameObject RectangleLeft;
    public GameObject RectangleRight;
    public GameObject FondArrowBleu;
    public Text IndicatorSelected;

    private bool NewlyCreated = false;
    public bool Pris = false;
    /// <summary>
    /// While true, ValueSpeed, ValueTime and DragPoint return at once. CreateNewCarto sets it
    /// during a reset, because resetting slider values fires their listeners while SelectedPoint is
    /// 0, and those listeners would otherwise index ListPoint[-1].
    /// </summary>
    public bool NewCarto;


    public Toggle TransmitToggle;

    public GameObject PanelNoPoint;

    public InputField NameCarto;
    public SavingCarto CartoLoadSaveManager;
    public GameObject PanelLoadingCarto;
    public GameObject ArrowIndicCarto;

    public GameObject TextIndicCarto;

    public Camera CameraVision;
    // Start is called before the first frame update
    void Start()
    {
        // Start wires the buttons, sliders, input fields and the lock toggle to this component's
        // methods. Every listener reads SelectedPoint when the event fires, not when it is
        // registered, so each event always acts on the point selected at that moment.
        MaxSpeed = (int)SpeedSlider.maxValue;
        TrashButton.onClick.AddListener((delegate
        {
            SuppressOne(SelectedPoint);
        }));
        PrecedentButton.onClick.AddListener((delegate
        {
            ButtonPrecedent();
        }));
        NextButton.onClick.AddListener((delegate
        {
            ButtonNext();
        }));
        SpeedSlider.onValueChanged.AddListener((value =>
        {
            ValueSpeed(value, SelectedPoint);
        }));
        TimeSlider.onValueChanged.AddListener((value =>
        {
            ValueTime(value, SelectedPoint);
        }));
        ValueSpeedInput.onEndEdit.AddListener((value =>
        {
            InputChangeValueSpeed(value, SelectedPoint);
        }));
        ValueTimeInput.onEndEdit.AddListener((value =>
        {
            InputChangeValueTime(value, SelectedPoint);
        }));
        ToggleLocker.GetComponent<Toggle>().onValueChanged.AddListener((value =>
        {
            LockEdit(value);
        }));
    }

    /// <summary>
    /// Clears the graph back to an empty, unlocked curve. Every point and segment is destroyed and
    /// removed from the four lists, and the sliders and inputs are reset to 0.
    /// </summary>
    public void CreateNewCarto()
    {
        if (!MenuCarto.activeSelf)
        {
            MenuCarto.SetActive(true);
        }
        NewCarto = true;
        // The loop walks backwards from the last point, so every RemoveAt(i - 1) removes the
        // current last entry and the lower indexes stay valid. It expects ListOfLine to hold at
        // least NumberOfPoint segments.
        for (int i = NumberOfPoint; i > 0; i--)
        {
            Debug.Log(i);
            {
                Destroy(ListOfLine[i - 1]);
                Destroy(ListPoint[i - 1]);
                ListPoint.RemoveAt(i - 1);
                ListOfLine.RemoveAt(i - 1);
                ListSpeed.RemoveAt(i - 1);
                ListTime.RemoveAt(i - 1);
            }
        }
        RectangleLeft.SetActive(false);
        RectangleRight.SetActive(false);
        // Turning the lock off puts the editor back into editing mode through the LockEdit
        // listener.
        ToggleLocker.GetComponent<Toggle>().isOn = false;
        SelectedPoint = 0;
        NumberOfPoint = 0;
        // The slider range spans the whole duration until a point is selected and RegulateSlider
        // sets a real interval.
        TimeSlider.maxValue = MaxDuration;
        TimeSlider.minValue = 0;
        TimeSlider.value = 0;
        // Centres the full-width time slider on the graph, at the same height as FondArrowBleu.
        TimeSlider.gameObject.transform.localPosition = new Vector3(0, FondArrowBleu.transform.localPosition.y);
        TimeSlider.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(ContainerGraph.rect.width, TimeSlider.gameObject.GetComponent<RectTransform>().sizeDelta.y);
        SpeedSlider.value = 0;
        ValueTimeInput.text = (0).ToString();
        ValueSpeedInput.text = (0).ToString();
        // Syncing AncientDuration here stops Update from rescaling the now empty list on the next
        // frame.
        AncientDuration = MaxDuration;

        NewCarto = false;
    }

    /// <summary>
    /// Rebuilds the graph from a saved curve. Its times are rescaled from the curve's own
    /// MaxDuration to the current one: for example, 4000 ms saved under 8000 becomes 2500 ms when
    /// MaxDuration is 5000.
    /// </summary>
    public void LoadCartoInGraph(CartoMoteur carto2Load)
    {
        CreateNewCarto();
        foreach (Zones PointZoneCarto in carto2Load.ZonesCarto)
        {
            InstantiatePointOnEditGraph(PointZoneCarto.SpeedValue, PointZoneCarto.TimeValue, carto2Load.MaxDuration, PointZoneCarto.ZoneNum);
        }

        ArrowIndicCarto.SetActive(false);
        TextIndicCarto.SetActive(false);
        // CreateNewCarto left the toggle off, so switching it on fires LockEdit(true). That locks
        // the loaded curve for transmission, or shows PanelNoPoint if nothing was loaded.
        ToggleLocker.GetComponent<Toggle>().isOn = true;

    }

    /// <summary>
    /// Does the same as LoadCartoInGraph, but from a bare list of zones and a duration, and it
    /// first brings the editing panels back and hides the loading panel.
    /// </summary>
    public void ChargeCarto(List<Zones>PointZones, float MaxDurationSave)
    {
        PanelMenuScroll.SetActive(true);
        PanelBase.SetActive(true);
        PanelLoadingCarto.SetActive(false);
        CreateNewCarto();
        foreach (Zones PointZoneCarto in PointZones)
        {
            InstantiatePointOnEditGraph(PointZoneCarto.SpeedValue, PointZoneCarto.TimeValue, MaxDurationSave, PointZoneCarto.ZoneNum);
        }

        ArrowIndicCarto.SetActive(false);
        TextIndicCarto.SetActive(false);
        ToggleLocker.GetComponent<Toggle>().isOn = true;

    }

    /// <summary>
    /// Builds a CartoMoteur from the current points, makes it AppState's current curve and hands it
    /// to CartoLoadSaveManager. With no points it only logs. The name field is cleared in both
    /// cases.
    /// </summary>
    public void SaveCarto()
    {
        if (NumberOfPoint != 0)
        {
            CartoMoteur cm = new CartoMoteur();
            cm.DateSave = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            cm.MaxDuration = MaxDuration;
            if (NameCarto != null)
            {
                if (NameCarto.text != "")
                {
                    cm.NomCarto = NameCarto.text;
                }
                else
                {
                    // With no name typed, the curve gets "Entrainement " followed by the smallest
                    // non-negative number not already used by a saved curve. For example, saved
                    // names ending in 0, 1 and 3 give "Entrainement 2". When the saved list comes
                    // back null, the number is 0.
                    List<CartoMoteur> ListCarto2Compare = new List<CartoMoteur>();
                    ListCarto2Compare = CartoLoadSaveManager.LoadSavedCartoFromXML();
                    int i = 0;
                    if (ListCarto2Compare != null)
                    {
                        Dictionary<int, string> NomToCompare = new Dictionary<int, string>();
                        foreach (CartoMoteur carto in ListCarto2Compare)
                        {
                            // Takes everything after the 13-character prefix as an integer key. A
                            // suffix that is not an integer is skipped, and a number used twice is
                            // kept once.
                            if (carto.NomCarto.Contains("Entrainement ") && int.TryParse(carto.NomCarto.Substring(13, carto.NomCarto.Length - 13), out int num))
                            {
                                Debug.Log("hello " + carto.NomCarto.Substring(13, carto.NomCarto.Length - 13));
                                NomToCompare[num] = carto.NomCarto;//nom finissant par un Entier
                            }
                        }
                        while (NomToCompare.ContainsKey(i))
                        {
                            Debug.Log("hello " + i);
                            i = i + 1;
                        }
                        cm.NomCarto = "Entrainement " + i;
                    }
                    else
                    {
                        cm.NomCarto = "Entrainement " + i;
                    }
                }
            }
            else
            {
                cm.NomCarto = "default Name";
            }

            // Zones are numbered from 1 in list order, and each one takes the time stored at the
            // same index. For example, speeds [600, 900] with times [1000, 3000] give Z1 (600,
            // 1000) and Z2 (900, 3000).
            int zoneNum = 1;
            List<Zones> ListTemp = new List<Zones>();
            foreach (float speedValue in ListSpeed)
            {
                Zones zoneTemp = new Zones();
                zoneTemp.SpeedValue = speedValue;
                zoneTemp.TimeValue = ListTime[zoneNum - 1];
                zoneTemp.ZoneNum = zoneNum;
                ListTemp.Add(zoneTemp);
                zoneNum += 1;
            }
            cm.ZonesCarto.AddRange(ListTemp);
            Debug.Log(cm.ZonesCarto.Count);
            AppState.Instance.CurrentCarto = cm;
            CartoLoadSaveManager.savingDataForNextSession(cm);
        }
        else
        {
            Debug.Log("Pas de point, Pas de sauvegarde");
        }
        NameCarto.text = "";
    }

    /// <summary>
    /// Appends a point to the end of the curve with a speed and a rescaled time, then selects it.
    /// The position passed to Instantiate is replaced at once through anchoredPosition, and the
    /// marker's final place comes from the ValueSpeed and ValueTime calls below.
    /// </summary>
    public void InstantiatePointOnGraph(float speed, float time, float MaxDurationSaved,int number, RectTransform graph)
    {
        GameObject NewPoint;
        NewPoint = Instantiate(PrefabPoint, new Vector3(graph.rect.width * (time * MaxDuration / MaxDurationSaved), ((speed / MaxSpeed) * graph.rect.height), 0), graph.transform.rotation, graph.transform);

        NewPoint.GetComponent<RectTransform>().anchoredPosition = new Vector2(graph.rect.width, 0);
        Debug.Log(graph.rect.height);
        ListPoint.Add(NewPoint);
        NewPoint.name = "Point_Zone_" + ListPoint.Count;

        // The label shows the zone number passed in, while the object name uses the point's
        // position in the list.
        NewPoint.GetComponentsInChildren<Text>()[0].text = "Z" + number;
        if (IndicatorSelected)
        {
            IndicatorSelected.text = "Z" + number;
        }
        // The new point is always the last one, so it becomes the selected point and its
        // PointNumber gets that same 1-based position.
        NumberOfPoint = ListPoint.Count;
        SelectedPoint = ListPoint.Count;
        NewPoint.GetComponent<PointNumber>().Number = SelectedPoint;
        NewPoint.GetComponent<PointNumber>().CartoManager = GetComponent<CartomoteurV2_V2>();
        NewlyCreated = true;
        Debug.Log(MaxDuration);
        ListTime.Add(time*MaxDuration/MaxDurationSaved);
        ListSpeed.Add(speed);
        
        // RegulateSlider runs before the slider values are set. The new min and max then include
        // the new point's time, and the slider does not clamp it to the previous point's range.
        RegulateSlider(SelectedPoint);

        SpeedSlider.value = speed;
        TimeSlider.value = (time * MaxDuration / MaxDurationSaved);

        // Unity sliders fire onValueChanged only when the value actually changes. The explicit
        // calls place the marker and rebuild the Bluetooth lists even when the slider already held
        // the same value.
        ValueSpeed(SpeedSlider.value, SelectedPoint);
        ValueTime(TimeSlider.value, SelectedPoint);

        // For a new last point, ListOfLine is one entry short, so this creates the segment leading
        // into it.
        AdjustAlignmentLine(SelectedPoint);
    }

    /// <summary>
    /// Works like InstantiatePointOnGraph, but always places the point on ContainerGraph. This is
    /// the method both loading paths use.
    /// </summary>
    public void InstantiatePointOnEditGraph(float speed, float time, float MaxDurationSaved,int number)
    {
        GameObject NewPoint;
        NewPoint = Instantiate(PrefabPoint, new Vector3(ContainerGraph.rect.width * (time * MaxDuration / MaxDurationSaved), ((speed / MaxSpeed) * ContainerGraph.rect.height), 0), ContainerGraph.transform.rotation, ContainerGraph.transform);
        NewPoint.GetComponent<RectTransform>().anchoredPosition = new Vector2(ContainerGraph.rect.width, 0);//pas sur de l'équivalence entre les deux
        Debug.Log(ContainerGraph.rect.height);
        
        ListPoint.Add(NewPoint);
        NewPoint.name = "Point_Zone_" + ListPoint.Count;

        NewPoint.GetComponentsInChildren<Text>()[0].text = "Z" + number;
        if (IndicatorSelected)
        {
            IndicatorSelected.text = "Z" + number;
        }
        NumberOfPoint = ListPoint.Count;
        SelectedPoint = ListPoint.Count;
        NewPoint.GetComponent<PointNumber>().Number = SelectedPoint;
        NewPoint.GetComponent<PointNumber>().CartoManager = GetComponent<CartomoteurV2_V2>();
        NewlyCreated = true;
        Debug.Log(MaxDuration);
        ListTime.Add(time * MaxDuration / MaxDurationSaved);
        ListSpeed.Add(speed);

        RegulateSlider(SelectedPoint);

        SpeedSlider.value = speed;
        TimeSlider.value = (time * MaxDuration / MaxDurationSaved);

        ValueSpeed(SpeedSlider.value, SelectedPoint);
        ValueTime(TimeSlider.value, SelectedPoint);

        AdjustAlignmentLine(SelectedPoint);

    }

    /// <summary>
    /// Appends a default point at the end of the timeline (time MaxDuration, speed 500, which the
    /// input shows as 5) and selects it. Its label is its position in the list.
    /// </summary>
    public void InstantiateNewPointOnGraph()
    {
        GameObject NewPoint = Instantiate(PrefabPoint, new Vector3(ContainerGraph.rect.width, 0 * ContainerGraph.rect.height, 0), ContainerGraph.transform.rotation, ContainerGraph.transform);

        NewPoint.GetComponent<RectTransform>().anchoredPosition = new Vector2(ContainerGraph.rect.width, 0);
        Debug.Log(ContainerGraph.rect.height);
        ListPoint.Add(NewPoint);
        NewPoint.name = "Point_Zone_" + ListPoint.Count;

        NewPoint.GetComponentsInChildren<Text>()[0].text = "Z" + ListPoint.Count;
        if (IndicatorSelected)
        {
            IndicatorSelected.text = "Z" + ListPoint.Count;
        }
        NumberOfPoint = ListPoint.Count;
        SelectedPoint = ListPoint.Count;
        NewPoint.GetComponent<PointNumber>().Number = SelectedPoint;
        NewPoint.GetComponent<PointNumber>().CartoManager = GetComponent<CartomoteurV2_V2>();
        NewlyCreated = true;
        Debug.Log(MaxDuration);
        ListTime.Add(MaxDuration);
        ListSpeed.Add(500);

        RegulateSlider(SelectedPoint);

        SpeedSlider.value = 500;
        // For a last point, ValueTime keeps the marker no further left than the previous point's x
        // position.
        TimeSlider.value = (MaxDuration);

        ValueSpeed(SpeedSlider.value, SelectedPoint);
        ValueTime(TimeSlider.value, SelectedPoint);

        AdjustAlignmentLine(SelectedPoint);
    }

    /// <summary>
    /// Removes point Select and renumbers the points after it. Three branches cover the first
    /// point, the last point and a point in between. When only one point is left, no branch matches
    /// and nothing is removed.
    /// </summary>
    public void SuppressOne(int Select)
    {
        // Removing the first point shifts every remaining point down by one. Each renumbered point
        // then redraws its segments and relabels itself, and the sliders take the values of the
        // new first point.
        if (Select == 1 && ListPoint.Count > 1)
        {
            Destroy(ListPoint[Select - 1]);
            Destroy(ListOfLine[Select - 1]);
            ListSpeed.RemoveAt(Select - 1);
            ListTime.RemoveAt(Select - 1);
            ListPoint.RemoveAt(Select - 1);
            ListOfLine.RemoveAt(Select - 1);
            foreach (GameObject Point in ListPoint)
            {
                Point.GetComponent<PointNumber>().Number = Point.GetComponent<PointNumber>().Number - 1;
                AdjustAlignmentLine(Point.GetComponent<PointNumber>().Number);
                Point.GetComponentInChildren<Text>().text = "Z" + Point.GetComponent<PointNumber>().Number;
            }
            SpeedSlider.value = ListSpeed[Select-1];
            TimeSlider.value = ListTime[Select-1];
            RegulateSlider(SelectedPoint);
        }
        // This condition is tested against the count after the first branch. A first-point removal
        // can no longer match here, because Select is 1 and the count would also have to be 1
        // while the condition needs more than 1.
        if (Select == ListPoint.Count && ListPoint.Count > 1)
        {
            Destroy(ListPoint[Select - 1]);
            Destroy(ListOfLine[Select - 1]);
            ListSpeed.RemoveAt(Select - 1);
            ListTime.RemoveAt(Select - 1);
            ListPoint.RemoveAt(Select - 1);
            ListOfLine.RemoveAt(Select - 1);
            // The point before the removed one is now the last point, at index Select-2, and its
            // PointNumber is notified through selectedPoint().
            ListPoint[Select - 2].GetComponent<PointNumber>().selectedPoint();
        }
        // Removing a middle point renumbers only the points that followed it. The segment that
        // left the removed point now sits at index Select-1 and is redrawn from the previous point
        // by the AdjustAlignmentLine call at the end. For example, deleting point 2 of 4 makes the
        // old 2→3 segment run from 1 to the new point 2.
        if (Select > 1 && Select < ListPoint.Count)
        {
            Destroy(ListPoint[Select - 1]);
            Destroy(ListOfLine[Select - 1]);
            ListSpeed.RemoveAt(Select - 1);
            ListTime.RemoveAt(Select - 1);
            ListPoint.RemoveAt(Select - 1);
            ListOfLine.RemoveAt(Select - 1);
            foreach (GameObject Point in ListPoint)
            {
                if (Point.GetComponent<PointNumber>().Number > Select)
                {
                    Point.GetComponent<PointNumber>().Number = Point.GetComponent<PointNumber>().Number - 1;
                    AdjustAlignmentLine(Point.GetComponent<PointNumber>().Number);
                    Point.GetComponentInChildren<Text>().text = "Z" + Point.GetComponent<PointNumber>().Number;
                }
            }
            // The sliders take the values of the point that moved into the removed slot.
            SpeedSlider.value = ListSpeed[Select - 1];
            TimeSlider.value = ListTime[Select - 1];
        }
        // Common tail: the count is refreshed, then the slider range, the marker position, the
        // Bluetooth lists and the segments are re-applied for SelectedPoint.
        NumberOfPoint = ListPoint.Count;
        RegulateSlider(SelectedPoint);

        ValueSpeed(SpeedSlider.value, SelectedPoint);
        ValueTime(TimeSlider.value, SelectedPoint);

        AdjustAlignmentLine(SelectedPoint);
    }

    /// <summary>
    /// Redraws the segments attached to point SelectOne (1-based). Its incoming segment runs from
    /// the previous point, or from OriginOfGraph for point 1. Its outgoing segment to the next
    /// point is redrawn only when a next point exists, and a missing incoming segment is created.
    /// </summary>
    public void AdjustAlignmentLine(int SelectOne)
    {
        float angle = 0;
        if (SelectOne == 1)
        {
            if (ListPoint.Count > 1)
            {
                // Each segment's length is the distance between its two ends. The pivot at (0,
                // 0.5) anchors the segment at its start, and the rotation is atan2 of the
                // end-to-end offset in degrees. For example, ends at (0, 0) and (100, 100) give a
                // length of about 141.4 and an angle of 45°.
                float distanceBetweenPointToOrigin = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - OriginOfGraph.GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - OriginOfGraph.GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPointToOrigin, WidthLine);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = OriginOfGraph.transform.position;
                angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - OriginOfGraph.transform.position.y, ListPoint[SelectOne - 1].transform.position.x - OriginOfGraph.transform.position.x) * Mathf.Rad2Deg;
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);

                float distanceBetweenPoints = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne].GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPoints, WidthLine);
                ListOfLine[SelectOne].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne].GetComponent<RectTransform>().position = ListPoint[SelectOne - 1].transform.position;
                angle = Mathf.Atan2(ListPoint[SelectOne].transform.position.y - ListPoint[SelectOne - 1].transform.position.y, ListPoint[SelectOne].transform.position.x - ListPoint[SelectOne - 1].transform.position.x) * Mathf.Rad2Deg;
                ListOfLine[SelectOne].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);
            }
            else if (ListOfLine.Count < 1)
            {
                float distanceBetweenPointToOrigin = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - OriginOfGraph.GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - OriginOfGraph.GetComponent<RectTransform>().localPosition.y, 2));
                GameObject NewLine;
                NewLine = Instantiate(PrefabLine, ContainerGraphLine.transform);
                NewLine.GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPointToOrigin, WidthLine);
                NewLine.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                NewLine.GetComponent<RectTransform>().position = OriginOfGraph.transform.position;
                angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - OriginOfGraph.transform.position.y, ListPoint[SelectOne - 1].transform.position.x - OriginOfGraph.transform.position.x) * Mathf.Rad2Deg;
                NewLine.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);
                ListOfLine.Add(NewLine);
            }
            else
            {
                float distanceBetweenPointToOrigin = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - OriginOfGraph.GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - OriginOfGraph.GetComponent<RectTransform>().localPosition.y, 2));
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPointToOrigin, WidthLine);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = OriginOfGraph.transform.position;
                angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - OriginOfGraph.transform.position.y, ListPoint[SelectOne - 1].transform.position.x - OriginOfGraph.transform.position.x) * Mathf.Rad2Deg;
                ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);
            }
        }
        else if (ListPoint.Count > SelectOne)
        {
            float distanceBetweenPoints = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.y, 2));
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPoints, WidthLine);
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = ListPoint[SelectOne - 2].transform.position;
            angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - ListPoint[SelectOne - 2].transform.position.y, ListPoint[SelectOne - 1].transform.position.x - ListPoint[SelectOne - 2].transform.position.x) * Mathf.Rad2Deg;
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);

            float distanceBetweenPoints2 = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y, 2));
            ListOfLine[SelectOne].GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPoints2, WidthLine);
            ListOfLine[SelectOne].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
            ListOfLine[SelectOne].GetComponent<RectTransform>().position = ListPoint[SelectOne - 1].transform.position;
            angle = Mathf.Atan2(ListPoint[SelectOne].transform.position.y - ListPoint[SelectOne - 1].transform.position.y, ListPoint[SelectOne].transform.position.x - ListPoint[SelectOne - 1].transform.position.x) * Mathf.Rad2Deg;
            ListOfLine[SelectOne].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);
        }

        else if (ListOfLine.Count < SelectOne)
        {
            float distanceBetweenPoints = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.y, 2));
            GameObject NewLine;
            NewLine = Instantiate(PrefabLine, ContainerGraphLine.transform);
            NewLine.GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPoints, WidthLine);
            NewLine.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
            NewLine.GetComponent<RectTransform>().position = ListPoint[SelectOne - 2].transform.position;
            angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - ListPoint[SelectOne - 2].transform.position.y, ListPoint[SelectOne - 1].transform.position.x - ListPoint[SelectOne - 2].transform.position.x) * Mathf.Rad2Deg;
            NewLine.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);
            ListOfLine.Add(NewLine);
        }
        else
        {
            float distanceBetweenPoints = Mathf.Sqrt(Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.x - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.x, 2) + Mathf.Pow(ListPoint[SelectOne - 1].GetComponent<RectTransform>().localPosition.y - ListPoint[SelectOne - 2].GetComponent<RectTransform>().localPosition.y, 2));
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(distanceBetweenPoints, WidthLine);
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().position = ListPoint[SelectOne - 2].transform.position;
            angle = Mathf.Atan2(ListPoint[SelectOne - 1].transform.position.y - ListPoint[SelectOne - 2].transform.position.y, ListPoint[SelectOne - 1].transform.position.x - ListPoint[SelectOne - 2].transform.position.x) * Mathf.Rad2Deg;
            ListOfLine[SelectOne - 1].GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);
        }
    }
    /// <summary>
    /// Casts a UI raycast at the mouse position and logs the name of every object hit, except while
    /// a reset is in progress.
    /// </summary>
    public void DragPoint(int Select)//function for point drag, doesn't work ATM
    {
        if (!NewCarto)
        {
            PointerEventData pointData = new PointerEventData(EventSystem.current);
            pointData.position = Input.mousePosition;
            // raycast results from mouse position
            var raysastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointData, raysastResults);
            if (raysastResults.Count != 0)
            {
                foreach (var r in raysastResults)
                {
                    Debug.Log("raycast test: " + r.gameObject.name);
                }
            }

        }
    }

    /// <summary>
    /// Sets point Select's speed. The marker's y is height × value / MaxSpeed: for a height of 400,
    /// a MaxSpeed of 1200 and a value of 600, y is 200.
    /// </summary>
    public void ValueSpeed(float value, int Select)
    {
        if (!NewCarto)
        {
            ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select - 1].transform.localPosition.x, (ContainerGraph.rect.height * (value / MaxSpeed)));
            ListSpeed[Select - 1] = value;
            ValueSpeedInput.text = (value / 100).ToString();
            AdjustAlignmentLine(Select);
            // The whole speed list is resent on every change. Each speed is truncated to an int
            // and appended as bytes [1] then [0] of BitConverter.GetBytes. On a little-endian
            // platform that is the high byte then the low byte: 600 (0x0258) becomes 0x02, 0x58.
            // Only the low two bytes of each value are sent.
            BleManage.SpeedList.Clear();
            foreach (var speed in ListSpeed)
            {
                int temp = (int)speed;
                BleManage.SpeedList.Add(BitConverter.GetBytes(temp)[1]);
                BleManage.SpeedList.Add(BitConverter.GetBytes(temp)[0]);
            }
        }
    }

    public void RegulateSlider(int Select)//here to delimitate the interval of action for the time slider, and a visual sign of it
    {
        // The time slider's range becomes the gap between the neighbouring points' times. The
        // first point's lower bound is 0, and the last point's upper bound is MaxDuration.
        Pris = true;
        float TimeMin = 0;
        float TimeMax = 0;
        if (Select > 1)
        {
            TimeMin = ListTime[Select - 2];
        }
        else
        {
            TimeMin = 0;
        }
        if (Select < ListTime.Count)
        {
            TimeMax = ListTime[Select];
        }
        else
        {
            TimeMax = MaxDuration;
        }

        float Interval = TimeMax - TimeMin;
        // The slider is sized and centred over that gap. For a graph width of 1000, a MaxDuration
        // of 5000 and neighbours at 1000 and 3000, the gap is 2000, the width is 400 and x = 200 +
        // 200 − 500 = −100 from the graph's centre.
        TimeSlider.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2((ContainerGraph.rect.width) * (Interval / MaxDuration), TimeSlider.gameObject.GetComponent<RectTransform>().sizeDelta.y); //l'adapatation de la forme du slider

        TimeSlider.maxValue = TimeMax;
        TimeSlider.minValue = TimeMin;

        // When the gap's midpoint lies in the second half of the duration, the slider's y is taken
        // from FondArrowBleu. Otherwise it keeps its current y.
        if ((TimeMin + Interval / 2) >= MaxDuration / 2)//mise en place de la forme du slider
        {
            TimeSlider.gameObject.transform.localPosition = new Vector3(ContainerGraph.rect.width * (Interval / MaxDuration) / 2 + ContainerGraph.rect.width * (TimeMin / MaxDuration) - ContainerGraph.rect.width / 2, FondArrowBleu.transform.localPosition.y);
        }
        else
        {
            TimeSlider.gameObject.transform.localPosition = new Vector3(ContainerGraph.rect.width * (Interval / MaxDuration) / 2 + ContainerGraph.rect.width * (TimeMin / MaxDuration) - ContainerGraph.rect.width / 2, TimeSlider.transform.localPosition.y);
        }

        // In every case both shading rectangles are shown. The left one covers 0 to TimeMin and
        // the right one covers TimeMax to MaxDuration, each in proportion to the graph width.
        if (Select == 1)//mise en place la forme des images pour délimiter la partie pour le slider
        {
            RectangleLeft.SetActive(true);
            RectangleRight.SetActive(true);
            RectangleRight.GetComponent<RectTransform>().sizeDelta = new Vector2(ContainerGraph.rect.width * ((MaxDuration - TimeMax) / MaxDuration), ContainerGraph.rect.height);
            RectangleLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(ContainerGraph.rect.width * (TimeMin / MaxDuration), ContainerGraph.rect.height);
        }
        else if (Select == ListPoint.Count && Select != 1)
        {
            RectangleLeft.SetActive(true);
            RectangleRight.SetActive(true);
            RectangleRight.GetComponent<RectTransform>().sizeDelta = new Vector2(ContainerGraph.rect.width * ((MaxDuration - TimeMax) / MaxDuration), ContainerGraph.rect.height);
            RectangleLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(ContainerGraph.rect.width * (TimeMin / MaxDuration), ContainerGraph.rect.height);
        }
        else 
        {
            RectangleLeft.SetActive(true);
            RectangleRight.SetActive(true);
            RectangleRight.GetComponent<RectTransform>().sizeDelta = new Vector2(ContainerGraph.rect.width * ((MaxDuration - TimeMax) / MaxDuration), ContainerGraph.rect.height);
            RectangleLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(ContainerGraph.rect.width * (TimeMin / MaxDuration), ContainerGraph.rect.height);
        }
    }

    /// <summary>
    /// Sets point Select's time. The value is converted to an x position (width × value /
    /// MaxDuration), and the marker is clamped so it never crosses its neighbours' x positions.
    /// ListTime stores the value itself, which the slider range from RegulateSlider keeps between
    /// the neighbours' times.
    /// </summary>
    public void ValueTime(float value, int Select)
    {
        if (!NewCarto)
        {
            if (ListPoint.Count > Select)//pour les points selected entre 2 et n-1 (donc n>3)
            {
                if (Select > 1)
                {
                    if ((ContainerGraph.rect.width * (value / MaxDuration)) >= ListPoint[Select - 2].transform.localPosition.x && (ContainerGraph.rect.width * (value / MaxDuration)) <= ListPoint[Select].transform.localPosition.x)
                    {
                        ListPoint[Select - 1].transform.localPosition = new Vector3(((ContainerGraph.rect.width) * (value / MaxDuration)), ListPoint[Select - 1].transform.localPosition.y);

                    }
                    else if ((ContainerGraph.rect.width * (value / MaxDuration)) <= ListPoint[Select - 2].transform.localPosition.x)
                    {
                        ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select - 2].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                    }
                    else if ((ContainerGraph.rect.width * (value / MaxDuration)) >= ListPoint[Select].transform.localPosition.x)
                    {
                        ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                    }
                    ListTime[Select - 1] = value;
                }
            }
            // The first point, when at least one point follows it, is clamped only on the right,
            // by the next point.
            if (ListPoint.Count > Select && Select == 1)//pour les points selected entre = 1 (n>2)
            {
                if ((ContainerGraph.rect.width * (value / MaxDuration)) <= ListPoint[Select].transform.localPosition.x)
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3((ContainerGraph.rect.width * (value / MaxDuration)), ListPoint[Select - 1].transform.localPosition.y);
                }
                else
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                }
                ListTime[Select - 1] = value;
            }

            // The last point, when at least one point comes before it, is clamped only on the
            // left, by the previous point.
            if (ListPoint.Count == Select && Select != 1)
            {
                if ((ContainerGraph.rect.width * (value / MaxDuration)) >= ListPoint[Select - 2].transform.localPosition.x)
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3((ContainerGraph.rect.width * (value / MaxDuration)), ListPoint[Select - 1].transform.localPosition.y);
                }
                else
                {
                    ListPoint[Select - 1].transform.localPosition = new Vector3(ListPoint[Select - 2].transform.localPosition.x, ListPoint[Select - 1].transform.localPosition.y);
                }
                ListTime[Select - 1] = value;
            }
            // A lone point moves freely across the graph.
            if (ListPoint.Count == Select && Select == 1)//pour les points selected entre = 1 (n>2)
            {
                ListPoint[Select - 1].transform.localPosition = new Vector3((ContainerGraph.rect.width * (value / MaxDuration)), ListPoint[Select - 1].transform.localPosition.y);
                ListTime[Select - 1] = value;
            }
            ValueTimeInput.text = (value / 1000).ToString();
            // TimeList is rebuilt as the gap between each truncated time and the one before it,
            // two bytes each in the same order as SpeedList. For example, times 1000, 2500 and
            // 5000 send 1000, 1500 and 2500. A time that truncates to 0 sends 1 minus the previous
            // time instead, and the running total restarts at 0.
            BleManage.TimeList.Clear();
            int somme = 0;
            int compteur = 1;
            foreach (var time in ListTime)
            {

                int temp = (int)(time);
                if (temp == 0)
                {
                    BleManage.TimeList.Add(BitConverter.GetBytes(compteur - somme)[1]);
                    BleManage.TimeList.Add(BitConverter.GetBytes(compteur - somme)[0]);
                    somme = temp;
                }
                else
                {
                    BleManage.TimeList.Add(BitConverter.GetBytes(temp - somme)[1]);
                    BleManage.TimeList.Add(BitConverter.GetBytes(temp - somme)[0]);
                    somme = temp;
                }
            }
            AdjustAlignmentLine(Select);
        }
    }


    /// <summary>
    /// Selects the previous point, if there is one. SelectedPoint changes before the sliders are
    /// set, so their listeners write the stored values to the newly selected point. RegulateSlider
    /// runs even when the selection did not move.
    /// </summary>
    public void ButtonPrecedent()
    {
        if (SelectedPoint - 1 > 0)
        {
            SelectedPoint = SelectedPoint - 1;
            SpeedSlider.value = ListSpeed[SelectedPoint - 1];
            TimeSlider.value = ListTime[SelectedPoint - 1];
            if (IndicatorSelected)
            {
                IndicatorSelected.text = "Z" + SelectedPoint;
            }
        }
        RegulateSlider(SelectedPoint);
    }

    /// <summary>
    /// Selects the next point, up to the last one, in the same order of steps as ButtonPrecedent.
    /// </summary>
    public void ButtonNext()
    {
        if (SelectedPoint + 1 <= ListPoint.Count)
        {
            SelectedPoint = SelectedPoint + 1;
            SpeedSlider.value = ListSpeed[SelectedPoint - 1];
            TimeSlider.value = ListTime[SelectedPoint - 1];
            if (IndicatorSelected)
            {
                IndicatorSelected.text = "Z" + SelectedPoint;
            }
        }
        RegulateSlider(SelectedPoint);
    }

    /// <summary>
    /// Is driven by the lock toggle. Unlocked (false) shows the editing controls and makes the
    /// markers clickable, while blocking the launch button and the transmit toggle. Locked (true)
    /// hides the editing controls and switches TransmitToggle on.
    /// </summary>
    public void LockEdit(bool value)
    {
        if (value == false)
        {
            FondArrowBleu.SetActive(false);
            RectangleLeft.SetActive(true);
            RectangleRight.SetActive(true);
            GoToLaunchCourses.GetComponent<Button>().interactable = false;
            if (ListPoint.Count > 0)
            {
                foreach (var point in ListPoint)
                {
                    point.GetComponent<Button>().enabled = true;
                }
            }
            ConfigButtonGroup.SetActive(true);
            SpeedSlider.gameObject.SetActive(true);
            TimeSlider.gameObject.SetActive(true);
            ValueSpeedInput.gameObject.SetActive(true);
            ValueTimeInput.gameObject.SetActive(true);
            TransmitToggle.interactable = false;


        }
        else
        {
            // Locking needs at least one point. Without one, the toggle is turned back off, which
            // re-enters this method as unlocked, and PanelNoPoint is shown.
            if (NumberOfPoint > 0)
            {
                FondArrowBleu.SetActive(true);
                RectangleLeft.SetActive(false);
                RectangleRight.SetActive(false);
                if (ListPoint.Count > 0)
                {
                    foreach (var point in ListPoint)
                    {
                        point.GetComponent<Button>().enabled = false;
                    }
                }
                ConfigButtonGroup.SetActive(false);
                SpeedSlider.gameObject.SetActive(false);
                TimeSlider.gameObject.SetActive(false);
                ValueSpeedInput.gameObject.SetActive(false);
                ValueTimeInput.gameObject.SetActive(false);
                TransmitToggle.interactable = true;
                TransmitToggle.isOn = true;

            }
            else
            {
                ToggleLocker.GetComponent<Toggle>().isOn = false;
                PanelNoPoint.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Typed speeds are in hundreds of slider units, so "6" sets 600. Anything above MaxSpeed/100
    /// (integer division: 12 for 1200) is capped at MaxSpeed. Lower values are left to the slider's
    /// own clamping, and text that float.Parse cannot read throws.
    /// </summary>
    private void InputChangeValueSpeed(string Value, int Select)
    {
        if (float.Parse(Value) > MaxSpeed / 100)
        {
            ValueSpeedInput.text = (MaxSpeed / 100).ToString();
            SpeedSlider.value = (float)MaxSpeed;
        }
        else
            SpeedSlider.value = float.Parse(Value) * 100;
    }

    /// <summary>
    /// Typed times are in seconds and are clamped to the slider's current range, which is the gap
    /// between the neighbouring points. For example, with a range of 1000–3000 ms, typing "4" sets
    /// 3000 and the field shows 3.
    /// </summary>
    private void InputChangeValueTime(string Value, int Select)
    {
        if (float.Parse(Value) > TimeSlider.maxValue/1000)
        {
            ValueTimeInput.text = (TimeSlider.maxValue / 1000).ToString();
            TimeSlider.value = TimeSlider.maxValue;
        }
        else if(float.Parse(Value) < TimeSlider.minValue/1000)
        {
            ValueTimeInput.text = (TimeSlider.minValue / 1000).ToString();
            TimeSlider.value = TimeSlider.minValue;
        }
        else
            TimeSlider.value = float.Parse(Value) * 1000;
    }

    /// <summary>
    /// Rescales every time in proportion to the new duration and rounds it: a 1200 ms point goes to
    /// 2400 when the duration changes from 5000 to 10000. The loop reads from an array copy because
    /// assigning into a List&lt;T&gt; while a foreach runs over that same list throws.
    /// </summary>
    public void AdjustAllForNewDuration()
    {
        int i = 0;
        
        foreach (float temp in ListTime.ToArray())
        {
            ListTime[i] = Mathf.Round(temp / AncientDuration * MaxDuration);
            Debug.Log("element n°" + i + ": " + ListTime[i]);
            i = i + 1;
        }
        // The slider's maximum becomes the larger of the old and new durations before
        // RegulateSlider narrows it to the selected point's gap.
        if (MaxDuration > AncientDuration)
        {
            TimeSlider.maxValue = MaxDuration;
        }
        else
        {
            TimeSlider.maxValue = AncientDuration;
        }
        RegulateSlider(SelectedPoint);
        // Syncing AncientDuration last stops Update from calling this method again until
        // MaxDuration changes once more.
        AncientDuration = MaxDuration;
    }

    public void EnvoieOK()
    {
    }
    // Update is called once per frame
    void Update()
    {
        // MaxDuration is set from outside this component; polling it each frame applies the
        // rescale on the first frame after a change.
        if (AncientDuration != MaxDuration)
        {
            AdjustAllForNewDuration();
        }
    }
}
