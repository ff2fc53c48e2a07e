using UnityEngine;

/// <summary>
/// The store behind Controller's saved values: PlayerPrefs, with the values kept as they are.
/// </summary>
public static class KTPlayerPrefs {
	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(key);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetString(string key) {
		return PlayerPrefs.GetString(key);
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
}
