/*
 * The runner (Rungame, run and jump) and flyer (Flygame, up and down) scenes, one builder with a
 * flag: camera, uGUI menus wired to UIManager, the level (waves, power-ups, key, castle door,
 * progress marks), missions, backgrounds, sounds and the two players. World: the camera shows
 * x -17.8..17.8 and y -10..10; the player runs at x -11.1; waves come in from the right.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Goal = MissionsManager.GoalVars;

public static partial class Scenes
{
	/// <summary>
	/// Both scenes come from Runner: true gives run-and-jump lanes, waves, music and Dino players;
	/// false gives up-and-down ones with Bird players.
	/// </summary>
	static void Rungame() { Runner(true); }
	static void Flygame() { Runner(false); }

	// Waves as lanes of characters, a column a unit, the last column at x = -1 (LevelManager puts
	// the last piece at its LastX): c coin, o obstacle, p power-up spawn point.
	static readonly float[] flyLanes = { 7.5f, 3, -3 };
	/// <summary>
	/// Each fly wave has three lanes, at the heights in flyLanes: y 7.5, 3 and -3.
	/// </summary>
	static readonly string[][] flyWaves =
	{
		new[] { "c c c c c c   ", "   o      p   ", "         o    " },
		new[] { "  c c c c c c ", "p      o      ", "   o          " },
		new[] { "c c c   c c c ", "    c c   p   ", "o       o     " },
	};
	/// <summary>
	/// The run waves' lower lane, -6.25, is the ground lane the players start on; the upper lane,
	/// -2.5, is reached by jumping.
	/// </summary>
	static readonly float[] runLanes = { -2.5f, -6.25f };
	static readonly string[][] runWaves =
	{
		new[] { "        c c c       ", "c c c     o     c c " },
		new[] { "  c c c       p     ", "      o       o   c " },
		new[] { "    p     c c       ", "c c   o   c c   o   " },
	};
	/// <summary>
	/// Layer 8 is set on the ground and turned into the players' mask, 1 &lt;&lt; 8 = 256, so these
	/// two must agree.
	/// </summary>
	const int GroundLayer = 8;

	static void Runner(bool run)
	{
		// Orthographic size 10 is half the view's height; at Boot's 1280 by 720, half the width is
		// 10 × 1280 / 720 ≈ 17.8.
		Camera2D("Main Camera", 10);
		// Make finds the camera that Camera2D made and moves it back to z -10.
		Make("Main Camera").transform.position = new Vector3(0, 0, -10);
		// Run mode puts the players on the lower run lane; fly mode starts them at the middle, y
		// 0.
		float laneY = run ? -6.25f : 0;

		AudioManager audio = Make("AudioManager", typeof(AudioSource), typeof(AudioManager)).GetComponent<AudioManager>();
		// The music source loops.
		audio.GetComponent<AudioSource>().loop = true;
		audio.Music = Clip(run ? "runMusic" : "flyMusic");
		audio.ClickSound = Clip("click");
		audio.ErrorSound = Clip("error");
		audio.UpgradeSound = Clip("upgrade");
		audio.CountDownSound = Clip("countdown");
		audio.HighScoreSound = Clip("highScore");
		// Both coin fields share one clip, as do the power-up, death and revive pairs below.
		audio.CoinSound = audio.MainCoinSound = Clip("coin");
		audio.PowerUPSound = audio.MainPowerUPSound = Clip("powerUp");
		audio.DeathSound = audio.MainDeathSound = Clip("death");
		audio.ReviveSound = audio.MainReviveSound = Clip("revive");
		audio.ObstacleSound = Clip("obstacle");
		audio.GoalSound = Clip("goal");

		if (run)
		{
			GameObject ground = Make("Ground", typeof(SpriteRenderer), typeof(BoxCollider2D));
			ground.layer = GroundLayer;
			ground.transform.position = new Vector3(0, -12, 0);
			// Centred at y -12 with height 10, the ground's top is at -7 and it spans x -100..100;
			// only the runner gets ground.
			ground.GetComponent<BoxCollider2D>().size = new Vector2(200, 10);
		}
		Make("Light").watched = true;
		// Hidden, and handed to each player below as EndgameOnject.
		GameObject endgame = Window("EndgameObject");

		BackgroundManager bg = Make<BackgroundManager>("Backgrounds");
		// The first set, Sky and Hills, is the main one; the second, Night, becomes Player2's
		// background below.
		bg.Background = new[]
		{
			new BackgroundManager.BackgroundVars { MainBG = true, Pool = new[] { Make("Backgrounds/Sky"), Make("Backgrounds/Hills") } },
			new BackgroundManager.BackgroundVars { Pool = new[] { Make("Backgrounds/Night") } },
		};

		MissionsManager missions = Make<MissionsManager>("MissionsManager");
		missions.MissionUnlockPrice = 200;
		// Three missions of three goals each.
		missions.Missions = new[]
		{
			Mission(new Goal { OneCoins = 10 }, new Goal { TotalCoins = 40 }, new Goal { PlayGames = 3 }),
			Mission(new Goal { UsePowerUP = 1, PowerUPName = "Magnet" }, new Goal { TotalPowerUPs = 3 }, new Goal { TotalDistance = 3000 }),
			Mission(new Goal { BlankScore = 300 }, new Goal { OnePowerUPs = 2 }, new Goal { PlayGames = 5 }),
		};

		// ---- the level ----
		LevelManager level = Make<LevelManager>("LevelManager");
		level.StartSpace = 40;
		level.WaveSpace = 40;
		// Speed starts at 10 and changes by 2, with 14 as its maximum.
		level.Speed = new LevelManager.SpeedVars { Changeable = true, Default = 10, ChangeValue = 2, Max = 14, ChangeEvery = 5 };
		level.PowerUPReload = 3;
		level.PowerUPChance = 3;
		level.RocketReload = 5;
		level.RocketChance = 3;
		level.ItemMinScore = 300;
		level.ItemMaxScore = 600;
		// The spawn lists are set to empty arrays rather than left null.
		level.SpawnablePowerUP = new int[0];
		level.SpawnablePowerUP2 = new int[0];
		level.SpawnablePowerUP2Count = new int[0];
		level.UnSpawnablePowerUP = new int[0];
		level.PowerUPs = new GameObject[0];
		string[][] waves = run ? runWaves : flyWaves;
		level.Wave = new LevelManager.WaveVars[waves.Length];
		for (int i = 0; i < waves.Length; i++)
			level.Wave[i] = Wave("Wave" + (i + 1), waves[i], run ? runLanes : flyLanes);
		// With no parent, Piece returns the piece made into an asset.
		level.DailyItem = Piece("DailyItem", null, 0, 0, 1, p => p.DailyItem = true);
		// The key sits on the ground lane, -6.25, when running, and on the top lane, 7.5, when
		// flying.
		level.KeyObject = Piece("Key", null, 0, run ? laneY : flyLanes[0], 1, p => p.KeyObj = true);
		level.DoorObject = Piece("4. Castle_Fly", null, 0, 0, 4, null);
		level.DoorObject.AddComponent<Animator>();
		// The door's 4-unit square box is then stretched to 4 by 30, taller than the 20-unit view.
		level.DoorObject.GetComponent<BoxCollider2D>().size = new Vector2(4, 30);
		level.UpLimit = Engine.MakeAsset(new GameObject("UpLimit", typeof(BoxCollider2D)));
		// UpLimit is a 200 by 1 box.
		level.UpLimit.GetComponent<BoxCollider2D>().size = new Vector2(200, 1);
		// per25, per50 and per75 are built alike, each a sprite and a LevelObj made into an asset.
		level.per25 = Engine.MakeAsset(new GameObject("per25", typeof(SpriteRenderer), typeof(LevelObj)));
		level.per50 = Engine.MakeAsset(new GameObject("per50", typeof(SpriteRenderer), typeof(LevelObj)));
		level.per75 = Engine.MakeAsset(new GameObject("per75", typeof(SpriteRenderer), typeof(LevelObj)));

		// Five power-ups: three spawn in the game, full protection and double coins are bought.
		string[] names = { "Speed", "Shield", "Armor", "Magnet", "Double" };
		// about[i] describes names[i], so the two arrays must keep the same length and order.
		string[] about = { "run twice as fast", "survive one hit", "nothing can hurt you", "pulls coins in", "coins count twice" };
		level.PowerUP = new LevelManager.PowerUPVars[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			string n = names[i];
			// Flags follow the name: Shield lasts all game and guards one hit, Armor gives full
			// protection, Double doubles coins and costs 200 while the rest cost 100; Armor and
			// Double are not spawned in the game. Each gets its icon, text, button and price label
			// under Canvas/UpgradesMenu.
			level.PowerUP[i] = new LevelManager.PowerUPVars
			{
				Name = n, Description = about[i], Icon = Picture(n.ToLower() + "Icon"),
				Obj = Piece(n, null, 0, 0, 1, p => p.PowerUP = true),
				SpawnInGame = n != "Armor" && n != "Double", Price = n == "Double" ? 200 : 100,
				LastAllGame = n == "Shield", DefaultTime = 5,
				Speed = n == "Speed", SpeedMultiplier = 2, OneHitProtection = n == "Shield", FullProtection = n == "Armor",
				CoinMagnet = n == "Magnet", DoubleCoins = n == "Double", CoinMultiplier = 2,
				MenuImage = Icon("Canvas/UpgradesMenu/" + n + "Icon"),
				UpgradeText = Label("Canvas/UpgradesMenu/" + n + "Info"),
				UpgradeButton = Make<Button>("Canvas/UpgradesMenu/Btn" + n),
				UpgradeButtonText = Label("Canvas/UpgradesMenu/Btn" + n + "/" + n + "Price"),
			};
		}

		// ---- effects and the players ----
		GameObject shockwave = Effect("Shockwave"), coinFlare = Effect("CoinFlare"), powerFlare = Effect("PowerUPFlare"), revive = Effect("ReviveEffect");
		// Two players built alike; UIManager holds them as Players.
		UIManager.PlayersVars[] players = new UIManager.PlayersVars[2];
		for (int i = 0; i < players.Length; i++)
		{
			string name = "Player" + (i + 1);
			GameObject p = Make(name, typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerMovement));
			// Both start at x -11 on laneY.
			p.transform.position = new Vector3(-11, laneY, 0);
			p.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
			Rigidbody2D body = p.GetComponent<Rigidbody2D>();
			body.isKinematic = true;
			body.gravityScale = 3;
			// GroundCheck sits 0.75 below the centre, the bottom edge of the 1.5-unit box.
			Make(name + "/GroundCheck").transform.localPosition = new Vector3(0, -0.75f, 0);
			PlayerMovement m = p.GetComponent<PlayerMovement>();
			m.GameControl = run ? PlayerMovement.GameControls.RunAndJump : PlayerMovement.GameControls.UpAndDown;
			m.DefaultPosY = laneY;
			m.targetCoins = 20;
			m.JumpForce = 900;
			m.GroundedRadius = 0.1f;
			m.GroundMask = 1 << GroundLayer;
			// Y limits of ±8 keep the player inside the camera's ±10.
			m.MaxY = 8;
			m.MinY = -8;
			m.DefaultRotation = Quaternion.identity;
			m.UpRotation = new Quaternion(0, 0, 20, 1);
			m.DownRotation = new Quaternion(0, 0, -20, 1);
			m.Bubble = Make(name + "/Bubble");
			m.HeadStartFlame = Make(name + "/Flame");
			m.Shockwave = shockwave;
			m.CoinFlare = coinFlare;
			m.PowerUPFlare = powerFlare;
			m.ReviveEffect = revive;
			m.EndgameOnject = endgame;
			m.Animate = true;
			string kind = run ? "Dino" : "Bird";
			// Two controllers per kind, such as Dino1Controller and Dino2Controller.
			m.controller = new[] { new RuntimeAnimatorController { name = kind + "1Controller" }, new RuntimeAnimatorController { name = kind + "2Controller" } };
			// Player1 costs 0 and starts unlocked; Player2 costs 300 and brings the Night
			// background and the coin2 sound.
			players[i] = new UIManager.PlayersVars
			{
				Obj = p, Price = 300 * i, Unlocked = i == 0, Description = kind + " " + (i + 1) + (i == 0 ? ": the first friend" : ": a night traveller"),
				Image = Picture(name), Background = i == 0 ? null : bg.Background[1].Pool[0], Wave = new LevelManager.WaveVars[0],
				CoinSound = i == 0 ? null : Clip("coin2"),
			};
		}

		// ---- the UI ----
		UIManager ui = Make<UIManager>("Canvas");
		ui.Players = players;
		ui.RevivePrice = 100;
		ui.BG = bg;
		ui.SoundON = Picture("soundOn");
		ui.SoundOFF = Picture("soundOff");
		ui.MusicON = Picture("musicOn");
		ui.MusicOFF = Picture("musicOff");
		ui.SoundImage = Icon("Canvas/BtnSound/SoundIcon");
		ui.MusicImage = Icon("Canvas/BtnMusic/MusicIcon");
		UButton("Canvas/BtnSound", ui.ToggleSoundEffects);
		UButton("Canvas/BtnMusic", ui.ToggleMusic);
		// BackButton keeps the button that Back is wired to.
		ui.BackButton = UButton("Canvas/BtnBack", ui.Back);

		ui.HomeMenu = Window("Canvas/HomeMenu", true);
		// The end-game high-score label is made unwatched, the home one watched.
		ui.HighScore = new[] { Label("Canvas/HomeMenu/HighScore"), Label("Canvas/EndGameMenu/HighScore", false) };
		UButton("Canvas/HomeMenu/BtnPlay", ui.Play);
		// Two listeners run in order: the menu opens, then its info is refreshed.
		UButton("Canvas/HomeMenu/BtnCharacters", ui.OpenCharactersMenu, ui.RefreshCharacterInfo);
		UButton("Canvas/HomeMenu/BtnUpgrades", ui.OpenUpgradesMenu, ui.RefreshUpgradesInfo);
		UButton("Canvas/HomeMenu/BtnGoals", ui.OpenGoalsMenu);
		UButton("Canvas/HomeMenu/BtnChallenge", ui.OpenDailyChallengeMenu, ui.RefreshDailyChallengeUI);
		UButton("Canvas/HomeMenu/BtnGift", ui.OnGiftWnd);
		UButton("Canvas/HomeMenu/BtnExit", ui.ExitGameWnd);

		// The in-game HUD, hidden when the scene is built.
		ui.ScoreCoinsObject = Window("Canvas/Game");
		ui.CoinsInfo = new[] { Label("Canvas/Game/Coins"), Label("Canvas/EndGameMenu/RunCoins", false) };
		ui.ScoreInfo = Label("Canvas/Game/Score", false);
		// Window makes the CountDown object hidden, then a Text is added to it.
		ui.CountDownText = Window("Canvas/Game/CountDown").AddComponent<Text>();
		ui.PauseButton = UButton("Canvas/Game/BtnPause", ui.Pause);
		ui.ConsPowerUPsUI = new UIManager.ConsPowerUPsVars[2];
		for (int i = 0; i < 2; i++)
		{
			string n = "PowerUP" + (i + 1);
			// Two consumable power-up slots, each a hidden button with its icon.
			ui.ConsPowerUPsUI[i] = new UIManager.ConsPowerUPsVars { ConsPowerUPButton = Window("Canvas/Game/Btn" + n).AddComponent<Button>(), ConsPowerUPImage = Icon("Canvas/Game/Btn" + n + "/" + n + "Icon") };
		}
		ui.MissionNotification = Window("Canvas/Notification");
		ui.MissionNotificationText = Label("Canvas/Notification/Message");

		ui.PauseMenu = Window("Canvas/PauseMenu");
		UButton("Canvas/PauseMenu/BtnResume", ui.ResumeGame);
		UButton("Canvas/PauseMenu/BtnRestart", ui.RestartGame);
		UButton("Canvas/PauseMenu/BtnMenu", ui.BackToMainMenu);
		UButton("Canvas/PauseMenu/BtnExit", ui.ExitGameWnd);
		UButton("Canvas/PauseMenu/BtnQuit", ui.QuitApplication);
		ui.exitWnd = Window("Canvas/ExitWnd");
		UButton("Canvas/ExitWnd/BtnYes", ui.OnBtnYes);
		UButton("Canvas/ExitWnd/BtnNo", ui.OnbtnNo);

		ui.LoosingMenu = Window("Canvas/LoosingMenu");
		ui.ReviveInfo = Label("Canvas/LoosingMenu/Price");
		UButton("Canvas/LoosingMenu/BtnRevive", ui.Revive);
		UButton("Canvas/LoosingMenu/BtnSkip", ui.SkipRevive);

		ui.EndGameMenu = Window("Canvas/EndGameMenu");
		ui.EndSuccessMenu = Window("Canvas/EndGameMenu/Success");
		ui.EndFailedMenu = Window("Canvas/EndGameMenu/Failed");
		ui.EndGameInfo = Label("Canvas/EndGameMenu/Result");
		UButton("Canvas/EndGameMenu/BtnRestart", ui.RestartGame);
		UButton("Canvas/EndGameMenu/BtnMenu", ui.BackToMainMenu);
		UButton("Canvas/EndGameMenu/BtnQuit", ui.QuitApplication);
		UButton("Canvas/EndGameMenu/Success/BtnGift", ui.OnGiftWnd);
		ui.GiftWnd = Window("Canvas/GiftWnd");
		ui.goTextGift = Label("Canvas/GiftWnd/Code");
		UButton("Canvas/GiftWnd/BtnCopy", ui.OnCopy);
		UButton("Canvas/GiftWnd/BtnWechat", ui.GotoWechat);
		UButton("Canvas/GiftWnd/BtnClose", ui.OnGiftWndClose);

		ui.CharactersMenu = Window("Canvas/CharactersMenu");
		ui.CharacterDescription = Label("Canvas/CharactersMenu/Description");
		ui.CharacterImage = Icon("Canvas/CharactersMenu/Picture");
		ui.BuyCharacterButtonText = Label("Canvas/CharactersMenu/BtnBuy/BuyText");
		UButton("Canvas/CharactersMenu/BtnLeft", ui.CharactersNavigateLeft, ui.RefreshCharacterInfo);
		UButton("Canvas/CharactersMenu/BtnRight", ui.CharactersNavigateRight, ui.RefreshCharacterInfo);
		UButton("Canvas/CharactersMenu/BtnBuy", ui.PurchaseCharacter, ui.RefreshCharacterInfo);
		ui.UpgradesMenu = Window("Canvas/UpgradesMenu");
		// An upgrade button's click shows the new levels after the UpgradePowerUP that UIManager adds at Start.
		foreach (LevelManager.PowerUPVars p in level.PowerUP)
		{
			Button b = p.UpgradeButton;
			// Host.Press checks the wiring before a uGUI onClick, so this action replaces the
			// plain click: it calls every listener on the button, then RefreshUpgradesInfo.
			Host.Wire(b.gameObject, () => { b.onClick.Invoke(); ui.RefreshUpgradesInfo(); });
		}

		ui.GoalsMenu = Window("Canvas/GoalsMenu");
		ui.MissionUI = new UIManager.MissionUIVars[3];
		for (int i = 0; i < 3; i++)
		{
			string n = "Goal" + (i + 1);
			// Three mission rows, each a description, a button and the button's price text.
			ui.MissionUI[i] = new UIManager.MissionUIVars { MissionDescription = Label("Canvas/GoalsMenu/" + n), MissionButton = Make<Button>("Canvas/GoalsMenu/Btn" + n), MissionButtonText = Label("Canvas/GoalsMenu/Btn" + n + "/" + n + "Price") };
		}
		ui.LevelInfo = Label("Canvas/GoalsMenu/Level");

		ui.ChallengeMenu = Window("Canvas/ChallengeMenu");
		ui.ChallengeStatusText = Label("Canvas/ChallengeMenu/Status");
		// The challenge timer label is made unwatched.
		ui.ChallengeTimerText = Label("Canvas/ChallengeMenu/Timer", false);
		ui.ChallengeItem1UI = Icon("Canvas/ChallengeMenu/Item1");
		ui.ChallengeItem2UI = Icon("Canvas/ChallengeMenu/Item2");
		ui.ChallengeItem3UI = Icon("Canvas/ChallengeMenu/Item3");
	}

	/// <summary>
	/// Wraps its goals as one mission.
	/// </summary>
	static MissionsManager.MissionVars Mission(params Goal[] goals) { return new MissionsManager.MissionVars { Goal = goals }; }

	/// <summary>A uGUI button whose click calls the listeners in order.</summary>
	static Button UButton(string path, params UnityAction[] calls)
	{
		Button b = Make<Button>(path);
		// Listeners are added in the order given, the order a click calls them in.
		foreach (UnityAction c in calls) b.onClick.AddListener(c);
		return b;
	}

	/// <summary>
	/// Labels are watched unless watched is passed as false.
	/// </summary>
	static Text Label(string path, bool watched = true)
	{
		Text t = Make<Text>(path);
		t.gameObject.watched = watched;
		return t;
	}

	static Image Icon(string path)
	{
		Image i = Make<Image>(path);
		i.gameObject.watched = true;
		return i;
	}

	/// <summary>
	/// An effect is a ParticleSystem object made into an asset.
	/// </summary>
	static GameObject Effect(string name) { return Engine.MakeAsset(new GameObject(name, typeof(ParticleSystem))); }

	/// <summary>A level piece: sprite, trigger box and LevelObj; a prefab when it has no parent.</summary>
	static GameObject Piece(string name, Transform parent, float x, float y, float size, Action<LevelObj> kind)
	{
		GameObject go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(LevelObj));
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		// The trigger box is square, size by size: 1 for coins, keys and power-ups, 1.5 for
		// obstacles, 4 for the door.
		go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
		// kind sets the LevelObj flags, such as Coin or Obstacle; null sets none.
		if (kind != null) kind(go.GetComponent<LevelObj>());
		if (parent != null) go.transform.SetParent(parent, false);
		// Set after parenting, so inside a wave the position is relative to the wave root.
		go.transform.localPosition = new Vector3(x, y, 0);
		// Only a parentless piece is made into an asset; a wave's pieces stay children of the root
		// that Wave makes into one.
		return parent == null ? Engine.MakeAsset(go) : go;
	}

	static LevelManager.WaveVars Wave(string name, string[] lanes, float[] heights)
	{
		GameObject root = new GameObject(name, typeof(WaveSettings));
		// n counts across all lanes of the wave, so names stay unique within it: Coin1, Coin2,
		// Obstacle3.
		int n = 0;
		for (int l = 0; l < lanes.Length; l++)
			for (int c = 0; c < lanes[l].Length; c++)
			{
				// Column c of a lane of length L sits at x = c - L, so the last column is at -1:
				// in a 14-character fly lane, column 0 is at -14 and column 13 at -1. Spaces make
				// nothing.
				float x = c - lanes[l].Length, y = heights[l];
				char k = lanes[l][c];
				if (k == 'c') Piece("Coin" + ++n, root.transform, x, y, 1, p => p.Coin = true);
				if (k == 'o') Piece("Obstacle" + ++n, root.transform, x, y, 1.5f, p => p.Obstacle = true);
				if (k == 'p')
				{
					// A p makes an empty PowerUPSpawn point, not a level piece.
					GameObject spawn = new GameObject("Spawn" + ++n, typeof(PowerUPSpawn));
					spawn.transform.SetParent(root.transform, false);
					spawn.transform.localPosition = new Vector3(x, y, 0);
				}
			}
		// Only the root becomes an asset; its children go with it.
		return new LevelManager.WaveVars { Name = name, Obj = Engine.MakeAsset(root) };
	}
}
