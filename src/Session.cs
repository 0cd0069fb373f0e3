/*
 * Keeps named int values in a static dictionary for the running process only, with nothing
 * persisted. SetInt overwrites any earlier value.
 */
using System.Collections.Generic;

/// <summary>
/// プレイ中だけ覚えておく値（保存はしない）。例：現在の部屋番号 "部屋番号"
/// </summary>
public static class Session
{
	private static Dictionary<string, int> intValues = new Dictionary<string, int> ();

	public static int GetInt (string key, int defaultValue)
	{
		int value;
		// An unknown key returns defaultValue without storing it.
		if (intValues.TryGetValue (key, out value)) {
			return value;
		}
		return defaultValue;
	}

	public static void SetInt (string key, int value)
	{
		intValues [key] = value;
	}
}
