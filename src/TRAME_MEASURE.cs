/*
 * Raw measure frame in which every reading takes a two-byte array and RGB a single byte. Its
 * fields match Mesure's readings by name, with MAGNETOMETER_Zaxis added and no MOTOR_ROTATION.
 */
using UnityEngine;

public class TRAME_MEASURE {
    /// <summary>
    /// Every array is created per instance at two bytes, so a freshly built frame holds zeros until
    /// its fields are filled.
    /// </summary>
    public byte[]         MEASURE_NUMBER = new byte[2];
    public byte[]         INSTANT_TIME = new byte[2];

    public byte[]         ACCELEROMETER_Xaxis = new byte[2];
    public byte[]         ACCELEROMETER_Yaxis = new byte[2];
    public byte[]         ACCELEROMETER_Zaxis = new byte[2];

    public byte[]         GYROSCOPE_Xaxis = new byte[2];
    public byte[]         GYROSCOPE_Yaxis = new byte[2];
    public byte[]         GYROSCOPE_Zaxis = new byte[2];

    public byte[]         MAGNETOMETER_Xaxis = new byte[2];
    public byte[]         MAGNETOMETER_Yaxis = new byte[2];
    public byte[]         MAGNETOMETER_Zaxis = new byte[2];

    public byte[]         VITESSE = new byte[2];
    public byte[]         DISTANCE = new byte[2];
    public byte           RGB;
    public byte[]         TENSION = new byte[2];
    public byte[]         COURANT = new byte[2];
    public byte[]         TEMPERATURE = new byte[2];

    public TRAME_MEASURE CREATE_MEASURE_TRAM(string TRAME_RECU)
    {
        TRAME_MEASURE NEW_TRAME_MEASURE = new TRAME_MEASURE();

        return NEW_TRAME_MEASURE;
    }

    public string GET_MEASURE_PARAM()
    {
        string TRAME_MEASURE = "";
        return TRAME_MEASURE;
    }
}
