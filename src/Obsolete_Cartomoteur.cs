/*
 * Builds a course profile split into zones. Each direct child of ContainerSlider is the power
 * slider for one zone, each direct child of ContainerToggle selects a zone, and each slider's
 * width shows that zone's share of the total time. NewCarto collects and lays out both sets, and
 * ToggleActivator restores the time fractions and places the time slider on the selected zone's
 * range. While SliderMenu is shown, Update runs ActivatorFunction and TimeSliderScale every frame;
 * TimeSliderScale resizes the zones from the time slider and starts AffichageTime, which turns the
 * fractions into times from TempsMaxCourseInput. Power values and zone times are written to
 * BleManage as two-byte pairs per zone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Obsolete_Cartomoteur : MonoBehaviour
{
    /// <summary>
    /// Filled by AddSliders; position k is zone k+1. ActivatorFunction indexes it by each toggle's
    /// position, so it needs at least as many entries as Toggles.
    /// </summary>
    [SerializeField]
    [Tooltip("List of Sliders on the screen")]
    private List<GameObject> Sliders = new List<GameObject>();

    /// <summary>
    /// Filled by AddToggles; a toggle's 1-based position in this list is the zone number kept in
    /// selectedToggle.
    /// </summary>
    [SerializeField]
    [Tooltip("List of Toggles on the screen")]
    private List<GameObject> Toggles = new List<GameObject>();

    public ManagerCourse ManagerCourse;



    /// <summary>
    /// Each zone's share of the total time, as a fraction of MaxWidthSlider. It is set at layout
    /// and reloaded from TimePercentageMemo when a zone is selected. TimeSliderScale never writes
    /// it, so every frame's resize starts from the same baseline instead of compounding.
    /// </summary>
    [SerializeField]
    [Tooltip("List of %time that apply the configuration")]
    private List<float> TimePercentage = new List<float>();

    [Tooltip("Panel UI contenant les sliders de configuration carto")]
    public GameObject SliderMenu;

    [Tooltip("Game object Parent of all the sliders")]
    public GameObject ContainerSlider;

    [Tooltip("Game object parents of all the Toggless")]
    public GameObject ContainerToggle;

    [Tooltip("The slider that control time parameter")]
    public GameObject TimeSlider;

    public GameObject ToggleLocker;
    public GameObject GoToLaunchCourses;

    public Bluetooth_Manager BleManage;

    /// <summary>
    /// Update does nothing while this is true.
    /// </summary>
    private bool NewCreatedCarto = false;

    private float MaxWidthSlider; float MaxHeightSlider;
    private float MaxWidthToggle; float MaxHeightToggle;

    /// <summary>
    /// 1-based number of the selected zone; 0 means none, and Powerlist and TimeSliderScale then do
    /// nothing.
    /// </summary>
    int selectedToggle =0; 
    /// <summary>
    /// The zone selected before the last ToggleActivator call; WatcherAncient holds the one before
    /// that.
    /// </summary>
    int ancientSelected = 0; 
    int WatcherAncient = 0; 


    int NumberOfActivated;

    [SerializeField]
    [Header("Listes des temps et puissance")]
    private List<Text> PowerList = new List<Text>();
    [SerializeField]
    private List<Text> TimeList = new List<Text>();
    /// <summary>
    /// Working zone fractions, rewritten by TimeSliderScale as the time slider moves and read by
    /// AffichageTime to compute each zone's time.
    /// </summary>
    [SerializeField]
    private List<float> TimePercentageMemo = new List<float>();

    /// <summary>
    /// Busy flags: TimeSliderScale and AffichageTime each wait for theirs, clear it, and set it
    /// again at the end.
    /// </summary>
    private bool AffichageOk = true; private bool AffichageOk2 = true; private bool AffichageOk3 = true;

    public void start()
    {

    }

    /// <summary>
    /// Both fraction lists are cleared first because ControlSizeNewCarto appends to them. Sliders
    /// are zeroed before layout, so the speed bytes it writes to BleManage start at zero.
    /// </summary>
    public void NewCarto()
    {
        TimePercentage.Clear();
        TimePercentageMemo.Clear();
        NewCreatedCarto = true;

        AddSliders();
        AddToggles();


                
        //For Sliders we initialize values to 0
        foreach (var item in Sliders)
        {
            item.GetComponent<Slider>().value = 0f;
        }
        //For toggles, we initialize all of them to off
        foreach (var item in Toggles)
        {
            item.GetComponent<Toggle>().isOn = false;
        }


        ControlSizeNewCarto();

        ControlSizeToggleNewCarto();

        // The locker's handler from an earlier call is removed first, so it runs ToggleCarto once.
        ToggleLocker.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
        ToggleLocker.GetComponent<Toggle>().onValueChanged.AddListener((value) => 
        {
            ToggleCarto(value);
        });

        // Selection is reset to no zone and the time slider to the start of its range.
        NewCreatedCarto = false;
        selectedToggle = 0;
        ancientSelected = 0;

        TimeSlider.GetComponent<Slider>().minValue = 0f;
        TimeSlider.GetComponent<Slider>().value = 0f;
    }


    public void ChargeCarto()
    {
    }

    //Add sliders
    public void AddSliders()
    {
        Sliders.Clear();
        //List all the sliders contained in the sliderContainer
        int Index = 0;
        // Only direct children count, since GetComponentsInChildren also returns the container
        // itself and deeper descendants. Each slider starts locked until ActivatorFunction unlocks
        // the one whose toggle is on. Its handler reads selectedToggle when the value changes, so
        // a move is stored under whichever zone is selected at that moment.
        foreach (var i in ContainerSlider.GetComponentsInChildren<Transform>())
        {
            if (i.parent == ContainerSlider.transform)
            {
                i.GetComponent<Slider>().interactable = false;

                Sliders.Add(i.gameObject);

                i.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
                i.GetComponent<Slider>().onValueChanged.AddListener((value) =>
                {
                    Powerlist(value, selectedToggle);
                });
                Index = Index + 1;
            }
        }
    }

    //Add (search for) toggles
    public void AddToggles()
    {
        foreach (var item in Toggles)
        {
            // The old toggles' handlers are removed before the list is rebuilt, so
            // ControlSizeToggleNewCarto gives each toggle one ToggleActivator handler.
            item.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
            item.GetComponent<Toggle>().isOn = false;
        }
        PowerList.Clear();
        TimeList.Clear();

        //Add all the toggle found in the game object in a list
        Toggles.Clear();
        Toggles = new List<GameObject>();
        foreach (var i in ContainerToggle.GetComponentsInChildren<Transform>())
        {
            if (i.parent == ContainerToggle.transform)
            {
                Debug.Log("try: " + i.name);
                i.GetComponent<Toggle>().isOn = false;
                Toggles.Add(i.gameObject);
            }

            // Power and Time labels are taken by name from any depth under ContainerToggle, in
            // hierarchy order. PowerList[k] and TimeList[k] therefore match zone k+1 only when
            // each toggle holds exactly one of each.
            if (i.name.Contains("Power"))
            {
                PowerList.Add(i.GetComponent<Text>());
            }
            if (i.name.Contains("Time"))
            {
                TimeList.Add(i.GetComponent<Text>());
            }
        }
        
    }

    //According to the number of Sliders, calculate the percentage of time (Would be automatic if there were gridlayout components)
    public void ControlSizeNewCarto()
    {
        

        //find the max size of the exterior panel
        MaxWidthSlider = ContainerSlider.GetComponent<RectTransform>().rect.width;
        MaxHeightSlider = ContainerSlider.GetComponent<RectTransform>().rect.height;

        int index = 0;
        // Each slider gets an equal width and is placed by index from the left edge. With
        // MaxWidthSlider 800 and four sliders, the widths are 200 and the x positions -400, -200,
        // 0 and 200. The fraction read back from the rect is then 0.25 each, as long as the
        // slider's anchors are not stretched.
        foreach (var item in Sliders)
        {
            //We compose the size of the slider with the max size /nb of slider
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxWidthSlider / Sliders.Count, item.GetComponent<RectTransform>().sizeDelta.y);
            //We allocate the good position to the slider by multiply index with the new size
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(index * (MaxWidthSlider / Sliders.Count) - MaxWidthSlider / 2, 0f);
            //Store the width of each piece of screen in a list, this represent the percentage of time of each interval
                TimePercentage.Add(item.GetComponent<RectTransform>().rect.width / MaxWidthSlider);


            // SpeedList holds two bytes per zone, at index*2 and index*2+1: bytes 1 and 0 of the
            // int from BitConverter. On a little-endian system that is the low 16 bits, high byte
            // first, so 300 gives 0x01, 0x2C. Pairs are appended while the list is shorter than
            // two per slider; otherwise they are overwritten in place.
            if (BleManage.SpeedList.Count < Sliders.Count*2)
            {
                BleManage.SpeedList.Add(System.BitConverter.GetBytes((int)item.GetComponent<Slider>().value)[1]);
                BleManage.SpeedList.Add(System.BitConverter.GetBytes((int)item.GetComponent<Slider>().value)[0]);
            }
            else
            {
                BleManage.SpeedList[index * 2] = (System.BitConverter.GetBytes((int)item.GetComponent<Slider>().value)[1]);
                BleManage.SpeedList[(index * 2) + 1] = (System.BitConverter.GetBytes((int)item.GetComponent<Slider>().value)[0]);
            }
            

            index = index + 1;

           

        }
        //When a new slider is added this function is executed to resize all cases
        TimePercentageMemo.AddRange(TimePercentage);
    }

    //According to the number of toggle, calculate the place of each toggle (Would be automatic if there were gridlayout components)
    public void ControlSizeToggleNewCarto()
    {
        MaxWidthToggle = ContainerToggle.GetComponent<RectTransform>().rect.width;
        

        Debug.Log("maxWidth" + MaxWidthToggle.ToString());

        int index = 0;
        
        List<int> iteration = new List<int>();
        
        foreach (var item in Toggles)
        {
            iteration.Add(index);
            //We compose the size of the slider with the max size /nb of slider
            MaxHeightToggle = item.GetComponent<RectTransform>().rect.width;
            // Toggles share the container width less 20 and are placed at the centres of equal
            // cells. With width 600 and three toggles, each is about 193.3 wide, at x -200, 0 and
            // 200.
            item.GetComponent<RectTransform>().sizeDelta = new Vector2((MaxWidthToggle - 20)/ Toggles.Count, item.GetComponent<RectTransform>().sizeDelta.y);

            //We allocate the good position to the slider by multiply index with the new size
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(index*(MaxWidthToggle/Toggles.Count) - MaxWidthToggle/2 + MaxWidthToggle/(2* Toggles.Count), 0f);



            item.GetComponent<Toggle>().onValueChanged.AddListener((value) =>
            {
                ToggleActivator(value);

            });


            index = index + 1;
            
        }
        
    }

    public void ToggleActivator(bool value)
    {
        // i and index2 start at 1 so they match the 1-based zone numbers in selectedToggle.
        int i = 0; int index2 = 0;
        i++; index2++;
        // Shifts the selection history by one: WatcherAncient takes the older choice, and
        // ancientSelected takes the one in effect before this event.
        WatcherAncient = ancientSelected;
        ancientSelected = selectedToggle;
        
        

        Sequence sequences = DOTween.Sequence();

        if (value)
        {
            foreach (var item in Toggles)
            {
                if (item.GetComponent<Toggle>().isOn)
                {
                    selectedToggle = i;

                    int x = 1;
                    // Range and value are zeroed and the fractions reloaded, so the range is
                    // rebuilt from the start of the course. When several toggles are on, the last
                    // one in the list ends as selectedToggle.
                    TimeSlider.GetComponent<Slider>().minValue = 0f;
                    TimeSlider.GetComponent<Slider>().value = 0f;
                    TimePercentage.Clear();
                    TimePercentage.AddRange(TimePercentageMemo);

                    // This leaves the time slider spanning the selected zone: value ends at the
                    // sum of the first selectedToggle fractions, and minValue at the sum before
                    // the last one. With four 0.25 zones and zone 3 selected, minValue goes 0,
                    // 0.25, 0.5 and value goes 0.25, 0.5, 0.75.
                    foreach (var z in TimePercentage)
                    {
                        if (x <= selectedToggle)
                        {
                            TimeSlider.GetComponent<Slider>().minValue = TimeSlider.GetComponent<Slider>().value;
                            TimeSlider.GetComponent<Slider>().value = TimeSlider.GetComponent<Slider>().value + z;
                        }
                        x = x + 1;
                    }
                    
                }
                i++;
            }
            // The newly selected zone's toggle grows to 1.2. The previously selected one shrinks
            // back to 1 with a small punch, but only when that previous choice differs from the
            // one before it.
            foreach (var item in Toggles)
            {
                if (index2 == selectedToggle)
                {
                    sequences.Join(item.GetComponent<RectTransform>().DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
                }
                else if (index2 == ancientSelected && ancientSelected == selectedToggle)
                {
                    sequences.Join(item.GetComponent<RectTransform>().DOScale(new Vector3(1f, 1f, 1f), 0.5f))
                        .Join(item.GetComponent<RectTransform>().DOPunchScale(item.GetComponent<RectTransform>().localScale * 0.07f, 0.5f, 10, 1f));
                }
                else if (index2 == ancientSelected && ancientSelected != WatcherAncient)
                {
                    sequences.Join(item.GetComponent<RectTransform>().DOScale(new Vector3(1f, 1f, 1f), 0.2f))
                        .Join(item.GetComponent<RectTransform>().DOPunchScale(item.GetComponent<RectTransform>().localScale * 0.07f, 0.5f, 10, 1f));
                }
                index2 = index2 + 1;
            }
        }
        // On a switch-off this test always holds, since ancientSelected was just set to
        // selectedToggle and only the switch-on branch changes it. The last selected zone's toggle
        // shrinks to 1, with a punch appended after.
        if (!value && selectedToggle == ancientSelected)
        {
            sequences.Join(Toggles[ancientSelected - 1].GetComponent<RectTransform>().DOScale(new Vector3(1f, 1f, 1f), 0.25f)).Append(Toggles[ancientSelected - 1].GetComponent<RectTransform>().DOPunchScale(Toggles[ancientSelected - 1].GetComponent<RectTransform>().localScale * 0.07f, 0.25f, 10, 1f));
        }
        sequences.Play();
    }

    

   

    /// <summary>
    /// Called every frame from Update. Each zone whose toggle is on has its slider unlocked and the
    /// others are locked, with toggles matched to sliders by position.
    /// </summary>
    private void ActivatorFunction()
    {
        NumberOfActivated = 0;

        int i = 0; int lastActiveIndex = 0;
        foreach (var item in Toggles)
        {
            if (item.GetComponent<Toggle>().isOn)
            {

                NumberOfActivated = NumberOfActivated + 1;
                Sliders[i].GetComponent<Slider>().interactable = true;
                lastActiveIndex = i;
            }
            else
            {
                Sliders[i].GetComponent<Slider>().interactable = false;
            }


            i = i + 1;

        }
        // lastActiveIndex is the last zone on, so the time slider is locked when the final zone is
        // selected, since its width is whatever time is left.
        if(NumberOfActivated>0 && lastActiveIndex!= Sliders.Count-1)
        {
            TimeSlider.GetComponent<Slider>().interactable = true;
        }
        else
        {
            TimeSlider.GetComponent<Slider>().interactable = false;
        }
    }

    //Power slider functionalities

    public void Powerlist(float Value, int index)
    { 
        // index is the 1-based selectedToggle, so 0 (no zone) writes nothing. Zone 2 set to 300
        // shows 300 in PowerList[1] and stores 0x01, 0x2C at SpeedList[2] and [3] on a
        // little-endian system, in the slots ControlSizeNewCarto filled.
        if (index-1 >= 0)
        {
            PowerList[index - 1].text =Value.ToString();


            BleManage.SpeedList[(index - 1) * 2] = (System.BitConverter.GetBytes((int)Value)[1]);
            BleManage.SpeedList[((index - 1) * 2) + 1] = (System.BitConverter.GetBytes((int)Value)[0]);

        }
        
    }


    
    /// <summary>
    /// Update starts one of these every frame; the AffichageOk flag lets one run through its body
    /// at a time while later ones wait.
    /// </summary>
    public IEnumerator TimeSliderScale()
    {
        yield return new WaitUntil(() => AffichageOk == true);

        AffichageOk = false;

        int i = 1;
        float widthBefore = 0; float shareBefore = 0;
        float width = 0f; float width2 = 0f;

        if (selectedToggle != 0)
        {
            foreach (var item in Sliders)
            {
                //First we find all slid before the selected one and deploy all of them according to the time percentage
                if (i < selectedToggle)
                {
                    // Zones before the selected one keep their baseline fractions; their pixel
                    // widths and shares are summed to place the selected zone.
                    widthBefore = widthBefore + (MaxWidthSlider * (TimePercentage[i - 1]));
                    shareBefore = shareBefore + TimePercentage[i - 1];

                }

                // The time slider marks the end of the selected zone as a running fraction, so the
                // zone's new share is the slider value minus the zones before it. The last zone is
                // skipped because its width is whatever is left. width keeps the share given up:
                // with four 0.25 zones, zone 2 selected and the slider at 0.4, the new share is
                // 0.15 and width is 0.10.
                if (i == selectedToggle && selectedToggle != Sliders.Count)
                {
                    float ancientTime = TimePercentage[i - 1];
                    TimePercentageMemo[i - 1] = TimeSlider.GetComponent<Slider>().value - shareBefore;
                    item.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxWidthSlider * TimePercentageMemo[i - 1], item.GetComponent<RectTransform>().sizeDelta.y);
                    width2 = item.GetComponent<RectTransform>().sizeDelta.x;
                    item.GetComponent<RectTransform>().anchoredPosition = new Vector2(widthBefore + 0 * width2 - MaxWidthSlider / 2, 0);

                    width = ancientTime - TimePercentageMemo[i - 1];

                }

                //Then we find all the slider after the selected slider and resize them according to the new width of the selected one
                if (i > selectedToggle)
                {
                    // widthBefore is rebuilt from the current pixel widths of every earlier
                    // slider, including ones resized earlier in this loop, so each later zone
                    // starts where the previous one ends.
                    int j = 0; widthBefore = 0f;
                    foreach (var item2 in Sliders)
                    {

                        if (j + 1 < i)
                        {
                            widthBefore = widthBefore + item2.GetComponent<RectTransform>().rect.width; ;
                        }
                        j = j + 1;
                    }

                    // shareAfter is the baseline total of the zones after the selected one; the
                    // freed share is split among them in proportion to their baseline.
                    int b = 1; float shareAfter = 0f;
                    foreach (var item4 in TimePercentage)
                    {
                        if (b > selectedToggle)
                        {
                            shareAfter = shareAfter + item4;
                        }
                        b = b + 1;
                    }

                    if (i != Sliders.Count)
                    {

                        if (shareAfter > 0)
                        {
                            // Continuing the example, shareAfter is 0.5, so zone 3 becomes 0.25 +
                            // 0.10 × 0.25 / 0.5 = 0.30. A negative result is clamped to 0 below.
                            TimePercentageMemo[i - 1] = (TimePercentage[i - 1]) + (width * (TimePercentage[i - 1] / shareAfter));
                        }
                        if (shareAfter == 1)
                        {
                            TimePercentageMemo[i - 1] = 0f;
                        }

                        if (TimePercentageMemo[i - 1] < 0f)
                        {
                            TimePercentageMemo[i - 1] = 0f;
                        }
                        item.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxWidthSlider * TimePercentageMemo[i - 1], item.GetComponent<RectTransform>().sizeDelta.y);
                        width2 = item.GetComponent<RectTransform>().sizeDelta.x;
                        item.GetComponent<RectTransform>().anchoredPosition = new Vector2(widthBefore + 0 * width2 - MaxWidthSlider / 2, 0);


                    }
                    else
                    {
                        if(TimePercentageMemo[i - 1] < 0f)
                        {
                            TimePercentageMemo[i - 1] = 0f;
                        }
                        // The last zone takes the remaining width, and its fraction is read back
                        // from it so the zones fill the full width. In the example that is 800 −
                        // (200 + 120 + 240) = 240, a share of 0.30.
                        item.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxWidthSlider-(widthBefore), item.GetComponent<RectTransform>().sizeDelta.y);
                        width2 = item.GetComponent<RectTransform>().sizeDelta.x;
                        item.GetComponent<RectTransform>().anchoredPosition = new Vector2(widthBefore + 0 * width2 - MaxWidthSlider / 2, 0);
                        TimePercentageMemo[i - 1] = width2 / MaxWidthSlider;
                    }
                }
                i = i + 1;
            }
        }

        // AffichageTime is started only while no run of it holds its flag.
        if (AffichageOk2)
        {
            if (AffichageOk2 && AffichageTime().Current != null)
            {
                AffichageTime().Reset();
            }
            StartCoroutine(AffichageTime());
        }
        
        AffichageOk = true;
    }

    /// <summary>
    /// Turns the working fractions into times against the number typed in TempsMaxCourseInput, one
    /// per TimeList label, in order.
    /// </summary>
    public IEnumerator AffichageTime()
    {
        //I had to wait because the first selection can often lead to synchro issues

        yield return new WaitUntil(() => AffichageOk2 == true);
        AffichageOk2 = false;

        float timeSoFar = 0f; int index = 0;
        foreach (var item in TimeList)
        {
            // TimeFloat stays 0 when the field can't be parsed or the running total is negative.
            // The label then keeps its old text or shows 0, and 0 is still sent to BleManage.
            float TimeFloat = 0f;
            //For each element dedicated to displaying time, we calculate the time TimepPercentGroup*TimeMaxInput 
            
            //Exception for the last subgroup
            if (index == TimeList.Count - 1)
            {
                // The last label shows the remainder rather than its own fraction, so the shown
                // times add up to the maximum before rounding. With 120 and shares 0.25, 0.15,
                // 0.30, 0.30, the labels read 30, 18, 36 and 120 − 84 = 36.
                if (timeSoFar < 0f)
                {
                    item.text = "0";
                }
                else if (float.TryParse(ManagerCourse.TempsMaxCourseInput.text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float TempsMax))
                {
                    // InvariantCulture reads the input with a dot as the decimal mark on every
                    // device locale; text that is not a number yet is skipped like an empty field.
                    TimeFloat = TempsMax -  timeSoFar;
                    item.text = Mathf.Round(TimeFloat).ToString();
                }
                
            }


            else
            {
                // Earlier labels use their own fraction of the maximum, so TimePercentageMemo
                // needs an entry for each of them.
                if (float.TryParse(ManagerCourse.TempsMaxCourseInput.text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float TempsMax))
                {
                    TimeFloat = TimePercentageMemo[index] * TempsMax;
                    item.text = Mathf.Round(TimeFloat).ToString();
                }
            }
            
            //Bluetooth part
            int x = index * 2;

            // BleManage.TimeList holds two bytes per label, in the same byte order as the speeds.
            // A missing pair is appended and the pair at index*2 is then written, so a list that
            // starts empty grows to exactly two bytes per label.
            if (BleManage.TimeList.Count< TimeList.Count*2)
            {
                BleManage.TimeList.Add(System.BitConverter.GetBytes((int)Mathf.Round(TimeFloat))[1]);
                BleManage.TimeList.Add(System.BitConverter.GetBytes((int)Mathf.Round(TimeFloat))[0]);
            }


            BleManage.TimeList[x] = (System.BitConverter.GetBytes((int)Mathf.Round(TimeFloat))[1]);
            BleManage.TimeList[x + 1] = (System.BitConverter.GetBytes((int)Mathf.Round(TimeFloat))[0]);
            
            // The unrounded time is summed, so the last label's remainder comes from exact values.
            timeSoFar = timeSoFar + TimeFloat;

            index = index + 1;
            
        }

        
        AffichageOk2 = true;
        
    }
    //Locking Interactions with cartomoteur panel
    private void ToggleCarto(bool value)
    {
        // Locker off: sliders and toggles are locked and the toggles switched off, which raises
        // the handlers of any that were on, and the launch button is enabled. Locker on: toggles
        // are unlocked and launch is disabled; with no toggles, the button is left as it was.
        if (!value)
        {
            foreach (var item in Sliders)
            {
                item.GetComponent<Slider>().interactable = false;
            }
            foreach (var item in Toggles)
            {
                item.GetComponent<Toggle>().isOn = false;
                item.GetComponent<Toggle>().interactable = false;
            }
            GoToLaunchCourses.GetComponent<Button>().interactable = true;
        }
        else
        {
            foreach (var item in Toggles)
            {

                GoToLaunchCourses.GetComponent<Button>().interactable = false;
                item.GetComponent<Toggle>().interactable = true;
            }
        }
    }

    public IEnumerator TestingHall()
    {
        yield return new WaitForSeconds(4.5f);
        Debug.Log("It's me");
    }
    /// <summary>
    /// While the slider panel is shown, interactability is refreshed and a new TimeSliderScale run
    /// is started every frame; the busy flags keep these runs from overlapping.
    /// </summary>
    void Update()
    {
        if (SliderMenu.activeSelf && !NewCreatedCarto)
        {



            ActivatorFunction();


            StartCoroutine(TimeSliderScale());
            
        }

    }

    void FixedUpdate()
    {

    }


}
