/*
 * Keeps app-wide state in one scene object reached through Instance. Each property setter stores
 * its value, then raises the matching event so that listeners can refresh. Awake keeps the first
 * instance and destroys the GameObject of any later one. Instance is null until that first Awake
 * runs.
 */
using UnityEngine;

public class AppState : MonoBehaviour
{
	/// <summary>
	/// Changing CurrentMode raises ModeAppChanged with no argument, so listeners read CurrentMode
	/// back to learn the new mode.
	/// </summary>
	public enum ModeApp
	{
		ENTRAINEMENT,
		COMPETITION_TOUR,
		COMPETITION_CLOUD
	}
	private static AppState instance;
	/// <summary>
	/// The setter is public, so any caller can replace the singleton without going through the
	/// duplicate check in Awake.
	/// </summary>
	public static AppState Instance
	{
		get
		{
			return instance;
		}
		set
		{
			instance = value;
		}
	}
    private AppState() { }
    static AppState()
    {
    }

    /// <summary>
    /// This field is not serialized, unlike the state below it, so it starts null and is filled
    /// only through CurrentCarto.
    /// </summary>
    private CartoMoteur currentCarto;
    public delegate void OnBoolChangedDelegate(bool state);
    public delegate void OnStringChangedDelegate(string newString);
    public delegate void OnVoidChangedDelegate();
    public delegate void OnModeAppChangedDelegate(ModeApp newModeApp);
    public event OnBoolChangedDelegate BluetoothStateChanged;
    public event OnStringChangedDelegate NameEngineChanged;
    public event OnStringChangedDelegate NameWifiChanged;
    public event OnStringChangedDelegate TeamNameChanged;
    public event OnVoidChangedDelegate ModeAppChanged;
    public event OnVoidChangedDelegate CurrentRaceInfoChanged;
    public event OnVoidChangedDelegate CurrentCartoChanged;
    public event OnBoolChangedDelegate CompetitionRaceJoinedChanged;
    public event OnBoolChangedDelegate ModifCartoAllowedChanged;

    /// <summary>
    /// These serialized fields show in the Inspector; both name fields read "Non connecté" until a
    /// connection name is set.
    /// </summary>
    [SerializeField]
    private string connectedEngineName = "Non connecté";
    [SerializeField]
    private string connectedWifiName = "Non connecté";
    [SerializeField]
    private string teamName;
    [SerializeField]
    private bool bluetoothConnected;
    [SerializeField]
    private bool appCorrectlyInitialized;
    [SerializeField]
    private RaceInfo currentRaceInfo;
    [SerializeField]
    private ModeApp currentMode;
    [SerializeField]
    private bool competitionRaceJoined;
    [SerializeField]
    private bool modifCartoAllowed = true;
    /// <summary>
    /// Defaults to true; every assignment logs and raises the event, even when the new value equals
    /// the old one.
    /// </summary>
    public bool ModifCartoAllowed
    {
        get
        {
            return modifCartoAllowed;
        }
        set
        {
            modifCartoAllowed = value;
            Debug.Log("TESTFROM APST : modCAllowed : "+value.ToString());
            ModifCartoAllowedChanged?.Invoke(value);
        }
    }
    public bool CompetitionRaceJoined
    {
        get
        {
            return competitionRaceJoined;
        }

        set
        {
            competitionRaceJoined = value;
            CompetitionRaceJoinedChanged?.Invoke(value);
        }
    }
    /// <summary>
    /// Raises CurrentCartoChanged without a payload, so handlers read CurrentCarto, which may be
    /// null.
    /// </summary>
    public CartoMoteur CurrentCarto
    {
        get
        {
            return currentCarto;
        }

        set
        {
            currentCarto = value;
            CurrentCartoChanged?.Invoke();
        }
    }
    public string TeamName
    {
        get
        {
            return teamName;
        }

        set
        {
            teamName = value;
            TeamNameChanged?.Invoke(value);
        }
    }
    public ModeApp CurrentMode
    {
        get
        {
            return currentMode;
        }

        set
        {
            currentMode = value;
            ModeAppChanged?.Invoke();
        }
    }
    public RaceInfo CurrentRaceInfo
    {
        get
        {
            return currentRaceInfo;
        }

        set
        {
            currentRaceInfo = value;
            CurrentRaceInfoChanged?.Invoke();
        }
    }
    /// <summary>
    /// Unlike the other properties, this setter raises no event, so code that needs the flag must
    /// poll it.
    /// </summary>
    public bool AppCorrectlyInitialized
    {
        get
        {
            return appCorrectlyInitialized;
        }

        set
        {
            appCorrectlyInitialized = value;
        }
    }
    /// <summary>
    /// The log is written before the state changes, so it shows the value about to be applied.
    /// </summary>
    public bool BluetoothConnected
    {
        get
        {
            return bluetoothConnected;
        }

        set
        {
            Debug.LogWarning("BM AppState : BluetoothConnected <- "+value);
            bluetoothConnected = value;
            BluetoothStateChanged?.Invoke(value);
        }
    }
    public string ConnectedEngineName
    {
        get
        {
            return connectedEngineName;
        }

        set
        {
            connectedEngineName = value;
            NameEngineChanged?.Invoke(value);
        }
    }
    public string ConnectedWifiName
    {
        get
        {
            return connectedWifiName;
        }

        set
        {
            connectedWifiName = value;
            NameWifiChanged?.Invoke(value);
        }
    }

    void Awake()
    {
        // A second AppState destroys its own GameObject and leaves instance to the first one.
        if (instance != null && instance != this)
        {
            Debug.LogError("DESTROYING APPSTATE");
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        // Set to false on every surviving Awake, so whichever code finishes setup is what marks
        // the app as initialized.
        AppCorrectlyInitialized = false;
    }

    public void TestSingleton(int zeroOne)
    { 
    }

}
