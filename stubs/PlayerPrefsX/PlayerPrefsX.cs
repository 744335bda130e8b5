// Stand-in for the PlayerPrefsX helper: stores a colour in PlayerPrefs as four floats
// (key + "_r", "_g", "_b", "_a"); a colour never stored reads as Color(0, 0, 0, 0).
using UnityEngine;

public class PlayerPrefsX
{
	public static void SetColor(string key, Color color)
	{
		PlayerPrefs.SetFloat(key + "_r", color.r);
		PlayerPrefs.SetFloat(key + "_g", color.g);
		PlayerPrefs.SetFloat(key + "_b", color.b);
		PlayerPrefs.SetFloat(key + "_a", color.a);
	}

	public static Color GetColor(string key)
	{
		if (!PlayerPrefs.HasKey(key + "_r"))
			return new Color(0f, 0f, 0f, 0f);
		return new Color(PlayerPrefs.GetFloat(key + "_r"), PlayerPrefs.GetFloat(key + "_g"), PlayerPrefs.GetFloat(key + "_b"), PlayerPrefs.GetFloat(key + "_a"));
	}
}
