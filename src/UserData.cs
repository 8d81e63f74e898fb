/*
 * Wraps PlayerPrefs and records each key it writes, with a three-letter type suffix, in a
 * '~'-separated list stored under the key "keys". Init loads that list on first use. GetRawData
 * uses it to dump every recorded value, and Reset uses it to delete every recorded key.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UserData {
	/// <summary>
	/// Every suffix is three characters, so the string suffix length serves for all types.
	/// </summary>
	private static readonly int TypeEndingLength = StringType.Length;

	private const string StringType = "Str";
	private const string IntType = "Int";
	private const string FloatType = "Flt";

	private static HashSet<string> keysList = new HashSet<string>();
	private static string keys = "";

	private static bool initialized = false;

	private static void Init() {
		if (!initialized)
		{
			keys = PlayerPrefs.GetString("keys", "");
			// RemoveEmptyEntries skips the empty piece after the trailing '~'.
			foreach (string element in keys.Split(new[] { '~' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				keysList.Add(GetKeyName(element));
			}
			
			initialized = true;
		}
	}

	public static string GetRawData()
	{
		Init();
		string result = "";
		
		// The saved "keys" entries carry the type suffix that GetKeyName and GetKeyType split off.
		foreach (var element in keys.Split(new[] { '~' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			var name = GetKeyName(element);
			var type = GetKeyType(element);
			string value = "";

			if (type == StringType)
			{
				value = GetString(name, "");
			}							
			else if (type == IntType)
			{
				value = GetInt(name, 0).ToString();
			}	
			else if (type == FloatType)
			{
				value = GetFloat(name, 0.0f).ToString();
			}
			else
			{
				Debug.LogError("Wrong Type!!");
			}

			// Entries come out as nameType;value~; for example, SetInt("Score", 5) yields
			// ScoreInt;5~.
			result += element + ";" + value + "~";
		}

		return result;
	}

	public static string GetString(string key, string defaultValue = "") {
		Init();
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static int GetInt(string key, int defaultValue = 0) {
		Init();
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetInt(key);
		}
		return defaultValue;
	}

	public static float GetFloat(string key, float defaultValue = 0f) {
		Init();
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetFloat(key);
		}
		return defaultValue;
	}

	public static void SetString(string key, string value) {
		Init();
		PlayerPrefs.SetString(key, value);
		AddKey(key, StringType);
	}

	public static void SetInt(string key, int value) {
		Init();
		PlayerPrefs.SetInt(key, value);
		AddKey(key, IntType);
	}

	public static void SetFloat(string key, float value) {
		Init();
		PlayerPrefs.SetFloat(key, value);
		AddKey(key, FloatType);
	}

	private static void AddKey(string key, string type)
	{
		// Only the first write of a key is recorded, so its suffix keeps the type of that first
		// Set call; keys must not contain '~'.
		if (keysList.Add(key))
		{
			keys += key + type + "~";
			PlayerPrefs.SetString("keys", keys);
		}
	}

	public static bool HasKey(string key)
	{
		Init();
		// True only if the key is recorded here and also has a value in PlayerPrefs.
		return keysList.Contains(key) && PlayerPrefs.HasKey(key);
	}

	public static void Reset()
	{
		Init();
		// Outside play mode, the key set is rebuilt from the saved list in PlayerPrefs before any
		// deletion.
		if (!Application.isPlaying)
		{
			keys = PlayerPrefs.GetString("keys", "");
			
			keysList.Clear();
			foreach (string element in keys.Split(new[] { '~' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				keysList.Add(GetKeyName(element));
			}
		}

		foreach (var element in keysList)
		{
			PlayerPrefs.DeleteKey(element);
		}
		
		keys = "";
		keysList.Clear();
		PlayerPrefs.SetString("keys", "");
	}

	private static string GetKeyName(string keyPair)
	{
		// Drops the last three characters, so ScoreInt gives Score.
		return keyPair.Substring(0, keyPair.Length - TypeEndingLength);
	}

	private static string GetKeyType(string keyPair)
	{
		return keyPair.Substring(keyPair.Length - TypeEndingLength);
	}
}
