// Jobs 4 and 13: the app's mode, and competition through the race server stand-in.
public class CompetitionTests
{
    [Fact]
    public void AppModeShapesTheHomeScreen()
    {
        string[] a = AppSession.Run(new[]
        {
            "call WebExchangeManager.ChoiceModeUser 2", "get TextCurrentModeOnHomeScreen", "get TextWifiName", "get RetourModeWeb",
            "get ButtonJoinRaceHomeScreen", "get ButtonLoadDefaultRace", "get PanelRaceInfoTraining",
            "call WebExchangeManager.ChoiceModeUser 1", "get TextCurrentModeOnHomeScreen", "get TextWifiName", "get RetourModeWeb",
            "call WebExchangeManager.ChoiceModeUser 0", "get TextCurrentModeOnHomeScreen", "get ButtonJoinRaceHomeScreen", "click ButtonOpenAddRaceButtons", "get ButtonLoadDefaultRace",
        }, "--ssid", "Piste");
        Assert.Contains("text=\"COMPETITION TDC\"", a[1]);
        Assert.StartsWith("TextWifiName: active, text=\"\"Piste\"\"", a[2]);
        Assert.Contains("text=\"Mode Tour\"", a[3]);
        Assert.StartsWith("ButtonJoinRaceHomeScreen: active", a[4]);
        Assert.StartsWith("ButtonLoadDefaultRace: inactive", a[5]);
        Assert.StartsWith("PanelRaceInfoTraining: inactive", a[6]);
        Assert.Contains("text=\"COMPETITION CLOUD\"", a[8]);
        Assert.StartsWith("TextWifiName: inactive", a[9]);
        Assert.Contains("text=\"Mode Cloud\"", a[10]);
        Assert.Contains("text=\"ENTRAÎNEMENT\"", a[12]);
        Assert.StartsWith("ButtonJoinRaceHomeScreen: inactive", a[13]);
        Assert.StartsWith("ButtonLoadDefaultRace: active", a[15]);
    }
}
