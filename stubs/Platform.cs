// Stand-in for Unity's platform services (UnityEngine: PlayerPrefs, Resources, TextAsset, Application, Random,
// Mathf, Debug, AudioClip, AudioSource, HideInInspector). Not Unity: PlayerPrefs live in a file that the host names,
// Resources come from Resources/NAME.txt beside the program or from prefabs the host registers, and audio only
// keeps time, it makes no sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, string> values;

		/// <summary>The file the values are kept in; none keeps them in memory only.</summary>
		public static string path {
			get => file;
			set {
				file = value;
				values = null;
			}
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string> ();
					if (File.Exists (file)) {
						foreach (string[] kv in File.ReadAllLines (file).Select (l => l.Split ('\t')).Where (kv => kv.Length == 2)) {
							values [kv [0]] = kv [1];
						}
					}
				}
				return values;
			}
		}

		static void Set (string key, string value)
		{
			Values [key] = value;
			if (file != null) {
				File.WriteAllLines (file, values.Select (kv => kv.Key + "\t" + kv.Value));
			}
		}

		public static string GetString (string key, string defaultValue) => Values.TryGetValue (key, out string v) ? v : defaultValue;
		public static int GetInt (string key, int defaultValue) => Values.TryGetValue (key, out string v) ? int.Parse (v) : defaultValue;
		public static void SetString (string key, string value) => Set (key, value);
		public static void SetInt (string key, int value) => Set (key, value.ToString ());

		public static void DeleteAll ()
		{
			Values.Clear ();
			if (file != null) {
				File.Delete (file);
			}
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset (string text) => this.text = text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		/// <summary>Registers a prefab of the host's scene under its Resources path.</summary>
		public static void Add (string path, Object asset) => assets [path] = asset;

		public static Object Load (string path)
		{
			if (assets.TryGetValue (path, out Object asset)) {
				return asset;
			}
			string f = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists (f) ? new TextAsset (File.ReadAllText (f)) : null;
		}
	}

	public enum SystemLanguage { Chinese, English }

	public enum RuntimePlatform { OSXEditor, LinuxPlayer }

	public static class Application
	{
		/// <summary>Chinese when the user's UI culture is zh, otherwise English.</summary>
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Mathf
	{
		public static int Min (int a, int b) => Math.Min (a, b);
	}

	/// <summary>The log goes to standard error, as a player's log file would.</summary>
	public static class Debug
	{
		public static void Log (object message) => Console.Error.WriteLine (message);
		public static void LogError (object message) => Console.Error.WriteLine ("error: " + message);
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		float startTime = float.NegativeInfinity;

		/// <summary>Playing from Play until the clip's length has passed, or until Stop.</summary>
		public bool isPlaying => clip != null && Time.time - startTime < clip.length;
		public void Play () => startTime = Time.time;
		public void Stop () => startTime = float.NegativeInfinity;
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
