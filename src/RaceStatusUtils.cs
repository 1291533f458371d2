/*
 * Adds a string helper that removes chosen characters, and a serializable record of server time, a
 * race-ready flag and a start time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ExtensionString
{
	public static string StringFilter(this string str, List<char> charsToRemove)
	{
		return string.Concat(str.Split(charsToRemove.ToArray()));
	}
}

[Serializable]
public class data
{
	public long dateServer;

	public bool raceReady;

	public long dateStart;
}
