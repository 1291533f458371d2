/*
 * Keeps a single scene instance reachable through a static property and saves the last session as
 * a plain-text file in the app's persistent data folder. WriteTutoDoneFromTextFile writes six
 * key=value lines in a fixed order: tutorial flag, race name, mode, start mode, length and max
 * time, taken from the current race info. GetTutoDoneFromTextFile reads only the first line, and
 * GetPrevRaceInfoFromTextFile skips it and reads the next five by position. A missing folder, a
 * missing file or a malformed line gives default values instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class InitFileManager : MonoBehaviour
{
	private static InitFileManager instance;

	[XmlElement("Tuto_done")]
	public bool tutoSkippedOrEnded;

	public RaceInfo racePrevSession;

	public CartoMoteur cartoPrevSession;

	public string enginePrevSessionName;

	public string enginePrevSessionMACAddress;

	private InitFileManager()
	{
	}

	/// <summary>
	/// The setter replaces the reference without the duplicate check that Awake performs.
	/// </summary>
	public static InitFileManager Instance
	{
		get
		{
			return instance;
		}
		set
		{
			instance = value;
		}
	}

	private void Awake()
	{
		// A second instance destroys its own object and leaves the static reference to the first.
		if (instance != null && instance != this)
		{
			Debug.LogError("DESTROYING InitFileManager");
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	/// <summary>
	/// Always marks the tutorial as done before writing, so the next GetTutoDoneFromTextFile
	/// returns true once this write succeeds.
	/// </summary>
	public void SaveDataForNextSession()
	{
		tutoSkippedOrEnded = true;
		WriteTutoDoneFromTextFile();
	}

	/// <summary>
	/// Keys are ignored. Each value is the text between the first '=' and any next '=', with CR and
	/// LF stripped, so the line order written by WriteTutoDoneFromTextFile must not change.
	/// </summary>
	public RaceInfo GetPrevRaceInfoFromTextFile()
	{
		if (!Directory.Exists(Application.persistentDataPath + "/CeC"))
		{
			Debug.LogError("InitFileManager GetPrevRaceInfoFromTextFile : Directory does not exist, returning default carto.");
			return new RaceInfo("Entrainement");
		}
		if (!File.Exists(Application.persistentDataPath + "/CeC/LastSession.txt"))
		{
			Debug.LogError("InitFileManager GetPrevRaceInfoFromTextFile : File does not exist, returning default carto.");
			return new RaceInfo("Entrainement");
		}
		RaceInfo result;
		try
		{
			using StreamReader streamReader = new StreamReader(Application.persistentDataPath + "/CeC/LastSession.txt");
			// Skips the tutoDone line.
			streamReader.ReadLine();
			List<char> charsToRemove = new List<char>
			{
				'\n',
				'\r'
			};
			string raceName = streamReader.ReadLine().Split('=')[1].StringFilter(charsToRemove);
			string raceMode = streamReader.ReadLine().Split('=')[1].StringFilter(charsToRemove);
			string startMode = streamReader.ReadLine().Split('=')[1].StringFilter(charsToRemove);
			string[] lengthParts = streamReader.ReadLine().Split('=');
			float raceLength;
			// An unparsable or missing length falls back to 15, so "rlength=abc" gives 15. The
			// duration below likewise falls back to 5.
			try
			{
				raceLength = float.Parse(lengthParts[1].StringFilter(charsToRemove), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch
			{
				raceLength = 15f;
			}
			string[] durationParts = streamReader.ReadLine().Split('=');
			float raceDuration;
			try
			{
				raceDuration = float.Parse(durationParts[1].StringFilter(charsToRemove), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch
			{
				raceDuration = 5f;
			}
			streamReader.Close();
			result = new RaceInfo(raceName, raceMode, startMode, raceLength, raceDuration);
		}
		catch (Exception ex)
		{
			// A missing line makes ReadLine return null and the Split throw, which lands here with
			// the same "Entrainement" default as a missing file.
			Debug.LogError("InitFileManager GetPrevRaceInfoFromTextFile : Error reading LastSession file, returning default carto. Check the file's content formatting.");
			Debug.LogError("Exception: " + ex.Message);
			result = new RaceInfo("Entrainement");
		}
		return result;
	}

	public bool GetTutoDoneFromTextFile()
	{
		bool result = false;
		if (!Directory.Exists(Application.persistentDataPath + "/CeC"))
		{
			return result;
		}
		if (!File.Exists(Application.persistentDataPath + "/CeC/LastSession.txt"))
		{
			return result;
		}
		try
		{
			using StreamReader streamReader = new StreamReader(Application.persistentDataPath + "/CeC/LastSession.txt");
			// Only an exact "1" counts as done, so "true" or " 1" reads as false, and any read
			// error also leaves false.
			string tutoValue = streamReader.ReadLine().Split('=')[1];
			if (tutoValue != null && tutoValue == "1")
			{
				result = true;
			}
			else
			{
				result = false;
			}
			streamReader.Close();
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception: " + ex.Message);
		}
		return result;
	}

	public void WriteTutoDoneFromTextFile()
	{
		if (!Directory.Exists(Application.persistentDataPath + "/CeC"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/CeC");
		}
		try
		{
			// Overwrites the whole file, since append is false, and writes ASCII, so any non-ASCII
			// characters in a race name are stored as '?'.
			StreamWriter streamWriter = new StreamWriter(Application.persistentDataPath + "/CeC/LastSession.txt", false, Encoding.ASCII);
			streamWriter.WriteLine("tutoDone=" + ((!tutoSkippedOrEnded) ? "0" : "1"));
			streamWriter.WriteLine("rname=" + AppState.Instance.CurrentRaceInfo.raceName);
			streamWriter.WriteLine("rmode=" + AppState.Instance.CurrentRaceInfo.raceMode);
			streamWriter.WriteLine("rstartmode=" + AppState.Instance.CurrentRaceInfo.startMode);
			// Written and read with the invariant culture, so a change of device locale between
			// sessions reads the same value back.
			streamWriter.WriteLine("rlength=" + AppState.Instance.CurrentRaceInfo.raceLength.ToString(System.Globalization.CultureInfo.InvariantCulture));
			streamWriter.WriteLine("rmduration=" + AppState.Instance.CurrentRaceInfo.maxTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
			streamWriter.Close();
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception: " + ex.Message);
		}
	}

	/// <summary>
	/// Leaves LastSession.xml existing and empty, deleting any earlier copy first, and writes
	/// nothing into it.
	/// </summary>
	private void CreateXML()
	{
		if (!Directory.Exists(Application.persistentDataPath + "/CeC"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/CeC");
		}
		FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/CeC/LastSession.xml");
		StreamWriter streamWriter;
		if (!fileInfo.Exists)
		{
			streamWriter = fileInfo.CreateText();
		}
		else
		{
			fileInfo.Delete();
			streamWriter = fileInfo.CreateText();
		}
		streamWriter.Close();
	}
}
