/*
 * Describes a CartoMoteur as a name, a save date, a maximum duration and an ordered list of Zones,
 * each pairing a zone number with a time value and a speed value. The XmlElement and XmlArray
 * attributes fix the element names used when Data_reader_write_Carto serializes lists of these
 * objects. GetDefaultCartomoteur builds one fixed five-zone instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class CartoMoteur
{
    [XmlElement("Nom de la Cartomoteur")]
    public string NomCarto;

    [XmlElement("Date de sauvegarde")]
    public string DateSave;

    [XmlArray("Configuration cartomoteur")]
    public List<Zones> ZonesCarto = new List<Zones>();

    [XmlElement("Temp max de course")]
    public float MaxDuration;

    /// <summary>
    /// Each zone's speed is 0.24 times its time value; for zone 3, 3000 × 0.24 = 720. MaxDuration
    /// 5000 equals the last zone's TimeValue.
    /// </summary>
    public static CartoMoteur GetDefaultCartomoteur ()
    {
        CartoMoteur NewCartoDefault = new CartoMoteur();

        NewCartoDefault.NomCarto = "Entrainement ";
        NewCartoDefault.DateSave = "05/12/1941 00:00:01";
        NewCartoDefault.MaxDuration = 5000;

        Zones zone1 = new Zones(1, 1000f, 240f);
        Zones zone2 = new Zones(2, 2000f, 480f);
        Zones zone3 = new Zones(3, 3000f, 720f);
        Zones zone4 = new Zones(4, 4000f, 960f);
        Zones zone5 = new Zones(5, 5000f, 1200f);

        NewCartoDefault.ZonesCarto.Add(zone1);
        NewCartoDefault.ZonesCarto.Add(zone2);
        NewCartoDefault.ZonesCarto.Add(zone3);
        NewCartoDefault.ZonesCarto.Add(zone4);
        NewCartoDefault.ZonesCarto.Add(zone5);

        Debug.Log("[CartoMoteur] : GetDefaultCartomoteur ended");
        return NewCartoDefault;
    }

    public override string ToString()
    {
        // base.ToString() yields the type name, so the output reads like "CartoMoteur : name
        // [date] - 5 zones - 5000 seconds."
        return base.ToString() + " : " + NomCarto + " [" + DateSave + "] - "  + ZonesCarto.Count + " zones - "+ MaxDuration + " seconds.";
    }
}

public class Zones
{
    [XmlElement("numero de zone")]
    public int ZoneNum;
    [XmlElement("Valeur Temps")]
    public float TimeValue;

    [XmlElement("Valeur Vitesse")]
    public float SpeedValue;

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to rebuild Zones when reading.
    /// </summary>
    public Zones()
    { }

    public Zones(int znum, float tval, float sval)
    {
        ZoneNum = znum;
        TimeValue = tval;
        SpeedValue = sval;
    }
}
