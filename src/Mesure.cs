/*
 * One measurement record as public fields, each mapped by XmlElement to a French-labelled element
 * name that often carries its unit, such as g, dps or gauss. Lists of Mesure are written by
 * Data_reader_write and SavingResult.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class Mesure {
    [XmlElement("numero de mesure")]
    public int           MEASURE_NUMBER;
    [XmlElement("Temps(s)")]
    public float         INSTANT_TIME;
    [XmlElement("Xacc(g)")]
    public float         ACCELEROMETER_Xaxis;
    [XmlElement("Yacc(g)")]
    public float ACCELEROMETER_Yaxis;
    [XmlElement("Zacc(g)")]
    public float         ACCELEROMETER_Zaxis;
    [XmlElement("Xgyro(dps)")]
    public float         GYROSCOPE_Xaxis;
    [XmlElement("Ygyro(dps)")]
    public float         GYROSCOPE_Yaxis;
    [XmlElement("Zgyro(dps)")]
    public float         GYROSCOPE_Zaxis;
    /// <summary>
    /// Only the X and Y magnetometer axes are kept here.
    /// </summary>
    [XmlElement("Xmagn(gauss)")]
    public float         MAGNETOMETER_Xaxis;
    [XmlElement("Ymagn(gauss)")]
    public float MAGNETOMETER_Yaxis;
    /// <summary>
    /// MOTOR_ROTATION and RGB are integers; every other reading is a float.
    /// </summary>
    [XmlElement("RPM")]
    public int         MOTOR_ROTATION;
    [XmlElement("Vitesse")]
    public float         VITESSE;
    [XmlElement("Distance")]
    public float         DISTANCE;
    [XmlElement("Capteur Couleur")]
    public int RGB;
    [XmlElement("Tension")]
    public float         TENSION;
    [XmlElement("Courant")]
    public float         COURANT;
    [XmlElement("Temperature")]
    public float         TEMPERATURE;
}
