/*
 * Collects and validates the race setup entered in the race panel: name, start mode, length and
 * maximum time. Start wires the inputs and the start-mode dropdown so each value is checked when
 * editing ends, setting one validity flag per field. EndButtonFuction reads those flags and marks
 * missing fields in red. On success it copies the values into the summary texts, the mapping's
 * MaxDuration and the Bluetooth manager's byte arrays, then switches panels. ReturnToEdit reads
 * the summary texts back into the inputs, so those texts hold the last confirmed race.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;
using UnityEngine.SceneManagement;

public class ManagerCourse : MonoBehaviour
{
    private string NomCourse;

    public Bluetooth_Manager BleManage;

    [Tooltip("Texte informatif du champ nom de course")]
    public Text TextNom;

    [Tooltip("Inputfield pour entrer le nom de la course")]
    public InputField InputFieldNomCourse;

    [Tooltip("Text field où on veut afficher le nom de la course")]
    public Text RetourNomCourse;

    [Tooltip("Text field où on veut afficher le mode de départ")]
    public Text RetourModeDepart;

    public CartomoteurV2_V2 CartoSetup;

    bool ModeDepartAuto;
    bool ModeDepartManual;

    [SerializeField, Header("Gestion du mode de course")]
    public Text ModeCourseConfig;

    public Text RetourModeCourse;

    public Dropdown ModeDeDepart;

    public Dropdown ModeDArret;

    public Dropdown ModeDeCourse;

    string ModeCourse;

    float LongueurCourse;

    float TempsMaxCourse;

    [SerializeField, Header("Configuration des variables de course")]
    public InputField LongeurCourseInput;

    public InputField TempsMaxCourseInput;

    public Text RetourLongueur;

    public Text RetourTemps;

    public LancementCourse LancementDeCourse;

    [SerializeField, Header("panels reliés à la configuration de course")]
    public GameObject PanelBase;

    public GameObject PanelCourse;

    public GameObject PanelAlertNotDefine;

    public GameObject PanelScrolview;

    public Text ModeDepartTitle;

    public Text LongueurTitle;

    public Text TimeTitle;

    public GameObject PanelAlertTempsIncorrect;

    public GameObject PanelAlertLongueurIncorrect;

    string SaveModeArret;

    bool TimeSetOK;

    bool NameCourseSetOK;

    bool ModeCourseDefineOk;

    bool LongueurCourseDefineOk;

    /// <summary>
    /// Within this class it is set only by EndButtonFuction, and it stays true after a successful
    /// confirm until a later call fails.
    /// </summary>
    public bool OkAllDefine = new bool();

    public void NewCourses() {
        // On vide le contenu des inputs lorsque l'utilisateur clique sur "Nouvelle course"
        InputFieldNomCourse.text = "";
        // Only the text is cleared; the validity flags and stored values keep whatever the last
        // edit set.
        LongeurCourseInput.text = "";
        TempsMaxCourseInput.text = "";
    }


    public string GetNameCourse()
    {
        // Returns the confirmed name from the summary, which changes only when EndButtonFuction
        // succeeds, not the name being typed.
        return RetourNomCourse.text;
    }


    public bool GetOkAllDefine()
    {
        return OkAllDefine;
    }

    // On défini le nom de la course
    public void NameCourse (string value)
    {
        NomCourse = value; 

        // Only the empty string is rejected; a name made of spaces counts as set.
        if (NomCourse != "")
        {
            NameCourseSetOK = true;
        }
        else
        {
            NameCourseSetOK = false;
        }
        Debug.Log(NameCourseSetOK);
    }



    //On défini le mode de course
    public void ModeCourseDefine()
    {
        Debug.Log("hello");
        ModeCourse = ModeDeCourse.captionText.text;
    }

    /// <summary>
    /// Toggle handler. Turning the toggle off only clears ModeDepartAuto and leaves
    /// ModeCourseDefineOk and the launch mode unchanged.
    /// </summary>
    public void ModeDepartDefineAuto(bool value)
    {
        if (value)
        {
 
            ModeDepartAuto = true;
            LancementDeCourse.SetModeDeLancement(ModeDepartAuto);
            RetourModeDepart.text = "Auto";
            ModeCourseDefineOk = true;
        }
        else
        {
            ModeDepartAuto = false;
        }
    }

    public void ModeDepartDefineManual(bool value)
    {
        if (value)
        {
                LancementDeCourse.SetModeDeLancement(false);
                ModeDepartManual = true;
                RetourModeDepart.text = "Manuel";
                ModeCourseDefineOk = true;
        }
        else
        {
            ModeDepartManual = false;
        }
    }


    /// <summary>
    /// Dropdown index 0 selects manual start and 1 selects automatic start; any other index changes
    /// nothing.
    /// </summary>
    public void ModeDeDepartDefine(int Value)
    {
        if(Value == 0)
        {
            ModeDepartAuto = false;
            ModeDepartManual = true;
            ModeCourseDefineOk = true;
            LancementDeCourse.SetModeDeLancement(false);
            RetourModeDepart.text = "Manuel";

        }else if (Value == 1)
        {
            ModeDepartAuto = true;
            ModeDepartManual = false;
            RetourModeDepart.text = "Auto";
            ModeCourseDefineOk = true;
            LancementDeCourse.SetModeDeLancement(true);
        }     
    }


    //On défini la longueur de la course
    public void LongueurDefine(string value)
    {
        // Parsing uses the current culture, so "12.5" and "12,5" are read differently depending on
        // the device locale; text that is not a number counts as 0, out of range.
        if (value != "")
        {
            float.TryParse(value, out LongueurCourse);
            LongueurCourseDefineOk = true;
        }
        else
        {
            LongueurCourseDefineOk = false;
        }
        Debug.Log("OK or not:" + (value != ""));

        if (value != "")
        {
            // Valid lengths are 5 to 60 m inclusive: "60" passes, while "61" or "4" opens the
            // length alert and clears the flag.
            if (LongueurCourse<=60 && LongueurCourse >= 5)
            {
                LongueurCourseDefineOk = true;
            }
            else if (LongueurCourse > 60 || LongueurCourse < 5)
            {
                LongueurCourseDefineOk = false;
                PanelAlertLongueurIncorrect.SetActive(true);
            }
        }
        else
        {
            LongueurCourseDefineOk = false;
        }
        Debug.Log(value + "," + LongueurCourseDefineOk.ToString());
    }

    //On défini le temps maximal de la course
    public void TempsDefine(string value)
    {
        if (value != "")
        {
            // An empty entry leaves the previous TempsMaxCourse in place, but the flag below is
            // cleared.
            float.TryParse(value, out TempsMaxCourse);
        }
        // Valid times are 2 to 20 seconds inclusive. A rejected value (text that is not a number
        // as 0) is still stored in TempsMaxCourse but blocks EndButtonFuction through TimeSetOK.
        if (value != "")
        {
            if (TempsMaxCourse <= 20 && TempsMaxCourse >= 2)
            {
                TimeSetOK = true;
            }
            else if (TempsMaxCourse > 20 || TempsMaxCourse < 2)
            {
                TimeSetOK = false;
                PanelAlertTempsIncorrect.SetActive(true);
            }
        }
        else
        {
            TimeSetOK = false;
        }

        Debug.Log(TimeSetOK);
    }

    //EndButtonFuction, affichage textes à l'utilisateur + transition visuelle entre les données entrées au joueur
    public void EndButtonFuction()
    {
        Debug.Log("hello");
        // Starts true and each failed check clears it. All three checks run, so every missing
        // field turns red at once. The start mode is not checked here.
        OkAllDefine = true;

        if (NameCourseSetOK)
        {
            TextNom.color = Color.black;
        }
        else
        {
            OkAllDefine = false;
            TextNom.color = Color.red;
        }

        if (LongueurCourseDefineOk)
        {
            LongueurTitle.color = Color.black;
        }
        else
        {
            OkAllDefine = false;
            LongueurTitle.color = Color.red;
        }

        if (TimeSetOK)
        {
            TimeTitle.color = Color.black;
        }
        else
        {
            OkAllDefine = false;
            TimeTitle.color = Color.red;
        }

        if (OkAllDefine)
        {
            RetourNomCourse.text = NomCourse;
            RetourModeCourse.text = ModeDeCourse.captionText.text;
            RetourLongueur.text = LongueurCourse.ToString() + " m";
            // The start-mode summary is taken from the dropdown caption, replacing the Auto or
            // Manuel text written by the mode handlers.
            RetourModeDepart.text = ModeDeDepart.captionText.text;
            SaveModeArret = ModeDArret.captionText.text;

            // Seconds become milliseconds: 2.5 s gives 2500.
            CartoSetup.MaxDuration = Mathf.RoundToInt(TempsMaxCourse * 1000);
            RetourTemps.text = Math.Round(TempsMaxCourse,3).ToString() + " s";

            // The length is sent as centimetres in two bytes, high byte first, given little-endian
            // BitConverter output. For example, 12.5 m gives 1250 = 0x04E2, so maxLength becomes
            // {0x04, 0xE2}. The 60 m ceiling (6000) fits in 16 bits.
            BleManage.maxLength[0] = (BitConverter.GetBytes(Mathf.RoundToInt(LongueurCourse*100))[1]);
            BleManage.maxLength[1] = (BitConverter.GetBytes(Mathf.RoundToInt(LongueurCourse * 100))[0]);

            // Same layout in milliseconds: the 20 s maximum gives 20000 = 0x4E20, which still fits
            // in two bytes.
            BleManage.maxDuration[0] = (BitConverter.GetBytes(Mathf.RoundToInt(TempsMaxCourse * 1000))[1]);
            BleManage.maxDuration[1] = (BitConverter.GetBytes(Mathf.RoundToInt(TempsMaxCourse * 1000))[0]);

            PanelBase.SetActive(true);
            PanelCourse.SetActive(false);
            PanelScrolview.SetActive(true);
        }
        else
        {
            PanelAlertNotDefine.SetActive(true);
        }
        
        
    }


    public void ReturnToEdit()
    {
        // The summary texts are the only copy of the confirmed values, so editing restarts from
        // them.
        NomCourse = RetourNomCourse.text;
        InputFieldNomCourse.text = RetourNomCourse.text;

        // FindIndex returns -1 when no option text matches.
        int NewIndexMode = ModeDeCourse.options.FindIndex(i => i.text.Equals(RetourModeCourse.text));
        ModeDeCourse.value = NewIndexMode;

        // When the index changes, setting the start-mode dropdown raises onValueChanged, which
        // runs ModeDeDepartDefine through the listener added in Start.
        int NewIndexDepartMode = ModeDeDepart.options.FindIndex(i => i.text.Equals(RetourModeDepart.text));
        ModeDeDepart.value = NewIndexDepartMode;

        int NewIndexModeArret = ModeDArret.options.FindIndex(i => i.text.Equals(SaveModeArret));
        ModeDArret.value = NewIndexModeArret;

        ModeDArret.value = NewIndexModeArret; // <=-----Le fait de faire changer le ModeD'arret change le ModeDarret stocké donc je mets 2 fois pour reset la valeur.
       

        // Strips the two-character unit suffix (" m" or " s") written by EndButtonFuction before
        // parsing. This expects EndButtonFuction to have succeeded first; any other text makes
        // float.Parse throw.
        LongueurCourse = float.Parse(RetourLongueur.text.Remove(RetourLongueur.text.Length - 2,2));
        LongeurCourseInput.text = LongueurCourse.ToString();

        TempsMaxCourse = float.Parse(RetourTemps.text.Remove(RetourTemps.text.Length - 2, 2));
        TempsMaxCourseInput.text = TempsMaxCourse.ToString();

    }
        

    private void Start()
    {
            
        // Defaults to manual start unless a mode handler already set a mode before Start ran.
        if (!ModeCourseDefineOk)
        {
            ModeDepartManual = true;
            RetourModeDepart.text = "Manuel";
            LancementDeCourse.SetModeDeLancement(false);
            ModeCourseDefineOk = true;
        }


        // Validation runs on onEndEdit, so a value counts only once the user finishes editing the
        // field.
        InputFieldNomCourse.onEndEdit.AddListener(value =>
        {
            NameCourse(value);
        });

 
        ModeDeDepart.onValueChanged.AddListener(value =>
        {
            ModeDeDepartDefine(value);
        });


        LongeurCourseInput.onEndEdit.AddListener(value =>
        {
            LongueurDefine(value);
        });

        TempsMaxCourseInput.onEndEdit.AddListener(value =>
        {
            TempsDefine(value);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
