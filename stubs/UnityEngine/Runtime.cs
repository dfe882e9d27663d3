/*
 * Stand-in for the player's services: Application, Screen, Input (set by the host), PlayerPrefs
 * (kept in a file the host names), SystemInfo, Debug, Resources (prefabs the host registers and
 * files under src/Resources), WWW (a real HTTP GET), scene loading and the clipboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>
		/// The platform is a fixed value that the host may overwrite, unlike Unity, which reports
		/// the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// The URL is only reported and never opened, unlike Unity, which opens it in the system
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Report("open URL " + url); }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.Scenes[index].Key); }
		public static int loadedLevel { get { return Engine.SceneIndex(Engine.SceneName); } }
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft }

	public class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		static ScreenOrientation m_orientation = ScreenOrientation.LandscapeLeft;

		/// <summary>Turning between portrait and landscape swaps width and height.</summary>
		public static ScreenOrientation orientation
		{
			get { return m_orientation; }
			set
			{
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if (portrait != (height > width)) { int w = width; width = height; height = w; }
				m_orientation = value;
			}
		}
	}

	public enum KeyCode { Space, Escape, Home }

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Input that the host sets: keys and mouse button 0 with edges for one frame, axes, tilt, touches.</summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool mouse, mouseUp;
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];

		internal static void Reset()
		{
			held.Clear(); down.Clear(); axes.Clear();
			mouse = mouseUp = false;
			acceleration = Vector3.zero;
			touches = new Touch[0];
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed) held.Remove(key);
		}
		public static void SetMouseButton(bool pressed)
		{
			if (!pressed && mouse) mouseUp = true;
			mouse = pressed;
		}
		public static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void EndFrame()
		{
			down.Clear();
			mouseUp = false;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
	}

	/// <summary>Preferences in memory, written to File on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string m_file;

		/// <summary>The host names the file; setting it reads what it holds.</summary>
		public static string File
		{
			get { return m_file; }
			set
			{
				m_file = value;
				values.Clear();
				if (value != null && System.IO.File.Exists(value))
					foreach (string line in System.IO.File.ReadAllLines(value))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
			}
		}

		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void Save()
		{
			if (m_file != null)
				System.IO.File.WriteAllLines(m_file, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class SystemInfo
	{
		/// <summary>Stable for this machine: a hash of its machine id or name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string seed = System.IO.File.Exists("/etc/machine-id") ? System.IO.File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(seed));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public static class GUIUtility
	{
		/// <summary>
		/// A plain string that never touches the system clipboard, unlike Unity, where reading and
		/// writing this property uses the system clipboard.
		/// </summary>
		public static string systemCopyBuffer = "";
	}

	public class GUIContent
	{
		public string text = "";
	}

	/// <summary>Prefabs the host registers, then PNG and WAV files under Root by path without extension.</summary>
	public static class Resources
	{
		public static string Root = "src/Resources";
		public static Dictionary<string, Object> Assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			if (Assets.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(Root, path);
			if (System.IO.File.Exists(file + ".png"))
				return new Texture2D(0, 0) { name = Path.GetFileName(path), png = System.IO.File.ReadAllBytes(file + ".png") };
			if (System.IO.File.Exists(file + ".wav"))
				return new AudioClip { name = Path.GetFileName(path) };
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		/// <summary>
		/// An empty body: nothing is freed, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	/// <summary>A real HTTP GET; text holds the body, error the failure.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }

		public WWW(string url)
		{
			text = "";
			task = Fetch(url);
		}

		async Task Fetch(string url)
		{
			try
			{
				HttpResponseMessage response = await client.GetAsync(url);
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		static List<AsyncOperation> loading = new List<AsyncOperation>();
		internal string scene;
		public float progress { get; private set; }
		public bool isDone { get; private set; }

		internal AsyncOperation(string scene)
		{
			this.scene = scene;
			loading.Add(this);
		}

		internal static void Reset() { loading.Clear(); }

		/// <summary>Progress rises by a tenth a frame to 0.9, then the scene is switched in.</summary>
		internal static void Tick()
		{
			foreach (AsyncOperation op in loading.ToList())
			{
				if (op.progress >= 0.9f)
				{
					loading.Remove(op);
					op.progress = 1;
					op.isDone = true;
					Engine.RequestLoad(op.scene);
				}
				else
					op.progress = Mathf.Min(0.9f, op.progress + 0.1f);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			// A scene that is not in the build throws here, unlike Unity, which logs an error and
			// returns null.
			if (Engine.SceneIndex(sceneName) < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
			return new AsyncOperation(sceneName);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}
