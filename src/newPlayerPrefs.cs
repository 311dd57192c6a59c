using UnityEngine;
using System.Globalization;

/// <summary>
/// Local settings whatever their type: every value is kept as invariant text in PlayerPrefs, so a
/// key written as a float (lastTeam) reads back as an int.
/// </summary>
public class newPlayerPrefs
{
	public static void setLocal(string _key, int _value)
	{
		PlayerPrefs.SetString(_key, _value.ToString(CultureInfo.InvariantCulture));
	}

	public static void setLocal(string _key, float _value)
	{
		PlayerPrefs.SetString(_key, _value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static void setLocal(string _key, string _value)
	{
		PlayerPrefs.SetString(_key, _value);
	}

	public static int getLocal(string _key, int _default)
	{
		if (!PlayerPrefs.HasKey(_key))
			return _default;
		return (int)double.Parse(PlayerPrefs.GetString(_key), CultureInfo.InvariantCulture);
	}

	public static string getLocal(string _key, string _default)
	{
		return PlayerPrefs.HasKey(_key) ? PlayerPrefs.GetString(_key) : _default;
	}
}
