/*
 * Plain data holders: a race entry's settings keyed by team, race and run ids, plus a serializable
 * pair of team and race ids.
 */
using System;

public class CourseCompetition
{
    public int IdTeam;
    public int IdRace;
    public int IdRun;
    public string HeureDepart;
    public string LibRace;
    public float Longueur;
    public float TempsMax;
    public float EnergieMax;
    public int GoMode;
    public int NbFalseStart;
    public int RaceCat;
    public int temps_rand;
}
[Serializable]
public class IdentificationQR
{
    public int idTeam;
    public int idRace;
}
