using UnityEngine;

/// <summary>
/// Config frame; most values span two bytes, and the comments state their units.
/// </summary>
public class TRAME_CONFIG {
    public byte[]   RACETRACK_LENGTH = new byte[2]; //centimètres
    public byte[]   WHEEL_DIAMETER = new byte[2]; //diametre en mm
    /// <summary>
    /// Listed values in seconds: 0x0257 is 599, 0x0384 is 900, 0x04B0 is 1200.
    /// </summary>
    public byte[]   MAX_DURATION_COURSE = new byte[2]; //seconds 0x0257, 0x0384, 0x04B0, 0x25BC
    public byte     DAMIER_LENGTH; //Unité en nombre de régions (par exemple : 4)
    public byte     DENT_PIGNON_MOTOR_NBR; //Nombre de dents du pignon axe moteur/moteur
    public byte     DENT_COURONNE_AXEROUE_NBR; //Nombre de dents du pignon axe roue (destin)
    public byte     CONFIG_VEHICULE; //1,2,3,4,5
    public byte     CONFIG_RACE;
    public byte     NOT_DEFINE;
    public byte     MEASUREMENT_PERIODICITY; //0xFF
    public byte[]   VMIN = new byte[2]; //Vitesse minimum autorisée
    public byte[]   VMAX = new byte[2]; //Vitesse maximum autorisée
    public byte[]   V1 = new byte[2]; //Vitesse Etape 1
    public byte[]   T1 = new byte[2]; //Durée en secondes
    public byte[]   V2 = new byte[2]; //Vitesse Etape 2
    public byte[]   T2 = new byte[2]; //Durée en secondes
    public byte[]   V3 = new byte[2]; //Vitesse Etape 3
    public byte[]   T3 = new byte[2]; //Durée en secondes
    public byte[]   V4 = new byte[2]; //Vitesse Etape 4
    public byte[]   T4 = new byte[2]; //Durée en secondes
    public byte[]   V5 = new byte[2]; //Vitesse Etape 5
    public byte[]   T5 = new byte[2]; //Durée en secondes
    public byte[]   V6 = new byte[2]; //Vitesse Etape 6
    public byte[]   T6 = new byte[2]; //Durée en secondes
    public byte[]   V7 = new byte[2]; //Vitesse Etape 7
    public byte[]   T7 = new byte[2]; //Durée en secondes
    public byte[]   V8 = new byte[2]; //Vitesse Etape 8
    public byte[]   T8 = new byte[2]; //Durée en secondes
    public byte[]   V9 = new byte[2]; //Vitesse Etape 9
    public byte[]   T9 = new byte[2]; //Durée en secondes
    public byte[]   V10 = new byte[2]; //Vitesse Etape 10
    public byte[]   T10 = new byte[2]; //Durée en secondes
    public byte[]   VLente = new byte[2];
    public byte     COLOR_STARTLINE; //Couleur de la ligne de départ
    public byte     COLOR_INTERMEDIATE_ONE; //Couleur de la première ligne intermédiaire
    public byte     COLOR_INTERMEDIATE_TWO; //Couleur de la deuxième ligne intermédiaire
    public byte     COLOR_ENDLINE; //Couleur de la ligne d'arrivée
    public byte     HOURS; //Heure actuelle
    public byte     MINUTES; //Minute actuelle
    public byte     SECONDS; //Seconde actuelle
    public byte[]   MILLISECONDS = new byte[2]; //Milliseconde actuelle

    public TRAME_CONFIG CREATE_CONFIG_TRAM(string TRAME_RECU)
    {
        TRAME_CONFIG NEW_TRAME_CONFIG = new TRAME_CONFIG();
        return NEW_TRAME_CONFIG;
    }


    /// <summary>
    /// Each byte is printed as "0x" plus hex with no zero padding or separator, so 0x05 and 0x0A
    /// become "0x50xa"; the output cannot be split back reliably.
    /// </summary>
    public string GET_CONFIG_PARAM()
    {
        string TRAME_CONFIG = "0x" + System.Convert.ToString(RACETRACK_LENGTH[0], 16) +
                              "0x" + System.Convert.ToString(RACETRACK_LENGTH[1], 16) +
                              "0x" + System.Convert.ToString(WHEEL_DIAMETER[0], 16) + "0x" + System.Convert.ToString(WHEEL_DIAMETER[1], 16) + "0x" + System.Convert.ToString(DENT_PIGNON_MOTOR_NBR, 16) +
                              "0x" + System.Convert.ToString(DENT_COURONNE_AXEROUE_NBR, 16) +
                              "0x" + System.Convert.ToString(CONFIG_VEHICULE, 16) +
                              "0x" + System.Convert.ToString(CONFIG_RACE, 16) +
                              "0x" + System.Convert.ToString(NOT_DEFINE, 16);

        return TRAME_CONFIG;
    }
}
