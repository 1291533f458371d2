/*
 * Raw info frame made of single bytes and two-byte arrays. The hardware and software versions of
 * motherboard, motor and captor are each split into a HIGH and a LOW byte, followed by a clock
 * time, ERROR_CODE, CONNEXION and BATTERY_TENSION.
 */
using UnityEngine;


public class TRAME_INFO {
    public byte         VersHW_MOTHERBOARD_HIGH;
    public byte         VersHW_MOTHERBOARD_LOW;
    public byte         VersSW_MOTHERBOARD_HIGH;
    public byte         VersSW_MOTHERBOARD_LOW;
    public byte         VersHW_MOTOR_HIGH;
    public byte         VersHW_MOTOR_LOW;
    public byte         VersSW_MOTOR_HIGH;
    public byte         VersSW_MOTOR_LOW;
    public byte         VersHW_CAPTOR_HIGH;
    public byte         VersHW_CAPTOR_LOW;
    public byte         VersSW_CAPTOR_HIGH;
    public byte         VersSW_CAPTOR_LOW;
    public byte         HOURS;
    public byte         MINUTES;
    public byte         SECONDS;
    /// <summary>
    /// Each two-byte array is allocated per instance, so a new frame starts with zeroed bytes.
    /// </summary>
    public byte[]       MILLISECONDS = new byte[2];
    public byte         ERROR_CODE;
    public byte[]       CONNEXION = new byte[2];
    public byte[]       BATTERY_TENSION = new byte[2];

    public TRAME_INFO CREATE_INFO_TRAM(string TRAME_RECU)
    {
        TRAME_INFO NEW_TRAME_INFO = new TRAME_INFO();
        return NEW_TRAME_INFO;
    }


    public string GET_INFO_PARAM()
    {
        string TRAME_INFO = "";
        return TRAME_INFO;
    }
}
