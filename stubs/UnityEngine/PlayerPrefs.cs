// Stand-in for the engine's PlayerPrefs (UnityEngine): "key=value" lines in PlayerPrefs.txt beside the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string file { get { return Path.Combine(Application.dataPath, "..", "PlayerPrefs.txt"); } }

		static Dictionary<string, string> values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) s_values[line.Substring(0, eq)] = line.Substring(eq + 1);
					}
				return s_values;
			}
		}

		/// <summary>
		/// Rewrites the file on every set, unlike Unity, which keeps changes until Save or quit;
		/// key "a=b" with value "1" is stored as "a=b=1" and reloads as key "a" with value "b=1".
		/// </summary>
		static void Set(string key, string value)
		{
			values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(file, lines);
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static string GetString(string key) { string v; return values.TryGetValue(key, out v) ? v : ""; }
		/// A value stored as a float reads back truncated.
		public static int GetInt(string key)
		{
			int i;
			return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int)GetFloat(key);
		}
		public static float GetFloat(string key)
		{
			float f;
			return float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
	}
}
