// Stand-in for the Unity engine: PlayerPrefs (ints and floats), kept in a text file (one "type key value" line each) so
// that a second start of the program finds what Save wrote.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>The file the prefs live in; tests point it at a file of their own.</summary>
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "kart-standin", "PlayerPrefs.txt");
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(path))
					foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
						values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
				return values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, Values.Select(p => (p.Value is int ? "i" : "f") + "\t" + p.Key + "\t" +
				(p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : p.Value.ToString())));
		}
	}
}
