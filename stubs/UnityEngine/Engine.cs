/*
 * Stand-in for the Unity player loop: the loaded objects, the life cycle called by reflection,
 * the frame step with Time, coroutines, Invoke, Destroy at frame end, and scenes loaded from a
 * table of builders that the host fills. Engine is the host's handle; scripts never see it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> roots = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invocations = new List<Invocation>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static int deferring;
		static float fixedClock;

		/// <summary>Scene builders by name, in build order; the host fills it.</summary>
		public static List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
		public static string SceneName;
		internal static string pendingScene;
		/// <summary>Receives what a player would see and hear; the host prints it.</summary>
		public static Action<string> OnReport;
		/// <summary>Set when the app asked to quit.</summary>
		public static bool QuitRequested;

		public static void Report(string message) { if (OnReport != null && deferring == 0) OnReport(message); }

		/// <summary>Forgets everything, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToList()) DestroyNow(root);
			roots.Clear(); coroutines.Clear(); invocations.Clear(); doomed.Clear();
			deferring = 0; fixedClock = 0; pendingScene = null; SceneName = null; QuitRequested = false;
			Time.Reset();
			Input.Reset();
			AsyncOperation.Reset();
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Physics2D.gravity = new Vector2(0, -9.81f);
		}

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		/// <summary>Takes an object out of the scene and keeps it as a prefab.</summary>
		public static GameObject MakeAsset(GameObject go)
		{
			RemoveRoot(go);
			go.isAsset = true;
			go.keep = true;
			return go;
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject root in roots.ToList())
				foreach (GameObject go in Tree(root))
					yield return go;
		}
		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				foreach (GameObject d in Tree(c.gameObject))
					yield return d;
		}

		internal static GameObject FindPath(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			GameObject root = roots.FirstOrDefault(r => r.name == parts[0] && !r.destroyed);
			if (root == null) return null;
			if (parts.Length == 1) return root;
			Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
			return t == null ? null : t.gameObject;
		}

		// ---- life cycle -------------------------------------------------------------------

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		static MethodInfo Method(Type type, string name, bool withArgument)
		{
			string key = type.FullName + ":" + name + withArgument;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (withArgument ? 1 : 0));
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a method by name, with or without one argument; null when it has none.</summary>
		internal static object Call(object target, string name, object argument)
		{
			MethodInfo m = Method(target.GetType(), name, argument != null);
			if (m == null && argument != null)
				m = Method(target.GetType(), name, false);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { argument } : null);
			}
			catch (TargetInvocationException e)
			{
				// An exception thrown by a script method is rethrown with its original stack trace
				// and ends the whole Step, so later scripts and stages of that frame do not run.
				// Unity instead logs such an exception and goes on calling the other scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static void Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				Call(b, name, value);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake", null);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || deferring > 0 || !c.gameObject.activeInHierarchy) return;
			Awake(b);
			if (b.enabled && !b.destroyed) Call(b, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (deferring > 0) return;
			foreach (GameObject g in ActiveTree(go))
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (nowActive)
					{
						Awake(b);
						if (b.enabled && g.activeInHierarchy) Call(b, "OnEnable", null);
					}
					else
					{
						coroutines.RemoveAll(r => r.owner == b);
						if (b.awoken && b.enabled) Call(b, "OnDisable", null);
					}
				}
		}
		static IEnumerable<GameObject> ActiveTree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				if (c.gameObject.activeSelf)
					foreach (GameObject d in ActiveTree(c.gameObject))
						yield return d;
		}

		internal static void EnabledChanged(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken || !b.gameObject.activeInHierarchy) return;
			Call(b, b.enabled ? "OnEnable" : "OnDisable", null);
		}

		/// <summary>Builds objects without waking them, then wakes the active ones, as a scene load does.</summary>
		public static void Build(Action builder)
		{
			HashSet<GameObject> before = new HashSet<GameObject>(roots);
			deferring++;
			try { builder(); }
			finally { deferring--; }
			if (deferring == 0)
				foreach (GameObject root in roots.Where(r => !before.Contains(r)).ToList())
					if (root.activeInHierarchy) ActiveChanged(root, true);
		}

		// ---- Instantiate and Destroy ------------------------------------------------------

		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CopyTree(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (GameObject go in Tree(copy))
					foreach (Component c in go.components)
						RemapFields(c, map);
				copy.transform.localPosition = position;
				copy.transform.localRotation = rotation;
			});
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			map[source] = go;
			go.tag = source.tag;
			go.layer = source.layer;
			go.watched = source.watched;
			go.SetActive(source.activeSelf);
			Transform t = go.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null) t.SetParent(parent, false);
			foreach (Component c in source.components.Skip(1))
			{
				// MemberwiseClone copies every field, including private fields that are not
				// serialized. Unity's Instantiate copies only serialized fields and leaves the
				// others at their initializers.
				Component copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				copy.gameObject = go;
				MonoBehaviour b = copy as MonoBehaviour;
				if (b != null) { b.awoken = false; b.started = false; }
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, t, map);
			return go;
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			for (Type type = target.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsPrimitive && f.FieldType != typeof(string) && !f.IsInitOnly)
						f.SetValue(target, Remap(f.GetValue(target), map));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Object) return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !(value is IEnumerable))
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				map[value] = copy;
				RemapFields(copy, map);
				return copy;
			}
			// Any other value, such as a List<T> field, falls through here. It is shared between
			// the original and the clone, whereas Unity's Instantiate gives the clone its own copy
			// of a serialized list.
			return value;
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) ActiveChanged(go, false);
				foreach (GameObject g in Tree(go).ToList())
				{
					foreach (Component c in g.components)
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.awoken) Call(b, "OnDestroy", null);
						Forget(c);
					}
					g.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				RemoveRoot(go);
				return;
			}
			Component comp = obj as Component;
			if (comp == null) { obj.destroyed = true; return; }
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
				Call(mb, "OnDestroy", null);
			}
			comp.gameObject.components.Remove(comp);
			Forget(comp);
		}
		static void Forget(Component c)
		{
			c.destroyed = true;
			coroutines.RemoveAll(r => r.owner == c);
			invocations.RemoveAll(i => i.owner == c);
		}

		// ---- coroutines and Invoke --------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			if (c.done || !coroutines.Contains(c)) return;
			if (!c.routine.MoveNext())
			{
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			c.wait = c.routine.Current;
			if (c.wait is IEnumerator) c.wait = StartCoroutine(c.owner, (IEnumerator)c.wait);
			WaitForSeconds s = c.wait as WaitForSeconds;
			if (s != null) c.until = Time.time + s.seconds;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.until;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (c.started && Ready(c, endOfFrame)) Advance(c);
			foreach (Coroutine c in coroutines) c.started = true;
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float due, repeat;
		}

		internal static void Invoke(MonoBehaviour owner, string name, float delay, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, name = name, due = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			invocations.RemoveAll(i => i.owner == owner && (name == null || i.name == name));
		}
		static void RunInvocations()
		{
			foreach (Invocation i in invocations.Where(x => Time.time >= x.due).ToList())
			{
				if (!invocations.Contains(i)) continue;
				if (i.repeat > 0) i.due += i.repeat; else invocations.Remove(i);
				Call(i.owner, i.name, null);
			}
		}

		// ---- the frame --------------------------------------------------------------------

		static IEnumerable<MonoBehaviour> Running()
		{
			return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()
				.Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy);
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Running())
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, null);
		}

		/// <summary>Runs one frame of dt seconds of real time.</summary>
		public static void Step(float dt)
		{
			Time.Advance(dt);
			foreach (MonoBehaviour b in Running())
				if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			fixedClock += Time.deltaTime;
			// The whole frame time is paid out in fixed steps with no cap, so a long dt runs many
			// FixedUpdate passes. For example, dt 1 with fixedDeltaTime 0.02 gives 50 passes.
			// Unity caps the time per frame at Time.maximumDeltaTime, which defaults to about a
			// third of a second.
			while (fixedClock >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedClock -= Time.fixedDeltaTime;
				// Inside these FixedUpdate calls, Time.deltaTime still holds the frame's delta.
				// Unity returns Time.fixedDeltaTime there.
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Each("Update");
			RunCoroutines(false);
			RunInvocations();
			Each("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in doomed.Where(x => Time.time >= x.Value).ToList())
			{
				doomed.Remove(d);
				DestroyNow(d.Key);
			}
			Input.EndFrame();
			AsyncOperation.Tick();
			if (pendingScene != null) LoadNow();
		}

		// ---- scenes -----------------------------------------------------------------------

		internal static int SceneIndex(string name) { return Scenes.FindIndex(s => s.Key == name); }

		internal static void RequestLoad(string name)
		{
			if (SceneIndex(name) < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
			pendingScene = name;
		}

		/// <summary>Replaces the loaded scene by the named one, keeping DontDestroyOnLoad objects.</summary>
		public static void LoadNow()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject root in roots.Where(r => !r.keep).ToList()) DestroyNow(root);
			SceneName = name;
			Report("scene " + name);
			Build(Scenes[SceneIndex(name)].Value);
		}

		/// <summary>Loads a scene at once, as the player's first scene.</summary>
		public static void LoadScene(string name)
		{
			RequestLoad(name);
			LoadNow();
		}

		internal static void Quit()
		{
			QuitRequested = true;
			Each("OnApplicationQuit");
			PlayerPrefs.Save();
			Report("the app quits");
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal bool done, started;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			// This clock moves by the dt the host passes to Step, not by wall-clock time as
			// Unity's realtimeSinceStartup does.
			realtimeSinceStartup += dt;
			frameCount++;
		}
	}
}
