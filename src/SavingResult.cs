/*
 * Pairs a run name with its list of Mesure records for XML serialization.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

    public class SavingResult
    {
    [XmlElement("nom_de_la_course")]
    public string Name;

    [XmlArray("Mesures")]
    public List<Mesure> ListMeasure = new List<Mesure>();
}
