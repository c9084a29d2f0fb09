// Stand-in for the Unity engine's runtime services: Time, Input, Debug, Application, PlayerPrefs, Screen,
// QualitySettings, Cursor, LayerMask, Resources, WWW and scene management.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameLength = 1f / 30f;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Unity's default fixed step is 0.02 s; here it starts at the 1/30 s frame length, and
		/// Reset restores that.
		/// </summary>
		public static float fixedDeltaTime { get; set; } = FrameLength;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
		internal static void BeginFrame()
		{
			frameCount++;
			// Every frame advances by the fixed 1/30 s times timeScale, not the measured frame
			// time as in Unity; only realtimeSinceStartup follows the wall clock.
			deltaTime = FrameLength * timeScale;
			time += deltaTime;
			unscaledTime += FrameLength;
		}
		internal static void Reset() { time = 0; deltaTime = 0; unscaledTime = 0; frameCount = 0; timeScale = 1f; fixedDeltaTime = FrameLength; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
	public struct Touch
	{
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
		public static List<Touch> Touches = new List<Touch>();
		public static bool[] MouseButtons = new bool[3];

		/// <summary>The host holds a key for this frame.</summary>
		public static void HoldKey(KeyCode k) { held.Add(k); }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			foreach (KeyCode k in held) if (!prev.Contains(k)) down.Add(k);
			foreach (KeyCode k in prev) if (!held.Contains(k)) up.Add(k);
		}
		internal static void EndFrame()
		{
			prev.Clear(); prev.UnionWith(held); held.Clear(); Touches.Clear();
			for (int i = 0; i < MouseButtons.Length; i++) MouseButtons[i] = false;
		}
		internal static void Reset() { held.Clear(); prev.Clear(); down.Clear(); up.Clear(); EndFrame(); }

		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
		/// <summary>The host moves no axis: it plays through the game's own pads and keys.</summary>
		public static float GetAxis(string name) => 0f;
		/// <summary>The keys of the default Input Manager's buttons that the scripts ask for.</summary>
		static readonly Dictionary<string, KeyCode> buttonKeys = new Dictionary<string, KeyCode> { { "Jump", KeyCode.Space } };
		/// <summary>
		/// A button with no entry gives false here, unlike Unity, which throws for an input button
		/// that is not set up.
		/// </summary>
		public static bool GetButton(string name) => buttonKeys.TryGetValue(name, out KeyCode k) && GetKey(k);
		public static bool GetMouseButton(int b) => MouseButtons[b];
		public static void ResetInputAxes() { held.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
			string trace = e.StackTrace ?? string.Empty;
			foreach (string line in trace.Split('\n').Take(4)) Console.WriteLine(line.TrimEnd());
		}
		/// <summary>
		/// Draws nothing in this stub.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		public static void Quit()
		{
			if (Engine.QuitRequested) return;
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
			Engine.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
	}

	/// <summary>Player preferences kept in a plain file; the host sets the file's path.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string path = Path.Combine(Path.GetTempPath(), "playerprefs.txt");
		public static string FilePath { get { return path; } set { path = value; values = null; } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
		internal static void Reload() { values = null; }

		/// <summary>
		/// Every value is stored as text, so a key written by SetInt also reads through GetString
		/// or GetFloat, where Unity keeps the type and gives the default on a mismatch.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void Save()
		{
			if (values == null) return;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllLines(path, values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 in this stub, and sleepTimeout is only stored.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; }
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
	public static class QualitySettings
	{
		public static QualityLevel currentLevel { get; set; } = QualityLevel.Good;
		public static int vSyncCount { get; set; }
	}

	public enum CursorLockMode { None }
	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			// The numbers the scripts write as literals: 4 water, 8 and 31 touchable items and resources,
			// 10 terrain, 26 map zones (punches pass through), 27 animals.
			string[] known = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
				"inventory", "player", "terrain", "playerhead", "zombie", "zombieRD", "Obstacles", "vehicledriver",
				"vehiclepassenger", "vehicle", "staticobjects", "ragdoll", "inventoryhand", "inventoryhidden", "", "", "", "", "Map Zones", "animal",
				"", "", "", "Resources" };
			for (int i = 0; i < known.Length; i++) names[i] = known[i];
		}
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		public static int NameToLayer(string name) => Array.IndexOf(names, name) is int i && i >= 0 && name != "" ? i : -1;
		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	/// <summary>Assets the host registers under their Resources paths.</summary>
	public static class Resources
	{
		public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		public static Object Load(string path) => Assets.TryGetValue(path, out Object o) ? o : null;
		public static T[] LoadAll<T>(string path) where T : Object =>
			Assets.Where(p => p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")).Select(p => p.Value).OfType<T>().ToArray();
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1f : 0.9f;
	}

	/// <summary>A real HTTP GET through HttpClient, which honours http_proxy.</summary>
	public class WWW : IDisposable
	{
		readonly Task task;
		string body;
		string err;
		public string url { get; }

		public WWW(string url)
		{
			this.url = url;
			// the http_proxy setting is read at each request, so the game's addresses reach the server it names
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			var handler = new HttpClientHandler();
			if (!string.IsNullOrEmpty(proxy)) { handler.Proxy = new System.Net.WebProxy(proxy); handler.UseProxy = true; }
			var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(url))
					{
						body = System.Text.Encoding.UTF8.GetString(await r.Content.ReadAsByteArrayAsync());
						if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.InnerException?.Message ?? e.Message; body = string.Empty; }
			});
		}
		// A coroutine that yields a WWW resumes once the answer is in; the frame waits for it.
		internal bool WaitDone() { task.Wait(TimeSpan.FromSeconds(12)); return true; }
		public string text { get { WaitDone(); return body ?? string.Empty; } }
		public string error { get { WaitDone(); return err; } }
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? string.Empty);
		/// <summary>
		/// Dispose neither cancels the request nor releases the client, unlike Unity, where it
		/// aborts the download.
		/// </summary>
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() => new Scene { name = Engine.ActiveSceneName, buildIndex = Engine.BuildIndex.TryGetValue(Engine.ActiveSceneName, out int i) ? i : -1 };
		public static void LoadScene(string name) { Engine.RequestScene(name); }
		/// <summary>
		/// The returned operation is already done, while Unity's completes over later frames.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string name) { Engine.RequestScene(name); return new AsyncOperation { isDone = true }; }
		internal static void RaiseLoaded(Scene old, Scene now)
		{
			sceneLoaded?.Invoke(now, LoadSceneMode.Single);
			activeSceneChanged?.Invoke(old, now);
		}
		internal static void ClearEvents() { activeSceneChanged = null; sceneLoaded = null; }
	}
}
