/*
 * The jump game through the scenes as the host builds them: entered through ToJumpgame
 * (portrait, aspect 1.778), buttons tapped through the camera, steered by tilt and the arrow keys.
 * Pickups are the game's pooled objects put in the player's way; acorns, never pooled, come from
 * their prefab.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests enter the jump game and move the character by keys, tilt or placed objects. They read
/// results from MxGlobalVar, the Host log and the sprite fonts.
/// </summary>
public class JumpTests : Player
{
	/// <summary>
	/// These properties look the character up on every use, since scenes are reopened between and
	/// within tests.
	/// </summary>
	static GameObject Me { get { return GameObject.Find("/Character"); } }
	static Rigidbody Body { get { return Me.GetComponent<Rigidbody>(); } }
	static MxPlayerController Controller { get { return Me.GetComponent<MxPlayerController>(); } }
	static MxPlatform[] Platforms { get { return UnityEngine.Object.FindObjectsOfType<MxPlatform>(); } }
	static string Text(string path) { return Get<exSpriteFont>(path).text; }
	/// <summary>
	/// mark is a Host.Log count taken earlier, so only lines logged after it count.
	/// </summary>
	static bool HeardSince(int mark, string line) { return Host.Log.Skip(mark).Contains(line); }

	/// <summary>Enters as the app does, through ToJumpgame, and taps Begin unless asked not to.</summary>
	void Begin(bool tap = true)
	{
		// A fixed seed keeps the level layout the same on each run. After 0.6 s the transition
		// must already have reached Jumpgame for BtnBegin to be pressed.
		UnityEngine.Random.InitState(3);
		Open("ToJumpgame");
		Host.Run(0.6f);
		if (tap) Assert.True(Host.Press("BtnBegin"));
	}

	/// <summary>A pooled object the level generator has not placed, put where the player is.</summary>
	static GameObject Place(string pooled, Vector3 offset)
	{
		// Takes the first inactive object of that name, so repeated calls use different pooled
		// objects until none are left, when First throws.
		GameObject go = Engine.AllObjects().First(g => g.name == pooled && !g.activeSelf);
		go.transform.position = Me.transform.position + offset;
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// A pickup counts as eaten once it has turned inactive, within 0.1 s.
	/// </summary>
	static void Eat(GameObject pickup) { Assert.True(Until(() => !pickup.activeSelf, 0.1f)); }

	/// <summary>Steers with the arrow keys under the highest platform or fruit the bounce reaches.</summary>
	static void Climb(float seconds)
	{
		for (float t = 0; t < seconds; t += Host.Frame)
		{
			Vector3 at = Me.transform.position;
			// Apex from v²/(2g): with a velocity of 600 up and gravity of -750, the bounce rises
			// 360000/1500 = 240 more. While falling, the rise is 0.
			float apex = at.y + Mathf.Max(0, Body.velocity.y) * Body.velocity.y / (-2 * Physics.gravity.y);
			// Aims at the highest platform or fruit at least 40 below the apex and no more than
			// 300 below the player, so it can be reached on the way down.
			Transform next = Platforms.Select(p => p.transform)
				.Concat(UnityEngine.Object.FindObjectsOfType<MxFruit>().Select(f => f.transform))
				.Where(p => p.position.y < apex - 40 && p.position.y > at.y - 300)
				.OrderByDescending(p => p.position.y).FirstOrDefault();
			// The steer is the x gap over 30, clamped: a gap of 15 gives 0.5, and 30 or more gives
			// full.
			Input.SetAxis("Horizontal", next == null ? 0 : Mathf.Clamp((next.position.x - at.x) / 30, -1, 1));
			Host.Step();
		}
		// Cleared so that later steps stop steering.
		Input.SetAxis("Horizontal", 0);
	}

	/// <summary>A bird put beside the player while it rises, so that only the player's hit box meets it.</summary>
	static void BirdStrike()
	{
		// Waits for a fast rise so the bird, placed 40 to the side and 20 up, meets the character
		// from the side instead of being landed on.
		Assert.True(Until(() => Body.velocity.y > 300, 2));
		Place("Bird(Clone)", new Vector3(40, 20, 8));
		Host.Run(0.1f);
	}

	[Fact]
	public void StartSetsUpAndWaitsForBegin()
	{
		// The saved high score shows in the HUD beside a zero score.
		PlayerPrefs.SetInt("JumpKeyHighScore", 1234);
		Begin(false);
		Assert.True(Heard("scene Jumpgame") && Heard("music bgma (loop)"));
		// Pool sizes at start: 30 platforms, 40 fruit, 3 birds and 1 shield.
		Assert.Equal(new[] { 30, 40, 3, 1 }, new[] { "Platform", "Fruit", "Bird", "Protection" }.Select(n => Engine.AllObjects().Count(g => g.name == n + "(Clone)")));
		// Before Begin, six platforms sit 130 apart from -330 to 320, and none are added in two
		// seconds. Begin builds the level up toward platformLimit.
		Assert.Equal(new[] { -330f, -200, -70, 60, 190, 320 }, Platforms.Select(p => p.transform.position.x).OrderBy(x => x));
		Assert.True(Shown("/UI/Top/BtnBegin") && Shown("/UI/Top/BtnPause") && !Shown("/UI/Top/BtnResume") && !Shown("/UI/Top/BtnExit"));
		Assert.False(Shown("/SuccessWnd") || Shown("/FailWnd") || Shown("/GiftWnd") || Shown("/ExitWnd"));
		Assert.Equal("0 1234", Text("/UI/DisplayScore/FontScore") + " " + Text("/UI/DisplayPosition/FontHighScore"));
		Host.Run(2);
		Assert.Equal(6, Platforms.Length);
		Assert.True(Host.Press("BtnBegin") && !Shown("/UI/Top/BtnBegin"));
		Assert.True(Platforms.Length > 12 && Platforms.Max(p => p.transform.position.y) > MxGlobalVar.platformLimit - 100);
	}

	[Fact]
	public void SteeringAndClimbingMoveTheView()
	{
		Begin();
		// A tilt of 0.5 carries the character past 300, and it shows below -300 within 0.3 s
		// after.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Assert.True(Until(() => Me.transform.position.x > 300, 1) && Until(() => Me.transform.position.x < -300, 0.3f));
		Input.acceleration = Vector3.zero;
		Host.Run(0.2f);
		float x = Me.transform.position.x;
		// Full right on the arrow axis moves 70 to 100 units in 0.1 s.
		Input.SetAxis("Horizontal", 1);
		Host.Run(0.1f);
		Assert.InRange(Me.transform.position.x - x, 70, 100);
		// Twelve seconds of Climb must score over 200, with the HUD showing the floored score and
		// the character kept between -700 and 400.
		Climb(12);
		Assert.True(!Controller.isDead && MxGlobalVar.currentScore > 200);
		Assert.Equal(Mathf.Floor(MxGlobalVar.currentScore).ToString(), Text("/UI/DisplayScore/FontScore"));
		Assert.InRange(Me.transform.position.y, -700, 400);
		// The near trees scroll at 0.9 of the view and wrap within ±1024 however far it has gone.
		Assert.True(MxGlobalVar.behindScore * MxGlobalVar.aspectRatio / 0.25f * 0.9f > 1024);
		Assert.InRange(Obj("/Background/BgTree2s").transform.localPosition.y, -1024, 1024);
		// The castle, placed low, is back between 1400 and 1500 on the next step.
		Obj("/Castle").transform.localPosition = new Vector3(0, -250, 0);
		Host.Step();
		Assert.InRange(Obj("/Castle").transform.localPosition.y, 1400, 1500);
	}

	[Fact]
	public void FruitComboAndShield()
	{
		Begin();
		int mark = Host.Log.Count;
		// Eight fruit in a row play fruit1 to fruit7 and then hold at 7. The fast rise follows,
		// and a fruit 0.6 s later starts again at fruit1.
		for (int i = 0; i < 8; i++) Eat(Place("Fruit(Clone)", new Vector3(0, 0, 9)));
		Assert.True(Until(() => Body.velocity.y > 800, 0.05f));
		Host.Run(0.6f);
		Eat(Place("Fruit(Clone)", new Vector3(0, 0, 9)));
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 7, 1 }.Select(n => "sound fruit" + n), Host.Log.Skip(mark).Where(l => l.StartsWith("sound fruit")));
		// The shield has not started blinking at 2.9 s, blinks at 3.1 s and is gone, with
		// isProtected cleared, by 5.1 s.
		Eat(Place("Protection(Clone)", Vector3.zero));
		Assert.True(Heard("sound protection") && Shown("/Character/ProtectionEffect") && MxGlobalVar.isProtected);
		Animation blink = Obj("/Character/ProtectionEffect").GetComponent<Animation>();
		Host.Run(2.9f);
		Assert.False(blink.isPlaying);
		Host.Run(0.2f);
		Assert.True(blink.isPlaying && MxGlobalVar.isProtected);
		Host.Run(2);
		Assert.False(Shown("/Character/ProtectionEffect") || MxGlobalVar.isProtected);
	}

	[Fact]
	public void FailSuccessGiftRestartAndClose()
	{
		// The gift code set here is what the gift window must show after the win.
		Global.giftcode = "GIFT-0042";
		Begin();
		Climb(4);
		// The score at death becomes the saved high score and the fail window's text.
		BirdStrike();
		Assert.True(Heard("sound gameOver") && Controller.isDead && Until(() => Shown("/FailWnd"), 3));
		int score = (int)MxGlobalVar.currentScore;
		Assert.True(score > 0 && PlayerPrefs.GetInt("JumpKeyHighScore") == score);
		Assert.Equal(score.ToString(), Text("/FailWnd/FontScore"));
		// Restart clears the score, and the HUD shows 0 beside the new high score.
		Assert.True(Host.Press("/FailWnd/RestartBtn") && !Shown("/FailWnd") && !Controller.isDead);
		Assert.Equal("0 " + score, Text("/UI/DisplayScore/FontScore") + " " + Text("/UI/DisplayPosition/FontHighScore"));
		// The climb to the castle, shortened: it comes down into the rising player's way.
		Assert.True(Until(() => Body.velocity.y > 0 && Me.transform.position.y > -250, 3));
		// Reaching the castle hides the character, plays the clear sound and shows the light. The
		// success window appears between 2.3 and 2.6 s and saves bSuccessMiniGame.
		Obj("/Castle").transform.position = Me.transform.position + new Vector3(0, 80, 0);
		Assert.True(Until(() => !Me.activeSelf, 1) && Heard("sound gameClear") && Shown("/Light"));
		Host.Run(2.3f);
		Assert.False(Shown("/SuccessWnd"));
		Host.Run(0.3f);
		Assert.True(Shown("/SuccessWnd") && Global.bSuccessMiniGame && PlayerPrefs.GetInt("bSuccessMiniGame") == 1);
		// The gift button and the close icon swap between the success and gift windows. Closing
		// success goes to ToARScene with every AudioManager channel stopped.
		Assert.True(Host.Press("GiftBtn") && Shown("/GiftWnd") && !Shown("/SuccessWnd"));
		Assert.Equal("GIFT-0042", Text("/GiftWnd/GiftText"));
		Assert.True(Host.Press("CloseIcon") && Shown("/SuccessWnd") && !Shown("/GiftWnd"));
		Assert.True(Host.Press("/SuccessWnd/CloseBtn") && Heard("scene ToARScene"));
		Assert.DoesNotContain(Obj("AudioManager").GetComponentsInChildren<AudioSource>(true), s => s.isPlaying);
	}

	[Fact]
	public void PauseResumeAndExitWindow()
	{
		Begin();
		// Pause sets timeScale to 0, so the character holds still for a second; resume puts it
		// back to 1 and movement returns.
		Assert.True(Host.Press("BtnPause") && Time.timeScale == 0 && Heard("sound button"));
		Assert.True(Shown("BtnResume") && Shown("BtnExit") && !Shown("BtnPause"));
		Vector3 at = Me.transform.position;
		Host.Run(1);
		Assert.Equal(at, Me.transform.position);
		Assert.True(Host.Press("BtnExit") && Shown("/ExitWnd"));
		Assert.True(Host.Press("NoBtn") && !Shown("/ExitWnd"));
		Assert.True(Host.Press("BtnResume") && Time.timeScale == 1 && Shown("BtnPause") && !Shown("BtnResume") && !Shown("BtnExit"));
		Host.Run(0.2f);
		Assert.NotEqual(at, Me.transform.position);
		// Leaving by YesBtn or BtnMenu both put timeScale back to 1, which Unity keeps across
		// scene loads.
		Assert.True(Host.Press("BtnPause") && Host.Press("BtnExit") && Host.Press("YesBtn"));
		Assert.True(Time.timeScale == 1 && Heard("scene ToARScene"));
		Begin();
		Assert.True(Host.Press("BtnPause") && Host.Press("BtnMenu") && Time.timeScale == 1 && Heard("scene Main"));
	}

	[Fact]
	public void JumpMenu()
	{
		Open("JumpMenu");
		Assert.True(Heard("music bgma (loop)"));
		// Each menu button plays the button sound once. BtnPlay loads Game, which holds a
		// MainScript object.
		Assert.True(Host.Press("BtnGameCenter") && Host.Press("BtnTwitter") && Host.Log.Count(l => l == "sound button") == 2);
		Assert.True(Host.Press("BtnPlay") && Heard("scene Game") && Obj("/MainScript") != null);
		Open("JumpMenu");
		Host.Key(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void SoundsAndMusicByName()
	{
		Begin();
		AudioSource[] channels = Obj("AudioManager").GetComponentsInChildren<AudioSource>(true);
		// AudioManager has one looping music channel and one for one-shots, whose distinct clips
		// so far are button and platform0.
		AudioSource music = channels.Single(s => s.loop);
		Assert.True(music.isPlaying && music.clip.name == "bgma" && music.volume == 0.5f);
		Assert.True(Until(() => Heard("sound platform0"), 2));
		Assert.Equal(new[] { "button", "platform0" }, channels.Single(s => !s.loop).OneShots.Select(c => c.name).Distinct().OrderBy(n => n));
		// Another scene: the same manager and sounds; the music restarts over itself at the menu's volume.
		int mark = Host.Log.Count;
		// The menu restarts the music on the same source at volume 1, and only one AudioManager
		// exists afterwards.
		Open("JumpMenu");
		Assert.True(HeardSince(mark, "music bgma (loop)") && music.isPlaying && music.volume == 1);
		Assert.True(Host.Press("BtnTwitter") && HeardSince(mark, "sound button"));
		Assert.Single(Engine.AllObjects(), g => g.name == "AudioManager");
	}

	[Fact]
	public void PlatformTypesReactToALanding()
	{
		Begin();
		int mark = Host.Log.Count;
		// Type 2 platforms bounce: a landing plays platform2 and PlatformBounce and sends the rise
		// over 1400.
		foreach (MxPlatform p in Platforms) p.SetType(2);
		Assert.True(Until(() => HeardSince(mark, "sound platform2"), 3));
		Assert.Contains(Platforms, p => p.GetComponent<exSpriteAnimation>().playing == "PlatformBounce");
		Assert.True(Until(() => Body.velocity.y > 1400, 0.1f));
		mark = Host.Log.Count;
		// Type 1 platforms drop once landed on: after 0.2 s, the landed one is over 150 lower
		// relative to another.
		foreach (MxPlatform p in Platforms) p.SetType(1);
		Assert.True(Until(() => HeardSince(mark, "sound platform1"), 3));
		MxPlatform landed = Platforms.OrderBy(p => (p.transform.position - Me.transform.position).sqrMagnitude).First();
		MxPlatform other = Platforms.First(p => p != landed);
		float gap = landed.transform.position.y - other.transform.position.y;
		Host.Run(0.2f);
		Assert.True(gap - (landed.transform.position.y - other.transform.position.y) > 150);	// 20 * aspect a step
		MxPlatform mover = Platforms.First();
		// Type 3 platforms move sideways between the field edges, never past 335.
		mover.SetType(3);
		float[] xs = Enumerable.Range(0, 200).Select(i => { Host.Step(); return mover.transform.position.x; }).ToArray();
		Assert.True(xs.Min() >= -335 && xs.Min() <= -325 && xs.Max() <= 335 && xs.Last() > xs.Min());	// to -330, and back
	}

	[Fact]
	public void ThirdAcornLaunchesAFlightOf4Point2Seconds()
	{
		Begin();
		// Base gravity scales with aspectRatio, and each of the first two acorns lowers it by
		// 150*aspect. At 1.778 it goes from -1333.5 to -1600.2 and then -1866.9.
		float g = -750 * MxGlobalVar.aspectRatio;
		GameObject acorn = Resources.Load<GameObject>("Prefabs/Acorn");
		for (int n = 1; n <= 3; n++)
		{
			Eat((GameObject)UnityEngine.Object.Instantiate(acorn, Me.transform.position + new Vector3(0, 0, 9), Quaternion.identity));
			Assert.Equal("displayAcorn1", Get<exSprite>("/UI/DisplayAcorn/DisplayAcorn" + n).spriteName);
			if (n < 3) Assert.Equal(g - 150 * n * MxGlobalVar.aspectRatio, Physics.gravity.y, 2);
		}
		// The third acorn starts flight with gravity back at base. Flight ends between 4.0 and 4.3
		// s, and the first acorn display resets.
		Assert.True(MxGlobalVar.isFlying && Heard("sound specialJump") && Obj("/Character/SmokeParticle").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(g, Physics.gravity.y, 2);
		Host.Run(4.0f);
		Assert.True(MxGlobalVar.isFlying && Body.velocity.y > 0);
		Host.Run(0.3f);
		Assert.True(!MxGlobalVar.isFlying && Get<exSprite>("/UI/DisplayAcorn/DisplayAcorn1").spriteName == "displayAcorn0");
	}

	[Fact]
	public void ShieldTakesABirdsSideHit()
	{
		Begin();
		// With the shield on, the same side hit leaves the character alive and visible.
		Eat(Place("Protection(Clone)", Vector3.zero));
		BirdStrike();
		Host.Run(0.5f);
		Assert.False(Controller.isDead || Heard("sound gameOver") || !Me.activeSelf);
	}

	[Fact]
	public void ABirdFacesTheWayItFlies()
	{
		Open("Jumpgame");
		Host.Press("BtnBegin");
		// A bird at the right edge flies left with its sprite flipped to -1 in x. Moved to the
		// left edge, it turns to face +1.
		GameObject bird = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bird"), new Vector3(340, 0, 8), Quaternion.identity);
		Host.Run(0.2f);
		Assert.True(bird.transform.position.x < 340);
		Assert.Equal(-1, bird.GetComponent<exSprite>().scale.x);
		bird.transform.position = new Vector3(-340, 0, 8);
		Host.Run(0.2f);
		Assert.True(bird.transform.position.x > -340);
		Assert.Equal(1, bird.GetComponent<exSprite>().scale.x);
	}
}
