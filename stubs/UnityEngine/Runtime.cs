// Stand-in for the Unity engine's runtime services: simulated Time, Screen, Application (an iPhone player whose
// persistent data folder is $PERSISTENT_DATA_PATH, else ./save), PlayerPrefs kept in a file there,
// Resources.Load from Resources/ beside the program, Debug, WWW (a real HTTP GET) and Social (a sign-in
// stand-in that authenticates a local player and accepts reports, answering on a later frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Each frame lasts a fixed 1/30 s, unlike Unity, where deltaTime is measured per frame.
		/// </summary>
		public static float deltaTime = 1f / 30f;
		public static float time;
		public static int frameCount;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, WP8Player }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				return Path.GetFullPath(string.IsNullOrEmpty(path) ? "save" : path);
			}
		}

		public static void Quit()
		{
			// Only logs and sets Engine.quit, unlike Unity's player, which closes.
			Debug.Log("Application.Quit");
			Engine.quit = true;
		}
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store store;
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null)
				{
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
				}
				return store;
			}
		}

		static T Get<T>(Dictionary<string, T> dict, string key, T defaultValue)
		{
			T value;
			return dict.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(Data.ints, key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(Data.floats, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(Data.strings, key, defaultValue); }

		/// <summary>
		/// Every Set writes the file at once, unlike Unity, which saves on Save or on quit.
		/// </summary>
		public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
		}
	}

	public static class Resources
	{
		public static Object Load(string path, Type type)
		{
			// Only text assets load; any other type gives null, unlike Unity.
			if (type != typeof(TextAsset)) return null;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists(Path.GetDirectoryName(full))) return null;
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*"))
			{
				TextAsset asset = new TextAsset();
				asset.name = Path.GetFileName(full);
				asset.bytes = File.ReadAllBytes(file);
				return asset;
			}
			return null;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to Engine.log instead of the Unity console, and errors also count in
		/// Engine.errors.
		/// </summary>
		public static void Log(object message) { Engine.Print(Convert.ToString(message)); }

		public static void LogError(object message)
		{
			Engine.errors++;
			Engine.Print("Error: " + message);
		}

		public static void LogException(Exception e)
		{
			Engine.errors++;
			Engine.Print("Exception: " + e);
		}
	}

	/// <summary>A real HTTP GET; error is set when it fails.</summary>
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		Task<byte[]> request;
		public string url;

		public WWW(string url)
		{
			this.url = url;
			request = client.GetByteArrayAsync(url);
		}

		public bool isDone { get { return request.IsCompleted; } }

		public string error
		{
			get
			{
				if (!request.IsCompleted) return null;
				return request.IsCompletedSuccessfully ? null : request.Exception.GetBaseException().Message;
			}
		}

		public string text { get { return error == null && isDone ? System.Text.Encoding.UTF8.GetString(request.Result) : ""; } }
	}

	public class LocalUser
	{
		public bool authenticated;
		public string userName = "Player";

		public void Authenticate(Action<bool> callback)
		{
			Engine.Later(0f, () => {
				authenticated = true;
				callback(true);
			});
		}
	}

	public static class Social
	{
		public static LocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log(string.Format("Social: report score {0} to {1}", score, board));
			Engine.Later(0f, () => callback(localUser.authenticated));
		}

		public static void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			Engine.Later(0f, () => callback(localUser.authenticated));
		}

		public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard shown"); }

		public static void ShowAchievementsUI() { Debug.Log("Social: achievements shown"); }
	}
}
