/*
 * The example host: does the engine's part for the app's scripts. It registers the scene
 * builders, starts at Main on an Android-like player, steps frames at 1/60 s, presses buttons as
 * the scenes wire them, shows printed cards to the camera, and prints what a player would see and
 * hear. Tests drive the same calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vuforia;

public static class Host
{
	public const float Frame = 1f / 60;
	/// <summary>Every line reported since Boot.</summary>
	public static List<string> Log = new List<string>();
	public static bool Echo = true;
	static Dictionary<GameObject, Action> wiring = new Dictionary<GameObject, Action>();
	static Dictionary<GameObject, GameObject> covers = new Dictionary<GameObject, GameObject>();
	static List<KeyValuePair<float, Action>> timeline = new List<KeyValuePair<float, Action>>();

	/// <summary>The folder holding src/, found upward from the program.</summary>
	public static string Root
	{
		get
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(System.IO.Path.Combine(d.FullName, "src", "Resources"))) return d.FullName;
			return Directory.GetCurrentDirectory();
		}
	}

	/// <summary>A fresh player: engine, plug-ins and the app's static state as at launch.</summary>
	public static void Boot(string prefsFile)
	{
		Engine.Reset();
		VuforiaRuntime.Reset();
		AndroidJavaObject.Reset();
		RestoreStatics();
		Log.Clear();
		wiring.Clear();
		covers.Clear();
		timeline.Clear();
		Engine.OnReport = line => { Log.Add(line); if (Echo) Console.WriteLine("  " + line); };
		Animator.OnTrigger = Scenes.AnimationEvents;
		Application.platform = RuntimePlatform.Android;
		Screen.width = 1280;
		Screen.height = 720;
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Resources.Root = System.IO.Path.Combine(Root, "src", "Resources");
		Resources.Assets.Clear();
		PlayerPrefs.File = prefsFile;
		string server = Environment.GetEnvironmentVariable("GIFT_SERVER_URL") ?? "http://127.0.0.1:8186/";
		Global.getgifturl = server + "choco/main.php?udid=";
		Global.getbannerurl = server + "moguli.xml";
		Engine.Scenes = Scenes.All();
	}

	static Dictionary<FieldInfo, object> launch;

	/// <summary>The app's static fields as at launch: kept at the first boot, put back at the next.</summary>
	static void RestoreStatics()
	{
		bool first = launch == null;
		if (first) launch = new Dictionary<FieldInfo, object>();
		foreach (Type t in typeof(Global).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly)
				{
					if (first) launch[f] = Copy(f.GetValue(null));
					else f.SetValue(null, Copy(launch[f]));
				}
	}
	static object Copy(object value) { return value is Array ? ((Array)value).Clone() : value; }

	/// <summary>Loads a scene at once, as the first scene of the player or a test's start.</summary>
	public static void Load(string scene)
	{
		wiring.Clear();
		Engine.LoadScene(scene);
	}

	/// <summary>Steps the frames of the given seconds; in real time, as a phone does, each also takes its 1/60 s.</summary>
	public static void Run(float seconds, bool realTime = false)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < Mathf.Max(1, (int)Math.Round(seconds / Frame)); i++)
		{
			Step();
			if (realTime) System.Threading.Thread.Sleep(Math.Max(0, (int)((i + 1) * Frame * 1000 - clock.ElapsedMilliseconds)));
		}
	}

	public static void Step()
	{
		// The walk clip's footstep event, twice a second while a creature walks.
		if (Time.frameCount % 30 == 29)
			foreach (Animator a in UnityEngine.Object.FindObjectsOfType<Animator>())
				if (a.GetBool("bMove")) a.gameObject.SendMessage("PlayWalkSound");
		foreach (KeyValuePair<float, Action> e in timeline.Where(x => Time.time >= x.Key).ToList())
		{
			timeline.Remove(e);
			e.Value();
		}
		Engine.Step(Frame);
	}

	/// <summary>Runs an action once scaled time has passed by delay, as an animation event.</summary>
	public static void After(float delay, Action action)
	{
		timeline.Add(new KeyValuePair<float, Action>(Time.time + delay, action));
	}

	/// <summary>An NGUI button's target method, as the scene wires it.</summary>
	public static void Wire(GameObject button, Action action) { wiring[button] = action; }

	/// <summary>An object drawn over a button, which takes its touches while shown.</summary>
	public static void Cover(GameObject button, GameObject cover) { covers[button] = cover; }

	/// <summary>An object by its name, its /path from the root, or the end of its path ("Window/Button"):
	/// of those shown, the last in the tree, which is drawn on top.</summary>
	public static GameObject Find(string name)
	{
		if (name.StartsWith("/")) return GameObject.Find(name);
		List<GameObject> found = Engine.AllObjects().Where(g => ("/" + Path(g)).EndsWith("/" + name)).ToList();
		return found.LastOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
	}

	public static string Path(GameObject go)
	{
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>Presses a button as a player would; a hidden or disabled one does nothing.</summary>
	public static bool Press(string name)
	{
		GameObject go = Find(name);
		if (go == null || !go.activeInHierarchy) { Say(name + " is not on screen"); return false; }
		UIButton ngui = go.GetComponent<UIButton>();
		UnityEngine.UI.Button ugui = go.GetComponent<UnityEngine.UI.Button>();
		if (ngui != null && !ngui.isEnabled) { Say(name + " is disabled"); return false; }
		GameObject cover;
		if (covers.TryGetValue(go, out cover) && cover.activeInHierarchy) { Say(name + " is covered by " + cover.name); return false; }
		Action action;
		if (wiring.TryGetValue(go, out action)) action();
		else if (ugui != null) ugui.onClick.Invoke();
		else if (go.GetComponent<MxButton>() != null) Tap(go.transform.position);
		else { Say(name + " does nothing"); return false; }
		Step();
		return true;
	}

	/// <summary>A finger down and up on the world point, through the camera that casts the touch.</summary>
	public static void Tap(Vector3 world)
	{
		Camera cam = UnityEngine.Object.FindObjectOfType<MxOnMouseDown>().GetComponent<Camera>();
		float aspect = (float)Screen.width / Screen.height;
		Vector3 at = cam.transform.position;
		Vector2 screen = new Vector2(((world.x - at.x) / (2 * cam.orthographicSize * aspect) + 0.5f) * Screen.width,
			((world.y - at.y) / (2 * cam.orthographicSize) + 0.5f) * Screen.height);
		Input.touches = new[] { new Touch { position = screen, phase = TouchPhase.Began } };
		Step();
		Input.touches = new[] { new Touch { position = screen, phase = TouchPhase.Ended } };
		Step();
		Input.touches = new Touch[0];
		Run(0.3f);
	}

	/// <summary>Holds a printed card before the camera for a moment.</summary>
	public static bool ShowMarker(string name)
	{
		GameObject go = Engine.AllObjects().FirstOrDefault(g => g.name == name);
		TrackableBehaviour target = go == null ? null : go.GetComponent<TrackableBehaviour>();
		bool seen = target != null && target.Show();
		if (!seen) Say("the camera sees nothing");
		Step();
		if (target != null) target.Hide();
		return seen;
	}

	public static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Step();
		Input.SetKey(key, false);
		Step();
	}

	/// <summary>What a player sees of an object: shown or hidden, and its texts, sprites and sounds.</summary>
	public static string Describe(GameObject go)
	{
		List<string> parts = new List<string> { go.name + (go.activeInHierarchy ? " shown" : " hidden") + " at " + go.transform.position };
		foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject.activeInHierarchy))
		{
			string text = c is UILabel ? ((UILabel)c).text : c is UnityEngine.UI.Text ? ((UnityEngine.UI.Text)c).text : c is exSpriteFont ? ((exSpriteFont)c).text : null;
			if (!string.IsNullOrEmpty(text)) parts.Add(c.name + ": " + text);
			UIButton b = c as UIButton;
			if (b != null) parts.Add(c.name + (b.isEnabled ? "" : " (disabled)") + (b.normalSprite != null ? " sprite " + b.normalSprite : ""));
		}
		return string.Join("; ", parts);
	}

	static void Say(string line) { Log.Add(line); if (Echo) Console.WriteLine("  " + line); }
}
