// Stand-in for the Unity engine: keys and joysticks set by the host, and the axes named in
// ProjectSettings/InputManager.asset (key axes from their buttons, joystick axes from a stick).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		class Axis
		{
			public string name;
			public KeyCode negative, positive, altNegative, altPositive;
			public int type, axis, joyNum;
		}

		static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLastFrame = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static string[] joysticks = new string[0];
		static float[,] sticks = new float[5, 2];
		static List<Axis> axes;

		/// <summary>Host: holds or releases a key (joystick buttons too).</summary>
		public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
		/// <summary>Host: the number of joysticks connected.</summary>
		public static void SetJoysticks(int count) { joysticks = Enumerable.Range(1, count).Select(i => "Joystick " + i).ToArray(); }
		/// <summary>Host: a stick's value on axis 0 (X) or 1 (Y, up positive) of joystick 1 to 4.</summary>
		public static void SetStick(int joystick, int axis, float value) { sticks[joystick, axis] = Mathf.Clamp(value, -1, 1); }

		internal static void BeginFrame()
		{
			down = new HashSet<KeyCode>(held.Where(k => !heldLastFrame.Contains(k)));
			heldLastFrame = new HashSet<KeyCode>(held);
		}

		/// <summary>JoystickButtonN stands for button N of any joystick.</summary>
		static bool Check(HashSet<KeyCode> set, KeyCode key)
		{
			if (set.Contains(key)) return true;
			int any = key - KeyCode.JoystickButton0;
			if (any < 0 || any >= 20) return false;
			for (int j = 1; j <= 4; j++)
				if (set.Contains(key + 20 * j)) return true;
			return false;
		}

		public static bool GetKey(KeyCode key) { return Check(held, key); }
		public static bool GetKeyDown(KeyCode key) { return Check(down, key); }
		public static string[] GetJoystickNames() { return joysticks; }

		/// <summary>Axes read raw: several entries may share a name, and the largest magnitude wins.</summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static float GetAxisRaw(string axisName)
		{
			if (axes == null) axes = LoadAxes();
			float best = 0;
			bool found = false;
			foreach (Axis a in axes.Where(a => a.name == axisName))
			{
				found = true;
				float v;
				if (a.type == 2)
				{
					v = 0;
					for (int j = 1; j <= joysticks.Length && j <= 4; j++)
						if (a.joyNum == 0 || a.joyNum == j) v = Math.Abs(sticks[j, a.axis]) > Math.Abs(v) ? sticks[j, a.axis] : v;
				}
				else v = (GetKey(a.positive) || GetKey(a.altPositive) ? 1 : 0) - (GetKey(a.negative) || GetKey(a.altNegative) ? 1 : 0);
				if (Math.Abs(v) > Math.Abs(best)) best = v;
			}
			if (!found) throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			return best;
		}

		/// <summary>Reads the input manager's axes, looking for ProjectSettings/ upward from the program and the working directory.</summary>
		static List<Axis> LoadAxes()
		{
			string file = null;
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null && file == null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "ProjectSettings", "InputManager.asset"))) file = Path.Combine(d.FullName, "ProjectSettings", "InputManager.asset");
			var list = new List<Axis>();
			if (file == null) return list;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.StartsWith("- ")) { list.Add(new Axis()); line = line.Substring(2); }
				int colon = line.IndexOf(':');
				if (list.Count == 0 || colon < 0) continue;
				Axis a = list[list.Count - 1];
				string key = line.Substring(0, colon), value = line.Substring(colon + 1).Trim();
				switch (key)
				{
					case "m_Name": a.name = value; break;
					case "negativeButton": a.negative = KeyFromName(value); break;
					case "positiveButton": a.positive = KeyFromName(value); break;
					case "altNegativeButton": a.altNegative = KeyFromName(value); break;
					case "altPositiveButton": a.altPositive = KeyFromName(value); break;
					case "type": a.type = int.Parse(value); break;
					case "axis": a.axis = int.Parse(value); break;
					case "joyNum": a.joyNum = int.Parse(value); break;
				}
			}
			return list;
		}

		/// <summary>Unity's key names: "up", "return", "a", "joystick button 0".</summary>
		static KeyCode KeyFromName(string name)
		{
			name = name.Replace(" ", "");
			if (name == "up" || name == "down" || name == "left" || name == "right") name += "arrow";
			return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
		}
	}

	public class Event
	{
		public bool shift;
	}
}
