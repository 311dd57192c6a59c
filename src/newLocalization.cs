using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Texts of Stats.culture, read from Application.dataPath + "/Data/Texts/&lt;culture&gt;.txt": one
/// "id=text" line per text and "table.id=text" per table entry (names and descriptions of
/// clothes, cards, packs, abilities and talents). Read again when the culture changes; a culture
/// without a file uses en-US.
/// </summary>
public class newLocalization
{
	static Dictionary<string, string> m_texts;
	static string m_culture;

	public static Dictionary<string, string> Dictionary
	{
		get
		{
			if (m_culture != Stats.culture)
			{
				m_culture = Stats.culture;
				string path = Application.dataPath + "/Data/Texts/" + m_culture + ".txt";
				if (!File.Exists(path))
					path = Application.dataPath + "/Data/Texts/en-US.txt";
				m_texts = new Dictionary<string, string>();
				foreach (string line in File.ReadAllLines(path))
				{
					int pos = line.IndexOf('=');
					if (pos > 0)
						m_texts[line.Substring(0, pos).Trim()] = line.Substring(pos + 1);
				}
			}
			return m_texts;
		}
	}

	public static string getTextByID(int _id)
	{
		return getText(_id.ToString());
	}

	public static string getTextByID(int _table, int _id)
	{
		return getText(_table + "." + _id);
	}

	/// <summary>
	/// A missing text shows as its key, e.g. "&lt;22.7&gt;".
	/// </summary>
	static string getText(string _key)
	{
		string text;
		return Dictionary.TryGetValue(_key, out text) ? text : "<" + _key + ">";
	}
}
