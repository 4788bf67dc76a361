using UnityEngine;

/// <summary>
/// The app's config (ids, URLs): string values kept in PlayerPrefs under their key.
/// </summary>
public static class SfLibUserData
{
	public static string GetConfig(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}
}
