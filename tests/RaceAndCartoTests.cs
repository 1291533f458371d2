using System.Text.RegularExpressions;

// Race configuration, carto editing and carto files, through the scene the start
// builds, and the rules they rest on.
public class RaceAndCartoTests
{
    [Fact]
    public void RaceConfigurationAlertsThenFillsTheRaceAndTheNextSession()
    {
        string data = AppSession.NewDataDir();
        string[] a = AppSession.Run(data, new[]
        {
            "click ButtonOpenAddRaceButtons", "call ManagerCourse_V2.NewCourses", "call PanelConfigRace.SetActive true",
            "type InputRaceConfigRaceLength 70", "get PanelAlertRaceConfigWrongLength", "call ManagerCourse_V2.EndButtonFuction",
            "get PanelAlertRaceConfigNotConfigured", "type InputRaceConfigRaceLength 20", "type InputRaceConfigRaceMaxTime 8",
            "pick DropdownRaceConfigStartMode 1", "pick DropdownRaceConfigRaceMode 2", "call ManagerCourse_V2.EndButtonFuction",
            "panels", "get TextRaceInfoTrainingRaceLength", "get TextRaceInfoTrainingRaceMaxTime", "get TextRaceInfoTrainingStartMode",
            "get TextRaceInfoTrainingRaceMode", "get TextScrollViewActiveRace", "call PanelConfigRace.SetActive true",
            "type InputRaceConfigRaceLength abc", "type InputRaceConfigRaceMaxTime", "call ManagerCourse_V2.EndButtonFuction",
            "get TextRaceConfigRaceLength", "get TextRaceInfoTrainingRaceMaxTime", "call ManagerCourse_V2.ReturnToEdit", "get InputRaceConfigRaceMaxTime",
        });
        Assert.StartsWith("PanelAlertRaceConfigWrongLength: active", a[4]);
        Assert.StartsWith("PanelAlertRaceConfigNotConfigured: active", a[6]);
        Assert.DoesNotContain("PanelConfigRace", a[12]);
        Assert.Contains("text=\"20 m\"", a[13]);
        Assert.Contains("text=\"8 s\"", a[14]);
        Assert.Contains("text=\"Auto\"", a[15]);
        Assert.Contains("text=\"ECO\"", a[16]);
        Assert.Contains("text=\"Entrainement\"", a[17]);
        // Text that is not a number is a wrong length; a cleared max time leaves the race's as it was.
        Assert.Contains("color=red", a[22]);
        Assert.Contains("text=\"8 s\"", a[23]);
        Assert.Contains("text=\"8\"", a[25]);
        Assert.Equal(new[] { "tutoDone=1", "rname=Entrainement", "rmode=Standard", "rstartmode=Auto", "rlength=20", "rmduration=8" },
            File.ReadAllLines(Path.Combine(data, "CeC", "LastSession.txt")));

        string[] next = AppSession.Run(data, new[] { "get TextRaceInfoTrainingRaceLength", "call ManagerCourse_V2.LoadDefaultRaceOnly", "get TextRaceInfoTrainingRaceLength",
            "call ManagerCourse_V2.set_enabled false", "call ManagerCourse_V2.set_enabled true", "call ManagerCourse_V2.set_enabled false",
            "call PanelConfigRace.SetActive true", "type InputRaceConfigRaceLength 30", "call WebExchangeManager.ChoiceModeUser 0", "get InputRaceConfigRaceLength" });
        Assert.Contains("text=\"20 m\"", next[0]);
        Assert.Contains("text=\"15 m\"", next[2]);
        // A disabled race manager leaves the race being edited alone when the mode changes.
        Assert.Contains("text=\"30\"", next[9]);
    }

    [Theory]
    [InlineData("InputRaceConfigRaceLength", "TextRaceConfigRaceLength", "4.9", "5", "60", "60.5")]
    [InlineData("InputRaceConfigRaceMaxTime", "TextRaceConfigRaceMaxTime", "1.9", "2", "20", "20.5")]
    public void RaceBoundsAreInclusive(string input, string label, string below, string low, string high, string above)
    {
        var commands = new List<string>();
        foreach (string value in new[] { below, low, high, above })
            commands.AddRange(new[] { "call PanelConfigRace.SetActive true", "type " + input + " " + value, "call ManagerCourse_V2.EndButtonFuction", "get " + label });
        string[] a = AppSession.Run(commands.ToArray());
        Assert.Contains("color=red", a[3]);
        Assert.Contains("color=black", a[7]);
        Assert.Contains("color=black", a[11]);
        Assert.Contains("color=red", a[15]);
    }

    [Fact]
    public void CartoEditing()
    {
        string[] a = AppSession.Run(new[]
        {
            "click ButtonOpenAddCartoButtons", "call UIEditCarto.OpenCartoEdit true", "click ButtonCreateNewCarto",
            "get PanelCartoEdit/GraphBoundaries/Point_Zone_1", "click PanelCartoEdit/ButtonAddPoint", "click PanelCartoEdit/ButtonAddPoint",
            "get PanelCartoEdit/TextSelectedPoint", "slide PanelCartoEdit/SliderSpeed 900", "get PanelCartoEdit/InputSpeed",
            "click PanelCartoEdit/GraphBoundaries/Point_Zone_1", "get PanelCartoEdit/SliderSpeed", "type PanelCartoEdit/InputSpeed 7",
            "click PanelCartoEdit/ButtonNextPoint", "get PanelCartoEdit/SliderSpeed", "click PanelCartoEdit/ButtonPreviousPoint",
            "get PanelCartoEdit/SliderSpeed", "click PanelCartoEdit/ButtonDeletePoint", "get PanelCartoEdit/GraphBoundaries/Point_Zone_2",
            "call PanelCartoEdit/CartomoteurV2_V2.LockEdit true", "get PanelCartoEdit/ToggleSaveAndSendToMotor",
            "call PanelCartoEdit/CartomoteurV2_V2.CloseSelfIfEditable", "panels",
        });
        Assert.StartsWith("no object", a[3]);
        Assert.Contains("text=\"Z2\"", a[6]);
        Assert.Contains("text=\"9\"", a[8]);
        Assert.Contains("value=500", a[10]);
        Assert.Contains("value=900", a[13]);
        Assert.Contains("value=700", a[15]);
        Assert.Contains("label=\"Z1\"", a[17]);
        Assert.Contains("isOn=true, interactable=true", a[19]);
        Assert.DoesNotContain("PanelCartoEdit", a[21]);
    }

    [Fact]
    public void ZoneTimesStayBetweenTheirNeighbours()
    {
        // The default carto's zones are at 1, 2, 3, 4 and 5 s.
        string[] a = AppSession.Run(new[]
        {
            "call UIEditCarto.OpenCartoEdit true", "click PanelCartoEdit/GraphBoundaries/Point_Zone_2", "get PanelCartoEdit/SliderTime",
            "slide PanelCartoEdit/SliderTime 2500", "get PanelCartoEdit/InputTime", "type PanelCartoEdit/InputTime 4",
            "type PanelCartoEdit/InputTime 0.5", "type PanelCartoEdit/InputSpeed 15", "get PanelCartoEdit/SliderSpeed",
        });
        Assert.Contains("value=2000 (1000..3000)", a[2]);
        Assert.Contains("text=\"2.5\"", a[4]);
        Assert.EndsWith(": 3", a[5]);
        Assert.EndsWith(": 1", a[6]);
        Assert.Contains("value=1200", a[8]);
    }

    [Fact]
    public void CartoFilesSaveListApplyDelete()
    {
        string data = AppSession.NewDataDir();
        string[] a = AppSession.Run(data, new[]
        {
            "call UIEditCarto.OpenCartoEdit true", "call PanelCartoEdit/CartomoteurV2_V2.SaveCartoFromButton",
            "get InputEditCartoSaveDiscardName", "type InputEditCartoSaveDiscardName Fusee", "call PanelCartoEdit/CartomoteurV2_V2.SaveCarto",
            "get TextScrollViewActiveCarto", "get PanelCartoDisplay/TextNameCartoBottom",
            "call PanelCartoEdit/CartomoteurV2_V2.SaveCarto", "call PanelCartoEdit/CartomoteurV2_V2.SaveCarto",
            "get TextScrollViewActiveCarto", "call UIEditCarto.OpenCartoEdit false", "call SavingCarto.LoadDefaultCarto",
            "call PanelLoadCartoList.SetActive true", "call SavingCarto.LoadingCartoPanelCreation", "get PrefabCartoSave(Clone)/Nom de la carto",
            "get PrefabCartoSave(Clone)/Date", "click PrefabCartoSave(Clone)", "get TextScrollViewActiveCarto", "panels",
            "call PanelLoadCartoList.SetActive true", "click PrefabCartoSave(Clone)/Button poubelle",
        });
        Assert.Contains("text=\"Entrainement \"", a[2]);
        Assert.Contains("text=\"Fusee\"", a[5]);
        Assert.Contains("text=\"Fusee\"", a[6]);
        Assert.Contains("text=\"Entrainement 1\"", a[9]);
        Assert.Contains("text=\"Fusee\"", a[14]);
        Assert.Matches(new Regex("text=\"\\d\\d/\\d\\d/\\d{4} \\d\\d:\\d\\d:\\d\\d\""), a[15]);
        Assert.Contains("text=\"Fusee\"", a[17]);
        Assert.DoesNotContain("PanelLoadCartoList", a[18]);
        string xml = File.ReadAllText(Path.Combine(data, "CartoMoteur", "SauvegardeCarto.xml"));
        Assert.DoesNotContain("Fusee", xml);
        Assert.Equal(new[] { "Entrainement 0", "Entrainement 1" },
            Regex.Matches(xml, "<Nom_x0020_de_x0020_la_x0020_Cartomoteur>(.*?)<").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void EmptyNameTakesTheLowestFreeNumber()
    {
        string data = AppSession.NewDataDir();
        var file = new Data_reader_write_Carto();
        foreach (string name in new[] { "Entrainement 0", "Entrainement 2", "Entrainement x", "Sprint" })
        {
            CartoMoteur carto = CartoMoteur.GetDefaultCartomoteur();
            carto.NomCarto = name;
            file.multiple_you.Add(carto);
        }
        Directory.CreateDirectory(Path.Combine(data, "CartoMoteur"));
        file.Save(Path.Combine(data, "CartoMoteur", "SauvegardeCarto.xml"));
        string[] a = AppSession.Run(data, new[]
        {
            "call UIEditCarto.OpenCartoEdit true", "call PanelCartoEdit/CartomoteurV2_V2.SaveCarto", "get TextScrollViewActiveCarto",
            "type InputEditCartoSaveDiscardName Entrainement 7", "call PanelCartoEdit/CartomoteurV2_V2.SaveCarto", "get TextScrollViewActiveCarto",
        });
        Assert.Contains("text=\"Entrainement 1\"", a[2]);
        Assert.Contains("text=\"Entrainement 3\"", a[5]);
    }

    [Fact]
    public void DeleteRemovesTheTappedOfTwoNamesakes()
    {
        string data = AppSession.NewDataDir();
        var file = new Data_reader_write_Carto();
        foreach (string date in new[] { "01/02/2024 10:00:00", "01/02/2024 11:00:00" })
        {
            CartoMoteur carto = CartoMoteur.GetDefaultCartomoteur();
            carto.NomCarto = "Fusee";
            carto.DateSave = date;
            file.multiple_you.Add(carto);
        }
        Directory.CreateDirectory(Path.Combine(data, "CartoMoteur"));
        file.Save(Path.Combine(data, "CartoMoteur", "SauvegardeCarto.xml"));
        // The start taps the first active match, so the first entry is hidden to reach the second's bin.
        AppSession.Run(data, new[]
        {
            "call PanelLoadCartoList.SetActive true", "call SavingCarto.LoadingCartoPanelCreation",
            "call PrefabCartoSave(Clone).SetActive false", "click PrefabCartoSave(Clone)/Button poubelle",
        });
        string xml = File.ReadAllText(Path.Combine(data, "CartoMoteur", "SauvegardeCarto.xml"));
        Assert.Contains("10:00:00", xml);
        Assert.DoesNotContain("11:00:00", xml);
    }
}
