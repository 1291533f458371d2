using System.Text;
using Xunit;

// The file formats and the Bluetooth frame the app shares with its files and its car.
public class FormatTests
{
    [Fact]
    public void SavedCartoKeepsItsElementNamesAndValues()
    {
        string path = Path.Combine(Path.GetTempPath(), "carto-" + Guid.NewGuid() + ".xml");
        var file = new Data_reader_write_Carto();
        file.multiple_you.Add(CartoMoteur.GetDefaultCartomoteur());
        file.Save(path);

        string xml = File.ReadAllText(path);
        Assert.Contains("<Data_reader_write_Carto", xml);
        Assert.Contains("<Liste_Carto>", xml);
        Assert.Contains("<Nom_x0020_de_x0020_la_x0020_Cartomoteur>Entrainement </Nom_x0020_de_x0020_la_x0020_Cartomoteur>", xml);
        Assert.Contains("<Configuration_x0020_cartomoteur>", xml);
        Assert.Contains("<Valeur_x0020_Vitesse>1200</Valeur_x0020_Vitesse>", xml);

        CartoMoteur back = Data_reader_write_Carto.Load(path).multiple_you.Single();
        File.Delete(path);
        Assert.Equal("05/12/1941 00:00:01", back.DateSave);
        Assert.Equal(5000f, back.MaxDuration);
        Assert.Equal(new[] { 1000f, 2000f, 3000f, 4000f, 5000f }, back.ZonesCarto.Select(z => z.TimeValue));
        Assert.Equal(new[] { 240f, 480f, 720f, 960f, 1200f }, back.ZonesCarto.Select(z => z.SpeedValue));
    }

    [Fact]
    public void FrameLayoutAndCrc()
    {
        var trame = new Trame();
        byte[] frame = trame.EnvoiTrame(0x30, new byte[] { 0x02 });
        Assert.Equal(9, frame.Length);
        Assert.Equal(new byte[] { 0xA3, Trame.MARKER, 0x00, 0x02, 0x30, 0x02 }, frame.Take(6));
        Assert.Equal(0x20, frame[^1]);
        Assert.True(trame.VerifCRC(frame));

        for (int i = 2; i < frame.Length - 1; i++)
        {
            byte[] damaged = (byte[])frame.Clone();
            damaged[i] ^= 0x10;
            Assert.False(new Trame().VerifCRC(damaged));
        }

        // The config frame's fields as text: length, wheel, gears, vehicle, race and the spare byte.
        var config = new TRAME_CONFIG { DENT_PIGNON_MOTOR_NBR = 15, DENT_COURONNE_AXEROUE_NBR = 45, CONFIG_VEHICULE = 5, CONFIG_RACE = 1 };
        config.RACETRACK_LENGTH[1] = 0xDC;
        config.WHEEL_DIAMETER[1] = 29;
        Assert.Equal("0x00xdc0x00x1d0xf0x2d0x50x10x0", config.GET_CONFIG_PARAM());
    }

    [Fact]
    public void CrcIsCcittFalse()
    {
        // CRC-16/CCITT-FALSE's published check value for "123456789" is 0x29B1.
        byte[] input = Encoding.ASCII.GetBytes("123456789");
        var trame = new Trame();
        Assert.Equal(0x29B1, trame.CalculCRC(input, 0, input.Length));
        Assert.Equal(0x29, trame.ucCrcHigh);
        Assert.Equal(0xB1, trame.ucCrcLow);
    }
}
