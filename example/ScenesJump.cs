/*
 * The jump game's scenes: Jumpgame (also loaded as Game) with the squirrel-dragon, its HUD, windows,
 * castle and background, plus the Resources prefabs the game manager pools (Platform, Acorn, Fruit,
 * Bird, Protection); and JumpMenu for MxMainUI. World units are the scripts': the portrait camera
 * shows x within ±384 and y within ±683, the player wraps at ±401, platforms stand between ±330.
 * Depth only sorts taps: the camera looks along +z from -100, windows sit at -8, the HUD at -5,
 * the player at 0, pickups and platforms at 8..10 (their boxes are flat, so they touch the player).
 */
using System;
using UnityEngine;

public static partial class Scenes
{
	// ---- jump menu ----------------------------------------------------------------------

	static void JumpMenu()
	{
		JumpCamera();
		Make("MainUI", typeof(MxMainUI));
		MxBtn("BtnPlay", 0, 0, 240, 100);
		MxBtn("BtnGameCenter", -150, -250, 120, 120);
		MxBtn("BtnTwitter", 150, -250, 120, 120);
	}

	// ---- jump game ----------------------------------------------------------------------

	static void Jumpgame()
	{
		JumpPrefabs();
		JumpCamera();
		Make("Camera", typeof(MxSpecialResolution));

		GameObject bg = Make("Background", typeof(MxMoveBackground));
		bg.tag = "Backgroundloop";
		bg.transform.position = new Vector3(0, 0, 50);
		foreach (string layer in new[] { "BgClouds", "BgTree1s", "BgTree2s" }) Make("Background/" + layer, typeof(exSprite));

		// The castle waits far above (RestartGame puts it at 24500) and comes back down as the player climbs.
		GameObject castle = Make("Castle", typeof(Animator));
		castle.tag = "Castle";
		castle.transform.position = new Vector3(0, 24500, 0);
		Box(castle, 360, 100, 0, false);
		GameObject gate = Make("Castle/GateIn");
		gate.transform.localPosition = new Vector3(0, 1.12f, 0);
		Box(gate, 120, 100, 0, true);
		GameObject light = Window("Light");

		GameObject player = Make("Character", typeof(Rigidbody), typeof(MxPlayerController));
		player.tag = "Player";
		player.transform.position = new Vector3(60, -200, 0);	// Start scales y by the aspect: -355.6, above the start platform at x 60
		// AddForce(up * 330 * aspect) over one 0.02 s step gives 938.7 units/s: a bounce of 330 units,
		// about two platform gaps (85 * aspect); the acorn flight's 2030 * aspect peaks after 4.3 s.
		player.GetComponent<Rigidbody>().mass = 0.0125f;
		Box(player, 50, 60, 1, false);
		MxPlayerController pc = player.GetComponent<MxPlayerController>();
		pc.m_dragon1 = new Material { name = "dragon1" };
		pc.m_dragon2 = new Material { name = "dragon2" };
		pc.Light = light;
		GameObject shield = Window("Character/ProtectionEffect");
		shield.AddComponent<exSprite>();
		shield.AddComponent<Animation>();
		Make<exSpriteAnimation>("Character/Body").defaultAnimation = "Bounce";
		Make("Character/Body", typeof(MeshRenderer));
		Make("Character/SmokeParticle", typeof(ParticleSystem));
		GameObject touch = Make("Character/Collision");
		touch.tag = "PlayerCollision";
		Box(touch, 40, 50, 1, true);

		GameObject main = Make("MainScript", typeof(MxGameManager), typeof(MxGameUI));
		main.GetComponent<MxGameManager>().m_castle = castle;
		main.GetComponent<MxGameUI>().m_CastleGate = gate;

		// The HUD. Its buttons start shown so that they wake; MxGameUI.Start hides Resume and Exit.
		Make("UI").transform.position = new Vector3(0, 0, -5);
		MxBtn("UI/Top/BtnPause", 310, 610, 100, 100);
		MxBtn("UI/Top/BtnResume", 310, 610, 100, 100);
		MxBtn("UI/Top/BtnExit", 190, 610, 100, 100);
		MxBtn("UI/Top/BtnBegin", 0, 0, 240, 100).watched = true;
		exAtlas acorns = Atlas("displayAcorn0", "displayAcorn1");
		for (int k = 1; k <= 3; k++)
		{
			GameObject a = Make("UI/DisplayAcorn/DisplayAcorn" + k);
			a.transform.localPosition = new Vector3(-340 + 50 * k, 610, 0);
			a.AddComponent<exSprite>().atlas = acorns;
			a.watched = true;
		}
		Make<exSpriteBorder>("UI/DisplayScore/BorderDisplayScore").width = 60;
		Make<exSpriteFont>("UI/DisplayScore/FontScore").tag = "Score";
		Make<exSpriteFont>("UI/DisplayPosition/FontHighScore");
		Make<exSprite>("UI/DisplayPosition/DisplayPositionSquirrel");

		// The windows start shown so that their buttons wake; MxGameUI.InitGame hides them.
		JumpWindow("SuccessWnd", "GiftBtn", "RestartBtn", "CloseBtn");
		JumpWindow("FailWnd", "RestartBtn", "CloseBtn");
		JumpWindow("ExitWnd", "YesBtn", "NoBtn");
		JumpWindow("GiftWnd");
		MxBtn("GiftWnd/CloseIcon", 250, 300, 100, 100);
		Make<exSpriteFont>("GiftWnd/GiftText").gameObject.watched = true;
		// NGUI buttons for the two handlers that no MxButton calls.
		MxGameUI ui = main.GetComponent<MxGameUI>();
		Button("GiftWnd/BtnCopy", ui.GotoWechat);
		Button("UI/Top/BtnMenu", () => ui.BackToMenu(null));
	}

	/// <summary>An orthographic camera casting touches to MxButtons; MxFixedResolution sizes it.</summary>
	static void JumpCamera()
	{
		Camera2D("Camera", 683);
		GameObject cam = Make("Camera", typeof(MxOnMouseDown), typeof(MxFixedResolution));
		cam.transform.position = new Vector3(0, 0, -100);
	}

	/// <summary>A window before the HUD with its buttons in a row, and its score texts when it has a restart.</summary>
	static void JumpWindow(string name, params string[] buttons)
	{
		Window(name, true).transform.position = new Vector3(0, 0, -8);
		for (int i = 0; i < buttons.Length; i++)
			MxBtn(name + "/" + buttons[i], (i - (buttons.Length - 1) / 2f) * 200, -200, 160, 100);
		if (Array.IndexOf(buttons, "RestartBtn") < 0) return;
		foreach (string font in new[] { "FontScore", "FontHighScore" })
			Make<exSpriteFont>(name + "/" + font).gameObject.watched = true;
	}

	/// <summary>An ex2D button a touch presses through the camera's raycast.</summary>
	static GameObject MxBtn(string path, float x, float y, float w, float h)
	{
		GameObject go = Make(path, typeof(exSprite), typeof(MxButton));
		go.transform.localPosition = new Vector3(x, y, 0);
		Box(go, w, h, 1, false);
		return go;
	}

	static BoxCollider Box(GameObject go, float w, float h, float depth, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, depth);
		box.isTrigger = trigger;
		return box;
	}

	static exAtlas Atlas(params string[] names)
	{
		exAtlas atlas = new exAtlas { name = names[0] + "Atlas" };
		atlas.names.AddRange(names);
		return atlas;
	}

	// ---- the prefabs MxGameManager loads and pools --------------------------------------

	static void JumpPrefabs()
	{
		GameObject platform = Prefab("Platform", "Platform", 110, 30, false, typeof(exSprite), typeof(exSpriteAnimation), typeof(MxPlatform));
		platform.GetComponent<exSprite>().atlas = Atlas("platform1", "platform2", "platform3");
		Prefab("Acorn", "Untagged", 50, 50, true, typeof(exSprite), typeof(MxAcorn));
		Prefab("Fruit", "Untagged", 50, 50, true, typeof(exSprite), typeof(MxFruit)).GetComponent<exSprite>().atlas
			= Atlas("fruit1", "fruit2", "fruit3", "fruit4", "fruit5", "fruit6");
		Prefab("Bird", "Bird", 80, 50, false, typeof(exSprite), typeof(MxBird));
		Prefab("Protection", "Untagged", 60, 60, true, typeof(exSprite), typeof(MxProtection));
	}

	static GameObject Prefab(string name, string tag, float w, float h, bool trigger, params Type[] components)
	{
		GameObject go = Make(name, components);
		go.tag = tag;
		Box(go, w, h, 0, trigger);
		Resources.Assets["Prefabs/" + name] = Engine.MakeAsset(go);
		return go;
	}
}
