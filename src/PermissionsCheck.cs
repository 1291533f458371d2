/*
 * Gates the app on four Android runtime permissions (external storage write, camera, fine
 * location, BLUETOOTH_ADMIN) and on the location service being switched on, showing each state as
 * a red or green label. Start subscribes the permission callbacks, then asks the system directly;
 * if all five pass it paints every label green and deactivates its own GameObject, otherwise it
 * shows the panel and starts a coroutine that polls once a second. Each pass requests whatever is
 * missing and caches results in bool flags, which the callbacks also update for storage and
 * camera. UI buttons close the check or open this app's Android settings page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;

public class PermissionsCheck : MonoBehaviour
{
    //MainMenu
    public GameObject PanelPermissionsCheck;
    public Text TextfilesAuth;
    public Text TextCameraAuth;
    public Text TextPositionAuth;
    public Text TextBluetoothAuth;
    public Text TextPositionEnab;
    public Button ButtonCheckPermissions;

    //Check authorization
    private PermissionCallbacks permCallbacks; //les callbacks catch user interraction
    /// <summary>
    /// Cached results of the checks. Once a Check* method sees a flag true it keeps it true without
    /// asking the system again, so these are the state the polling loop actually tests.
    /// </summary>
    private bool authFile = false;
    private bool authCame = false;
    private bool authLoca = false;
    private bool authblto = false;
    /// <summary>
    /// Unlike the four permission flags, this one is rewritten from Input.location.isEnabledByUser
    /// on every pass, in both directions.
    /// </summary>
    private bool enabloca = false;

    //display par défaut
    private string suffixDisabled = "désactivé";
    private string suffixEnabled = "activé";
    private string suffixUnauthorized = "non autorisé";
    private string suffixAuthorized = "autorisé";
    public Color colorOK = Color.green;
    public Color colorNotOK = Color.red;

    private bool allAskedOnce = false;
    public GameObject PanelBeforeQuit;

    //loop infini
    private IEnumerator CoroutCheckPermissions;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        //SET UP CALLBACKS
        permCallbacks = new PermissionCallbacks();
        // These handlers run only for requests that pass permCallbacks, so they must be attached
        // before the coroutine issues its first request.
        permCallbacks.PermissionGranted += PermissionCallbacks_PermissionGranted; //"user give authorization for an app"
        permCallbacks.PermissionDenied += PermissionCallbacks_PermissionDenied; //"user deny authorization for an app"
        permCallbacks.PermissionDeniedAndDontAskAgain += PermissionCallbacks_PermissionDeniedAndDontAskAgain; //"user deny authorization for an app and dont want to be asked again"

        ButtonCheckPermissions.GetComponentInChildren<Text>().text = "Fermer";

        //SET UP COROUTINE CHECK
        CoroutCheckPermissions = CheckPermissionsStates();

        //CHECKING EVERYTHING AT THE START, 4 permissions and 1 enabled MANAGED, IF ALL OK then GameObject will be disabled
        if (AllChecksOk(false)) { EverythingOKDisplay(); this.gameObject.SetActive(false); }
        else { BeginCheckPermissions(); }
    }

    /// <summary>
    /// The same stored enumerator is started each time, so a stop followed by a new start resumes
    /// it where it paused rather than from the top.
    /// </summary>
    public void BeginCheckPermissions()
    {
        PanelPermissionsCheck.SetActive(true);
        StartCoroutine(CoroutCheckPermissions);
    }

    /// <summary>
    /// Stopping needs that exact IEnumerator instance, which is why it is kept in a field instead
    /// of calling CheckPermissionsStates again.
    /// </summary>
    public void EndCheckPermissions()
    {
        StopCoroutine(CoroutCheckPermissions);
    }

    //MAIN LOOP!
    IEnumerator CheckPermissionsStates()
    {
        // The condition reads only the cached flags, so the loop ends only after the Check* calls
        // or the callbacks have set all five true.
        while (!AllChecksOk(true))
        {
            //1)check storage
            CheckAuthStorage();
            //2)check camera
            CheckAuthCamera();
            //3)check position
            CheckAuthLocation();
            //4)check Bluetooth search
            CheckAuthBluetooth();
            //5)check enabled
            CheckPositionEnabled();

            // Example: storage refused, rest granted. The pass re-requests storage, the flags are
            // not all true, so it waits one second, re-enables the button and loops; a grant
            // callback arriving during the wait sets authFile and the next test passes.
            if (!AllChecksOk(true))
            {
                yield return new WaitForSeconds(1f);
                ButtonCheckPermissions.interactable = true;
            }
            else
            {
                // No wait here: the while condition is now false, so the loop exits right after
                // relabeling the button.
                ButtonCheckPermissions.interactable = true;
                ButtonCheckPermissions.GetComponentInChildren<Text>().text = "Fermer";
            }
        }
        //finaly check : everything is fine
        if (AllChecksOk(true))
        {
            // Repaints every label green; the flags are already all true at this point.
            EverythingOKDisplay();
        }
    }

    //CheckBoolOnly : uniquement les bools mis à jour, sinon interrogation du système
    private bool AllChecksOk(bool CheckBoolOnly)
    {
        bool allOk = false;
        if (CheckBoolOnly)
        {
            // Cheap path used by the polling loop: no system calls, just the five cached flags.
            allOk = authFile && authCame && authLoca && authblto && enabloca;
        }
        else
        {
            // Live path used by Start and the close button: asks Android for each permission and
            // reads the location toggle, ignoring the cached flags.
            allOk = Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite) &&
                Permission.HasUserAuthorizedPermission(Permission.Camera) &&
                Permission.HasUserAuthorizedPermission(Permission.FineLocation) &&
                Permission.HasUserAuthorizedPermission("android.permission.BLUETOOTH_ADMIN") &&
                Input.location.isEnabledByUser;
        }
        return allOk;
    }

    //!! NOT A PERMISSION: location MUST be turner ON by user
    private void CheckPositionEnabled()
    {
        // The location toggle is a device setting, not a permission, so nothing is requested here;
        // the label just mirrors the current state.
        if (!Input.location.isEnabledByUser)
        {
            Debug.LogError("unityPC8 LANMEREX please enable location popup here");
            enabloca = false;
            TextPositionEnab.color = colorNotOK;
            TextPositionEnab.text = suffixDisabled;
        }
        else
        {
            enabloca = true;
            TextPositionEnab.color = colorOK;
            TextPositionEnab.text = suffixEnabled;
        }
    }

    private void CheckAuthBluetooth()
    {
        // While the flag is false the label is set red first, then turned green in the same pass
        // if the system already reports the grant.
        if (!authblto)
        {
            TextBluetoothAuth.color = colorNotOK;
            TextBluetoothAuth.text = suffixUnauthorized;
            // A grant for this name falls to the callbacks' default case, so authblto becomes true
            // only on a later pass, when HasUserAuthorizedPermission returns true.
            if (!Permission.HasUserAuthorizedPermission("android.permission.BLUETOOTH_ADMIN")) { Debug.LogWarning("unityPC REQUESTING location"); Permission.RequestUserPermission("android.permission.BLUETOOTH_ADMIN", permCallbacks); }
            else
            {
                authblto = true;
                TextBluetoothAuth.color = colorOK;
                TextBluetoothAuth.text = suffixAuthorized;
            }
        }
        else
        {
            authblto = true;
            TextBluetoothAuth.color = colorOK;
            TextBluetoothAuth.text = suffixAuthorized;
        }
    }

    private void CheckAuthLocation()
    {
        if (!authLoca)
        {
            TextPositionAuth.color = colorNotOK;
            TextPositionAuth.text = suffixUnauthorized;
            // As with Bluetooth, the callbacks do not handle FineLocation; authLoca is set only by
            // this method seeing the grant on a following pass.
            if (!Permission.HasUserAuthorizedPermission(Permission.FineLocation)) { Debug.LogWarning("unityPC REQUESTING location"); Permission.RequestUserPermission(Permission.FineLocation, permCallbacks); }
            else
            {
                authLoca = true;
                TextPositionAuth.color = colorOK;
                TextPositionAuth.text = suffixAuthorized;
            }
        } else
        {
            authLoca = true;
            TextPositionAuth.color = colorOK;
            TextPositionAuth.text = suffixAuthorized;
        }
    }

    private void CheckAuthStorage()
    {
        if (!authFile)
        {
            TextfilesAuth.color = colorNotOK;
            TextfilesAuth.text = suffixUnauthorized;
            // If the dialog grants storage, PermissionCallbacks_PermissionGranted sets authFile at
            // once, before the next pass reaches here.
            if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite)) { Debug.LogWarning("unityPC REQUESTING ExtStorWrite"); Permission.RequestUserPermission(Permission.ExternalStorageWrite, permCallbacks); }
            else
            {
                authFile = true;
                TextfilesAuth.color = colorOK;
                TextfilesAuth.text = suffixAuthorized;
            }
        } else
        {
            authFile = true;
            TextfilesAuth.color = colorOK;
            TextfilesAuth.text = suffixAuthorized;
        }
    }

    private void CheckAuthCamera()
    {
        if (!authCame)
        {
            TextCameraAuth.color = colorNotOK;
            TextCameraAuth.text = suffixUnauthorized;
            // Camera follows the storage pattern: the grant callback or the next pass, whichever
            // comes first, flips authCame.
            if (!Permission.HasUserAuthorizedPermission(Permission.Camera)) { Debug.LogWarning("unityPC REQUESTING CAMERA"); Permission.RequestUserPermission(Permission.Camera, permCallbacks); }
            else
            {
                authCame = true;
                TextCameraAuth.color = colorOK;
                TextCameraAuth.text = suffixAuthorized;
            }
        } else
        {
            authCame = true;
            TextCameraAuth.color = colorOK;
            TextCameraAuth.text = suffixAuthorized;
        }
    }

    // Called when a permission has been granted to the application.
    private void PermissionCallbacks_PermissionGranted(string permissionName)
    {
        Debug.Log($"[LANMEREX] unityPC1 : Permission granted : {permissionName}");
        switch (permissionName)
        {
            // Only storage and camera names are mapped to flags and labels; any other name is just
            // logged.
            case Permission.ExternalStorageWrite: authFile = true; TextfilesAuth.color = colorOK; TextfilesAuth.text = suffixAuthorized; break;
            case Permission.Camera: authCame = true; TextCameraAuth.color = colorOK; TextCameraAuth.text = suffixAuthorized; break;
            default: Debug.Log ($"[LANMEREX] unityPC1 : Bizarre d'arriver là : {permissionName}"); break;
        }
    }

    // Called when the user denies a permission to the application.
    private void PermissionCallbacks_PermissionDenied(string permissionName)
    {
        Debug.Log($"[LANMEREX] unityPC2 : Permission Denied : {permissionName}");
        switch (permissionName)
        {
            // Resetting the flag makes the next pass, one second later, call RequestUserPermission
            // again for this permission.
            case Permission.ExternalStorageWrite: authFile = false; TextfilesAuth.color = colorNotOK; TextfilesAuth.text = suffixUnauthorized; break;
            case Permission.Camera: authCame = false; TextCameraAuth.color = colorNotOK; TextCameraAuth.text = suffixUnauthorized; break;
            default: Debug.Log ($"[LANMEREX] unityPC2 : Bizarre d'arriver là : {permissionName}"); break;
        }
    }

    // Called when the user denies a permission, and will not be asked again.
    private void PermissionCallbacks_PermissionDeniedAndDontAskAgain(string permissionName)
    {
        Debug.Log($"[LANMEREX] unityPC3 : Permission Denied & Dont Ask Again : {permissionName}");
        switch (permissionName)
        {
            // Handled the same as a plain denial: flag false and red label, so the loop keeps
            // calling the request for it.
            case Permission.ExternalStorageWrite: authFile = false; TextfilesAuth.color = colorNotOK; TextfilesAuth.text = suffixUnauthorized; break;
            case Permission.Camera: authCame = false; TextCameraAuth.color = colorNotOK; TextCameraAuth.text = suffixUnauthorized; break;
            default: Debug.Log ($"[LANMEREX] unityPC3 : Bizarre d'arriver là : {permissionName}"); break;
        }
    }

    //THIS FUNCTION IS CALLED BY THE UI BUTTON
    public void ButtonClosePermissionChecks()
    {
        // Decides on the live system state, not the cached flags. On failure the check panel is
        // swapped for the before-quit panel; on success the whole object is deactivated, which in
        // Unity also halts its coroutines.
        if (!AllChecksOk(false))
        {
            Debug.LogWarning("unityPCX LANMEREX ButtonClosePermissionChecks NOT AllChecksOk");
            PanelPermissionsCheck.SetActive(false);
            PanelBeforeQuit.SetActive(true);
        }
        else
        {
            Debug.Log("unityPCX LANMEREX ButtonClosePermissionChecks AllChecksOk");
            this.gameObject.SetActive(false);
        }
        // Logged after both branches.
        Debug.LogWarning("unityPC7 LANMEREX app will go on ok !");
    }

    //THIS FUNCTION IS CALLED BY THE UI BUTTON
    public void OpenSettingsApp()
    {
        Debug.Log("unityPCX LANMEREX OpenSettingsApp");
        try
        {
            // Builds an application-details settings intent whose data is a "package:" URI for
            // this app's own package name; the using blocks release the Java references when done.
            using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string packageName = currentActivity.Call<string>("getPackageName");

                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                {
                    // addCategory and setFlags return the Intent itself, hence the
                    // AndroidJavaObject return type, which is not used.
                    intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                    intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                    currentActivity.Call("startActivity", intentObject);
                }
            }
        }
        catch (System.Exception e)
        {
            // Any failure in the Java bridge, for example when not running on Android, is logged
            // here and not rethrown, so the caller continues.
            Debug.LogException(e);
        }
    }

    //THIS FUNCTION IS CALLED BY THE UI BUTTON
    public void QuitAppGoToSettings()
    {
        Debug.Log("unityPCX LANMEREX QuitAppGoToSettings");
        // Runs as a coroutine so the panel swap can wait one frame after the settings activity is
        // started.
        StartCoroutine(QuitAfterOpeningSettings());
    }

    IEnumerator QuitAfterOpeningSettings()
    {
        Debug.Log("unityPCX LANMEREX QuitAfterOpeningSettings");
        OpenSettingsApp();
        // Yielding 0 resumes on the next frame.
        yield return 0;//attendre la frame suivante

        // Leaves the check panel showing, with the polling loop able to pick up changes made in
        // settings if it is still running.
        PanelBeforeQuit.SetActive(false);
        PanelPermissionsCheck.SetActive(true);
    }

    /// <summary>
    /// Changes only the labels; the cached flags are left as they are.
    /// </summary>
    private void EverythingOKDisplay()
    {
        TextfilesAuth.color = colorOK;
        TextCameraAuth.color = colorOK;
        TextPositionAuth.color = colorOK;
        TextBluetoothAuth.color = colorOK;
        TextPositionEnab.color = colorOK;
        TextfilesAuth.text = suffixAuthorized;
        TextCameraAuth.text = suffixAuthorized;
        TextPositionAuth.text = suffixAuthorized;
        TextBluetoothAuth.text = suffixAuthorized;
        TextPositionEnab.text = suffixEnabled;
    }
}
