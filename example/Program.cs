/*
 * The start: boots the player at the title scene and reads a player's commands from standard
 * input, one a line (help lists them), stepping frames at 1/60 s and printing what happens.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const string Help = @"commands:
  press NAME        press a button (its name or /path), as the scene wires it
  marker N          show printed card N (Marker1..Marker5) to the camera
  key NAME          press and release a key: escape, home, space
  hold | release    hold or release the finger on the screen
  tilt X            tilt the phone sideways (-1..1)
  axis X            the left/right keys' axis (-1..1)
  joystick X Y      push the on-screen joystick
  wait SECONDS      let time pass
  scene NAME        open a scene by name, as the editor's Play does (JumpMenu: the jump game's menu)
  show NAME         what is shown of an object and its texts
  prefs             the saved preferences
  quit              quit the app";

	public static void Main(string[] args)
	{
		// The preferences path comes from PREFS_FILE, else player.prefs in the working directory;
		// Boot hands it to PlayerPrefs.File, and the prefs command reads that same file back.
		string prefs = Environment.GetEnvironmentVariable("PREFS_FILE") ?? "player.prefs";
		Host.Boot(prefs);
		Console.WriteLine("type help for the commands");
		Host.Load("Main");
		// One second is 60 frames, stepped without sleeping, so the title scene has started and
		// settled before the first command is read.
		Host.Run(1);
		string line;
		// Reading stops at end of input or once the engine has a quit request, which is checked
		// before each new line.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped without echo, so a script piped in
			// can carry notes.
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				Command(w);
			}
			catch (Exception e)
			{
				// A missing argument or an unparsable number throws inside Command; the message is
				// printed and the next line is read.
				Console.WriteLine("  error: " + e.Message);
			}
		}
		if (!Engine.QuitRequested) Application.Quit();
	}

	/// <summary>
	/// InvariantCulture reads 0.5 with a point whatever the system's locale; a missing word throws
	/// IndexOutOfRangeException, which Main prints.
	/// </summary>
	static float Number(string[] w, int i) { return float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture); }

	static void Command(string[] w)
	{
		// The remaining words are rejoined with single spaces, so a name with spaces survives:
		// press UI Root/Title/BtnStart gives UI Root/Title/BtnStart.
		string arg = string.Join(" ", w.Skip(1));
		switch (w[0])
		{
			case "help": Console.WriteLine(Help); return;
			case "press": Host.Press(arg); break;
			// Both marker 3 and marker Marker3 show Marker3.
			case "marker": Host.ShowMarker(arg.StartsWith("Marker") ? arg : "Marker" + arg); break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(arg, true, out key)) { Console.WriteLine("  no such key"); return; }
				Host.Key(key);
				break;
			case "hold": Input.SetMouseButton(true); break;
			case "release": Input.SetMouseButton(false); break;
			case "tilt": Input.acceleration = new Vector3(Number(w, 1), 0, 0); break;
			case "axis": Input.SetAxis("Horizontal", Number(w, 1)); break;
			case "joystick":
				ETCJoystick stick = UnityEngine.Object.FindObjectOfType<ETCJoystick>();
				stick.axisX = Number(w, 1);
				stick.axisY = Number(w, 2);
				break;
			// Runs in real time and returns rather than breaks, so no extra half second follows.
			case "wait": Host.Run(Number(w, 1), true); return;
			case "scene": Host.Load(arg); break;
			case "show":
				GameObject go = Host.Find(arg);
				Console.WriteLine("  " + (go == null ? "no " + arg : Host.Describe(go)));
				return;
			case "prefs":
				PlayerPrefs.Save();
				foreach (string p in File.ReadAllLines(PlayerPrefs.File)) Console.WriteLine("  " + Uri.UnescapeDataString(p.Replace("\t", " = ")));
				return;
			case "quit": Application.Quit(); return;
			default: Console.WriteLine("  unknown command; type help"); return;
		}
		// Commands that break, not return, are followed by half a second, 30 frames, so their
		// effects get printed.
		Host.Run(0.5f);
	}
}
