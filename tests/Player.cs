/*
 * Test helpers: each test starts a fresh player with its own preferences file, loads a scene
 * through the example's builders and acts as a player would. Tests run one at a time because the
 * engine's state is static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Player : IDisposable
{
	protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N") + ".prefs");

	protected Player()
	{
		Host.Echo = false;
		Host.Boot(Prefs);
		UnityEngine.Random.InitState(7);
	}

	/// <summary>Loads a scene and runs a few frames so that it has started.</summary>
	protected void Open(string scene)
	{
		Host.Load(scene);
		Host.Run(0.1f);
	}

	/// <summary>Opens a runner scene, holds the finger or not, presses Play and waits out the countdown.</summary>
	protected void Play(string scene, bool hold)
	{
		Open(scene);
		Input.SetMouseButton(hold);
		Host.Press("/Canvas/HomeMenu/BtnPlay");
		Host.Run(4.1f);
	}

	protected static GameObject Obj(string name) { return Host.Find(name); }
	protected static T Get<T>(string name) where T : class { return Host.Find(name).GetComponent<T>(); }
	protected static bool Shown(string name) { GameObject go = Host.Find(name); return go != null && go.activeInHierarchy; }
	protected static bool Heard(string line) { return Host.Log.Contains(line); }
	protected static string Says(string path) { return Get<UnityEngine.UI.Text>(path).text; }

	/// <summary>Steps frames until done, for at most the given seconds of play.</summary>
	protected static bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
		return done();
	}

	/// <summary>Quits and starts the player again on the same preferences file.</summary>
	protected void Restart()
	{
		PlayerPrefs.Save();
		Host.Boot(Prefs);
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		File.Delete(Prefs);
	}
}
