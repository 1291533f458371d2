/*
 * Holds the race setup form: it checks the name, length and maximum time typed in the config panel
 * and records the start mode. When all checks pass it publishes the race to AppState, the info
 * panel, the two carto views and the Bluetooth manager's byte buffers. Each validator (NameCourse,
 * LongueurDefine, TempsDefine) stores a value and a per-field OK flag. EndButtonFuction reruns any
 * failed check, combines the flags into OkAllDefine, and then either commits or shows an alert.
 * Start wires the input listeners, then loads the previous race from file and commits it;
 * ReturnToEdit parses the info panel text back into the form.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ManagerCourse_V2 : MonoBehaviour {
    public UIDirectory uiDirectory;
    string NomCourse;

    public Bluetooth_Manager_V2 BleManage;

    public CartomoteurV2_V2 CartoSetup;
    public CartomoteurV2_V2 CartoDisplay;

    bool ModeDepartAuto;
    bool ModeDepartManual;
    string ModeCourse;
    float LongueurCourse;
    float TempsMaxCourse;
    public LancementCourse_V2 LancementDeCourse;


    /// <summary>
    /// Stop-mode caption saved at commit so ReturnToEdit can reselect the same option in the
    /// dropdown.
    /// </summary>
    string SaveModeArret;

    /// <summary>
    /// Per-field results of the last validation; EndButtonFuction reads them to colour labels and
    /// decide OkAllDefine. The start-mode flag ModeCourseDefineOk is not one of those it checks.
    /// </summary>
    bool TimeSetOK;
    bool NameCourseSetOK;
    bool ModeCourseDefineOk;
    bool LongueurCourseDefineOk;

    /// <summary>
    /// True only after an EndButtonFuction run in which name, length and time all passed; it keeps
    /// its last value until the next run.
    /// </summary>
    [HideInInspector]
    public bool OkAllDefine;

    public void LoadDefaultRaceOnly(){
        // NewCourses fills the form and runs the validators with the training defaults, then the
        // commit publishes them as if the form had been confirmed.
        NewCourses();
        EndButtonFuction();
    }

    public void SetupDefaultRaceAndCarto(){       
        // File values pass through the same validators as typed input, so an out-of-range saved
        // length still raises the alert and blocks the commit.
        LoadRaceInfoFromFile();
        // Runs before the carto reset below: if AppCorrectlyInitialized is already true,
        // CartoDisplay gets the previous AppState carto here and the default one reaches only the
        // child view afterwards.
        EndButtonFuction();
        try{
            uiDirectory.PanelCartoDisplay.SetActive(true);
            CartomoteurV2_V2 cartotemp = uiDirectory.PanelCartoDisplay.GetComponentInChildren<CartomoteurV2_V2>();
            // The default carto must be in AppState before the view reads it back on the following
            // call.
            AppState.Instance.CurrentCarto = CartoMoteur.GetDefaultCartomoteur();

            cartotemp.SetCartoFromAppStateCurrentCarto();
            AppState.Instance.AppCorrectlyInitialized = true;
        }
        catch{
            Debug.Log("[LANMEREX] unityMC1 CAUGHT !!!!");
            throw new System.Exception("Carto display not set up in UI Directory, or appstate/carto error.");
        }
    }

    public void ResetTrainingDefaultData(){

        // Subscribed to ModeAppChanged in OnEnable; competition modes leave the race untouched.
        if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT){
            // Setting the flag first makes the commit inside SetupDefaultRaceAndCarto also push
            // the current carto to CartoDisplay.
            AppState.Instance.AppCorrectlyInitialized = true;
            SetupDefaultRaceAndCarto();
        }
        
    }






    public void NewCourses(){
        // Setting input text from code does not raise onEndEdit, so each validator is called
        // explicitly after its field.
        uiDirectory.InputRaceConfigName.text = "Entrainement";
        NameCourse("Entrainement");

        uiDirectory.InputRaceConfigRaceLength.text = "15";
        LongueurDefine("15");

        uiDirectory.InputRaceConfigRaceMaxTime.text = "5";
        TempsDefine("5");

        // Index 0 is the manual start; if this changes the index, the dropdown's onValueChanged
        // runs ModeDeDepartDefine once Start has registered it.
        uiDirectory.DropdownRaceConfigStartMode.value = 0;
    }

    public void LoadRaceInfoFromFile(){

        var race_info = InitFileManager.Instance.GetPrevRaceInfoFromTextFile();
       
        uiDirectory.InputRaceConfigName.text = race_info.raceName;
        NameCourse(race_info.raceName);

        // The number goes through ToString and back through float.TryParse, both using the current
        // culture, so the decimal separator matches.
        uiDirectory.InputRaceConfigRaceLength.text = race_info.raceLength.ToString();
        LongueurDefine(race_info.raceLength.ToString());

        uiDirectory.InputRaceConfigRaceMaxTime.text = race_info.maxTime.ToString();
        TempsDefine((race_info.maxTime).ToString());

        // An unknown or missing start mode falls back to index 0, the same as "Manuel".
        switch (race_info.startMode){
            case "Manuel":
                uiDirectory.DropdownRaceConfigStartMode.value = 0;
                break;
            case "Auto":
                uiDirectory.DropdownRaceConfigStartMode.value = 1;
                break;
            default:
                uiDirectory.DropdownRaceConfigStartMode.value = 0;
                break;
        }
    }

    /// <summary>
    /// Reads the committed name from the info panel, not NomCourse, so pending edits in the form
    /// are not reflected.
    /// </summary>
    public string GetNameCourse(){
        return uiDirectory.TextRaceInfoTrainingName.text;
    }

    public bool GetOkAllDefine(){
        return OkAllDefine;
    }

    
    

    /// <summary>
    /// Only the exact empty string fails; a name made of spaces is accepted.
    /// </summary>
    public void NameCourse(string value){
        NomCourse = value;
        if (NomCourse != "")
        {
            NameCourseSetOK = true;
        }
        else
        {
            NameCourseSetOK = false;
        }
    }

    public void ModeCourseDefine()
    {
        Debug.Log("hello");
        // EndButtonFuction reads the dropdown caption directly rather than this field.
        ModeCourse = uiDirectory.DropdownRaceConfigRaceMode.captionText.text;
    }

    /// <summary>
    /// True selects the automatic launch and marks the start mode defined; false only clears
    /// ModeDepartAuto and leaves the launcher and label as they were.
    /// </summary>
    public void ModeDepartDefineAuto(bool value){
        if (value == true)
        {
            ModeDepartAuto = true;
            LancementDeCourse.SetModeDeLancement(ModeDepartAuto);

            uiDirectory.TextRaceInfoTrainingStartMode.text = "Auto";
            ModeCourseDefineOk = true;
        }
        else
        {
            ModeDepartAuto = false;
        }
    }
    
    /// <summary>
    /// Manual counterpart of ModeDepartDefineAuto, with the same one-sided handling of false.
    /// </summary>
    public void ModeDepartDefineManual(bool value){
        if (value == true)
        {
            LancementDeCourse.SetModeDeLancement(false);
            ModeDepartManual = true;
            uiDirectory.TextRaceInfoTrainingStartMode.text = "Manuel";
            ModeCourseDefineOk = true;
        }
        else
        {
            ModeDepartManual = false;
        }
    }

    /// <summary>
    /// Dropdown listener: index 0 selects manual, 1 automatic; any other index changes nothing.
    /// </summary>
    public void ModeDeDepartDefine(int Value){
        if (Value == 0)
        {
            ModeDepartAuto = false;
            ModeDepartManual = true;
            ModeCourseDefineOk = true;
            LancementDeCourse.SetModeDeLancement(false);

            uiDirectory.TextRaceInfoTrainingStartMode.text = "Manuel";
        }
        else
        {
            if (Value == 1)
            {
                ModeDepartAuto = true;
                ModeDepartManual = false;
                uiDirectory.TextRaceInfoTrainingStartMode.text = "Auto";
                ModeCourseDefineOk = true;
                LancementDeCourse.SetModeDeLancement(true);
            }
        }
    }
    

    /// <summary>
    /// Valid length is 5 to 60 m inclusive. Out of range shows the alert, and the value is still
    /// stored in LongueurCourse. Parsing uses the current culture; text that is not a number counts
    /// as 0, out of range.
    /// </summary>
    public void LongueurDefine(string value){

        if (value != ""){ //valeur valide ?
            // On failure TryParse writes 0 into LongueurCourse, and the range test then rejects
            // it; the OK set here is provisional and the block below always overwrites it.
            float.TryParse(value, out LongueurCourse);
            LongueurCourseDefineOk = true;
        }
        else{
            LongueurCourseDefineOk = false;
        }

        if (value != ""){
            // Example: "15" parses to 15, inside 5..60, so the flag is true; "70" fails and opens
            // the length alert.
            if (LongueurCourse <= 60 && LongueurCourse >= 5){
                LongueurCourseDefineOk = true;
            }
            else if ((LongueurCourse > 60) || (LongueurCourse < 5)){
                LongueurCourseDefineOk = false;
                uiDirectory.PanelAlertRaceConfigWrongLength.SetActive(true);
            }
        } 
        else {
            LongueurCourseDefineOk = false;
        } // else -> value == ""

    }

    /// <summary>
    /// Valid max time is 2 to 20 s inclusive. As with length, an out-of-range value (or text that
    /// is not a number, as 0) is stored and flagged, and the alert is shown.
    /// </summary>
    public void TempsDefine(string value){ 

        // An empty field leaves TempsMaxCourse at its previous value but still marks the time as
        // not set.
        if (value != "")
        {
            float.TryParse(value, out TempsMaxCourse); 
        }

        if (value != "")
        {


                // Example: "5" gives 5 and is accepted; "25" is above 20, so the flag drops and
                // the time alert opens.
                if (TempsMaxCourse <= 20 && TempsMaxCourse >= 2){
                TimeSetOK = true;


            } else if ((TempsMaxCourse > 20) || (TempsMaxCourse < 2))
            {
                TimeSetOK = false;
                uiDirectory.PanelAlertRaceConfigWrongTime.SetActive(true);
            }

        }
        else
        {
            TimeSetOK = false;
        }
    }

    /// <summary>
    /// Commit step, also called by LoadDefaultRaceOnly and SetupDefaultRaceAndCarto, so those paths
    /// also switch to the home screen when the data is valid.
    /// </summary>
    public void EndButtonFuction(){

        // If inputs are not empty and some colors are red, try verify the input again
        if (uiDirectory.InputRaceConfigName.text != "" && NameCourseSetOK == false)
        {
            NameCourse(uiDirectory.InputRaceConfigName.text);
        }

        // Re-running LongueurDefine on text that is still out of range reopens the length alert.
        if (uiDirectory.InputRaceConfigRaceLength.text != "" && LongueurCourseDefineOk == false)
        {
            UnityEngine.Debug.LogError("EndButtonF : dansleif");
            LongueurDefine(uiDirectory.InputRaceConfigRaceLength.text);
        }

        if (uiDirectory.InputRaceConfigRaceMaxTime.text != "" && TimeSetOK == false)
        {
            TempsDefine(uiDirectory.InputRaceConfigRaceMaxTime.text);
        }




        // Starts true; each failing field turns it false and colours its label red.
        OkAllDefine = true;
        if (NameCourseSetOK)
        {
            uiDirectory.TextRaceConfigName.color = Color.black;
        }
        else
        {
            OkAllDefine = false;
            uiDirectory.TextRaceConfigName.color = Color.red;
        }

        if (LongueurCourseDefineOk)
        {
            uiDirectory.TextRaceConfigRaceLength.color = Color.black;
        }
        else
        {
            OkAllDefine = false;
            uiDirectory.TextRaceConfigRaceLength.color = Color.red;
        }

        if (TimeSetOK)
        {
            uiDirectory.TextRaceConfigRaceMaxTime.color = Color.black;
        }
        else
        {
            OkAllDefine = false;
            uiDirectory.TextRaceConfigRaceMaxTime.color = Color.red;
        }

        // If all OK, update UI, setup the carto
        if (OkAllDefine)
        {   
        
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine Before...");
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine LongueurCourse : " + LongueurCourse);
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine champ config length : " +  uiDirectory.InputRaceConfigRaceLength.text);
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine champ info length : " + uiDirectory.TextRaceInfoTrainingRaceLength.text);

            // The race mode is always "Standard" here, and the start mode is the dropdown caption
            // text, not the boolean fields.
            AppState.Instance.CurrentRaceInfo = new RaceInfo(NomCourse, "Standard",uiDirectory.DropdownRaceConfigStartMode.captionText.text, LongueurCourse, TempsMaxCourse);
            if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT){
                // Only training saves the race for the next session.
                InitFileManager.Instance.SaveDataForNextSession();
            }

            uiDirectory.TextRaceInfoTrainingName.text = NomCourse;
            uiDirectory.TextRaceInfoTrainingRaceMode.text = uiDirectory.DropdownRaceConfigRaceMode.captionText.text;
            // The " m" suffix matters because ReturnToEdit strips the last two characters before
            // parsing.
            uiDirectory.TextRaceInfoTrainingRaceLength.text = LongueurCourse + " m";
            uiDirectory.TextRaceInfoTrainingStartMode.text = uiDirectory.DropdownRaceConfigStartMode.captionText.text;

            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine After 1...");
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine LongueurCourse : " + LongueurCourse);
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine champ config length : " +  uiDirectory.InputRaceConfigRaceLength.text);
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine champ info length : " + uiDirectory.TextRaceInfoTrainingRaceLength.text);

            SaveModeArret = uiDirectory.DropdownRaceConfigStopMode.captionText.text;

            // Carto durations are in milliseconds: 5 s becomes 5000, and CartoDisplay copies
            // CartoSetup's value.
            CartoSetup.MaxDuration = Mathf.RoundToInt((TempsMaxCourse) * 1000);
            CartoDisplay.MaxDuration = CartoSetup.MaxDuration;
            // Skipped until AppCorrectlyInitialized has been set.
            if (AppState.Instance.AppCorrectlyInitialized){
                CartoDisplay.SetCartoFromAppStateCurrentCarto();
                
            }
            
            // Rounding to 3 decimals keeps "5 s" short; ReturnToEdit later strips the " s".
            uiDirectory.TextRaceInfoTrainingRaceMaxTime.text = System.Math.Round(TempsMaxCourse, 3)  + " s";
            // Each value is sent as two bytes, high byte first, because on a little-endian device
            // GetBytes puts the low byte at index 0. Example: 15 m gives 1500 = 0x05DC, so
            // maxLength becomes {0x05, 0xDC}; higher bytes are dropped, and the valid maxima 6000
            // and 20000 fit.
            BleManage.maxLength[0] = System.BitConverter.GetBytes(Mathf.RoundToInt(LongueurCourse * 100))[1]; // 0.1m
            BleManage.maxLength[1] = System.BitConverter.GetBytes(Mathf.RoundToInt(LongueurCourse * 100))[0];
            // Example: 5 s gives 5000 = 0x1388, stored as {0x13, 0x88}.
            BleManage.maxDuration[0] = System.BitConverter.GetBytes(Mathf.RoundToInt(TempsMaxCourse * 1000))[1]; // 1 ms
            BleManage.maxDuration[1] = System.BitConverter.GetBytes(Mathf.RoundToInt(TempsMaxCourse * 1000))[0];

            uiDirectory.PanelHomeScreen.SetActive(true);
            uiDirectory.PanelConfigRace.SetActive(false);
            uiDirectory.PanelScrollView.SetActive(true);

            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine After 2...");
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine LongueurCourse : " + LongueurCourse);
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine champ config length : " +  uiDirectory.InputRaceConfigRaceLength.text);
            UnityEngine.Debug.Log("MC EndButtonFunction OkAllDefine champ info length : " + uiDirectory.TextRaceInfoTrainingRaceLength.text);


        }
        else
        {
            // On failure the form stays open with its red labels and this alert.
            uiDirectory.PanelAlertRaceConfigNotConfigured.SetActive(true);
        }

    }
    /// <summary>
    /// Reverses the commit by reading the info panel texts; the OK flags are not recomputed and
    /// keep the results of the last validation.
    /// </summary>
    public void ReturnToEdit(){

        NomCourse = uiDirectory.TextRaceInfoTrainingName.text;
        uiDirectory.InputRaceConfigName.text = uiDirectory.TextRaceInfoTrainingName.text;

        // FindIndex returns -1 when no option text matches the displayed value.
        int raceModeIndex = uiDirectory.DropdownRaceConfigRaceMode.options.FindIndex(i => i.text.Equals(uiDirectory.TextRaceInfoTrainingRaceMode.text));
        uiDirectory.DropdownRaceConfigRaceMode.value = raceModeIndex;

        int startModeIndex = uiDirectory.DropdownRaceConfigStartMode.options.FindIndex(i => i.text.Equals(uiDirectory.TextRaceInfoTrainingStartMode.text));
        uiDirectory.DropdownRaceConfigStartMode.value = startModeIndex;

        int stopModeIndex = uiDirectory.DropdownRaceConfigStopMode.options.FindIndex(i => i.text.Equals(SaveModeArret));
        uiDirectory.DropdownRaceConfigStopMode.value = stopModeIndex;
        uiDirectory.DropdownRaceConfigStopMode.value = stopModeIndex;

        // Removes the two-character " m" suffix and parses with the current culture; float.Parse
        // throws if what remains is not a number.
        LongueurCourse = float.Parse(uiDirectory.TextRaceInfoTrainingRaceLength.text.Remove(uiDirectory.TextRaceInfoTrainingRaceLength.text.Length - 2, 2));
        uiDirectory.InputRaceConfigRaceLength.text = LongueurCourse.ToString();

        // Same for time, removing the " s" suffix written at commit.
        TempsMaxCourse = float.Parse(uiDirectory.TextRaceInfoTrainingRaceMaxTime.text.Remove(uiDirectory.TextRaceInfoTrainingRaceMaxTime.text.Length - 2, 2));
        uiDirectory.InputRaceConfigRaceMaxTime.text = TempsMaxCourse.ToString();
        
    }

    // Start is called before the first frame update
    void Start()
    {
        // Defaults the start mode to manual when nothing chose one before Start.
        if (ModeCourseDefineOk == false)
        {
            ModeDepartManual = true;
            uiDirectory.TextRaceInfoTrainingStartMode.text = "Manuel";
            LancementDeCourse.SetModeDeLancement(false);
            
            ModeCourseDefineOk = true;
        }
        
        uiDirectory.InputRaceConfigName.onEndEdit.AddListener( (string value) => {NameCourse(value);} ); // keep edited values if user quits the menu

        // Listeners are added before the setup below, so a dropdown change made while loading the
        // file already reaches ModeDeDepartDefine.
        uiDirectory.DropdownRaceConfigStartMode.onValueChanged.AddListener( (int value) => {ModeDeDepartDefine(value);} );
        
        uiDirectory.InputRaceConfigRaceLength.onEndEdit.AddListener( (string value) => {LongueurDefine(value);} );
        
        uiDirectory.InputRaceConfigRaceMaxTime.onEndEdit.AddListener( (string value) => {TempsDefine(value);} );

        SetupDefaultRaceAndCarto();

    }

    /// <summary>
    /// Runs the same setup as Start after waiting delay seconds of scaled time.
    /// </summary>
    private IEnumerator DelaySetupDefaultRace(float delay){
        yield return new WaitForSeconds(delay);
        SetupDefaultRaceAndCarto();
    }

    
    /// <summary>
    /// OnEnable runs before Start, so the name field's editability is set at once and both handlers
    /// react to later mode changes.
    /// </summary>
    void OnEnable(){
        AppState.Instance.ModeAppChanged += EnableEditRaceNameDependingOnAppMode;

        AppState.Instance.ModeAppChanged += ResetTrainingDefaultData;
        EnableEditRaceNameDependingOnAppMode();
    }
    void OnDisable(){
        AppState.Instance.ModeAppChanged -= EnableEditRaceNameDependingOnAppMode;
        AppState.Instance.ModeAppChanged -= ResetTrainingDefaultData;
    }    

    /// <summary>
    /// Training locks the race name field and other modes allow editing; this uses
    /// UIDirectory.Instance, not the uiDirectory field.
    /// </summary>
    public void EnableEditRaceNameDependingOnAppMode(){
        if (AppState.Instance.CurrentMode == AppState.ModeApp.ENTRAINEMENT){
            UIDirectory.Instance.InputRaceConfigName.interactable = false;
        }
        else{
            UIDirectory.Instance.InputRaceConfigName.interactable = true;
        }
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
