// Wi-Fi, API level and permissions, with the phone's values given to the start.
public class PhoneTests
{
    [Fact]
    public void WifiAndApiLevel()
    {
        string data = AppSession.NewDataDir();
        string[] on = AppSession.Run(data, new[] { "get PanelWifi/textAPI", "call TestWifi.RetrieveInfos", "get PanelWifi/textWifiState", "get PanelWifi/textSSID" },
            "--api", "29", "--ssid", "Piste");
        Assert.Contains("text=\"API Level 29\"", on[0]);
        Assert.Contains("text=\"Wifi enabled...\"", on[2]);
        Assert.Contains("text=\"\"Piste\"\"", on[3]);
        Assert.Contains("UnityMWI1 : API Level 29", AppSession.Log(data));

        string[] off = AppSession.Run(new[] { "call TestWifi.RetrieveInfos", "get PanelWifi/textWifiState", "get PanelWifi/textSSID" }, "--wifi", "off");
        Assert.Contains("text=\"Wifi disabled...\"", off[1]);
        Assert.Contains("text=\"Wifi not connected\"", off[2]);
    }

    [Fact]
    public void PermissionsGrantedThePanelCloses()
    {
        string data = AppSession.NewDataDir();
        string[] a = AppSession.Run(data, new[] { "panels", "wait 1", "get TextBluetoothAuth", "call PermissionsCheck.ButtonClosePermissionChecks", "panels" });
        Assert.Contains("PanelPermissionsChecks", a[0]);
        Assert.Contains("text=\"autorisé\", color=green", a[2]);
        Assert.DoesNotContain("PanelPermissions", a[4]);
        // Asking_Permission asks for its permissions at start.
        Assert.Contains("android.permission.ACCESS_NETWORK_STATE granted", AppSession.Log(data));
    }

    [Fact]
    public void RefusedPermissionAskedAgainAndSettings()
    {
        string data = AppSession.NewDataDir();
        string[] a = AppSession.Run(data, new[]
        {
            "wait 3", "get TextCameraAuth", "get TextPositionEnab", "call PermissionsCheck.ButtonClosePermissionChecks", "panels",
            "call PermissionsCheck.QuitAppGoToSettings", "panels",
        }, "--refuse", "android.permission.CAMERA", "--location", "off");
        Assert.Contains("text=\"non autorisé\", color=red", a[1]);
        Assert.Contains("text=\"désactivé\", color=red", a[2]);
        Assert.Contains("PanelBeforeQuit", a[4]);
        Assert.DoesNotContain("PanelBeforeQuit", a[6]);
        Assert.Contains("PanelPermissionsCheck", a[6]);
        string log = AppSession.Log(data);
        Assert.True(log.Split("REQUESTING CAMERA").Length > 3, "the camera is asked for again every second");
        Assert.Contains("startActivity android.settings.APPLICATION_DETAILS_SETTINGS package:", log);
    }
}
