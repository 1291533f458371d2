using UnityEngine;


/// <summary>
/// Action frame; ACTION holds the command code listed beside it.
/// </summary>
public class TRAME_ACTION {
    public byte       ACTION; // DEMARRER MOTEUR 0xF1 STOPPER MOTEUR 0xF2 CHARGEMENT CARTOMOTEUR 0x31
    /// <summary>
    /// For example 2 min 30 s gives 150, which is 0x0096 across two bytes.
    /// </summary>
    public byte[]     DURATION = new byte[2]; //(minutes*60) + secondes
    public byte       HOUR_AUTOSTART_PROG; //Heure de démarrage programmé
    public byte       MINUTES_AUTOSTART_PROG;//Minutes
    public byte       SECONDS_AUTOSTART_PROG;//Secondes

    /// <summary>
    /// Returns an empty frame; the received text is not read.
    /// </summary>
    public TRAME_ACTION CREATE_ACTION_TRAM(string TRAME_RECU)
    {
        TRAME_ACTION NEW_TRAME_ACTION = new TRAME_ACTION();
        return NEW_TRAME_ACTION;
    }

    public string GET_ACTION_PARAM()
    {
        string TRAME_ACTION = "";
        return TRAME_ACTION;
    }
}
