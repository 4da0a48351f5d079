// Stand-in for the engine's static services: Time, Input, Debug, PlayerPrefs, Application, Screen,
// SleepTimeout, RenderSettings and HideInInspector. Not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Fixed frames of 1/60 s.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public static class Input
	{
		/// <summary>
		/// The phone's tilt; the host sets it.
		/// </summary>
		public static Vector3 acceleration;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>
	/// Kept in the file named by PLAYERPREFS_FILE, a key a line; in memory only when it is unset.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static string File { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }

		internal static void Load()
		{
			values.Clear();
			if (string.IsNullOrEmpty(File) || !System.IO.File.Exists(File)) return;
			foreach (string line in System.IO.File.ReadAllLines(File))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3) values[parts[0]] = parts[1] == "int" ? (object)int.Parse(parts[2]) : parts[2];
			}
		}

		static void Save()
		{
			if (string.IsNullOrEmpty(File)) return;
			System.IO.File.WriteAllLines(File, values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : "string") + "\t" + v.Value));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
			Save();
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		/// <summary>
		/// Scenes are not written here: the level is a blank root object named after it.
		/// </summary>
		public static void LoadLevelAdditive(string name)
		{
			new GameObject(name);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("open url: " + url);
		}
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
