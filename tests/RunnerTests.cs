/*
 * The runner (Rungame) and flyer (Flygame) played through the scenes
 * as the host builds them: buttons pressed, the finger held or lifted, time let pass.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test here gets a freshly booted host, random seed 7 and an empty preferences file from the
/// base class, so any PlayerPrefs values a test sets before opening a scene are the only saved
/// state that scene sees.
/// </summary>
public class RunnerTests : Player
{
	static float Y(string name) { return Obj(name).transform.position.y; }
	static int Pref(string key) { return PlayerPrefs.GetInt(key); }
	/// <summary>
	/// Counts the one-shot clips played so far on the AudioManager's source whose name matches, so
	/// repeated plays of the same sound can be told apart.
	/// </summary>
	static int Sounds(string clip) { return Get<AudioSource>("AudioManager").OneShots.Count(c => c.name == clip); }

	[Fact]
	public void MenuRollsTheChallengeDayOverAndTogglesSoundAndMusic()
	{
		PlayerPrefs.SetInt("HighScore", 42);
		// Day % 28 + 1 can never equal today's day: on day 27 it stores 28, on day 28 it stores 1.
		// The menu must therefore roll the stored day over to today when the scene opens.
		PlayerPrefs.SetInt("ChallengeDateDay", DateTime.Now.Day % 28 + 1);
		PlayerPrefs.SetInt("SoundON", 1);
		Open("Rungame");
		Assert.True(Shown("/Canvas/HomeMenu"));
		Assert.Equal("42", Says("/Canvas/HomeMenu/HighScore"));
		Assert.Equal(DateTime.Now.Day, Pref("ChallengeDateDay"));
		Assert.True(Heard("music runMusic (loop)"));
		// The expected icon is "soundOff" although SoundON is 1, and after BtnSound the pref
		// becomes 0 while the icon becomes "soundOn"; the sprite and the pref move in opposite
		// directions.
		Assert.Equal("soundOff", Get<Image>("SoundIcon").sprite.name);
		Assert.False(Shown("Player1"));
		Assert.True(Shown("/Backgrounds/Sky") && !Shown("/Backgrounds/Night"));
		Assert.False(Shown("Wave1(Clone)"));

		Host.Press("/Canvas/BtnMusic");
		Host.Press("/Canvas/BtnSound");
		Assert.False(Get<AudioSource>("AudioManager").isPlaying);
		Assert.Equal("musicOff", Get<Image>("MusicIcon").sprite.name);
		Assert.Equal("soundOn", Get<Image>("SoundIcon").sprite.name);
		Assert.Equal(1, Pref("MusicON"));
		Assert.Equal(0, Pref("SoundON"));
	}

	[Fact]
	public void CountdownThenTheBirdRisesWhileHeldAndTheDinoJumpsFromTheGround()
	{
		// The test expects index 4 to give the bird the Bird2Controller animator.
		Global.cur_index = 4;
		Open("Flygame");
		Host.Press("/Canvas/HomeMenu/BtnPlay");
		// Play is pressed with the finger up, so the 4.1 seconds cover the logged countdown of 3,
		// 2, 1 and leave the bird falling freely.
		Host.Run(4.1f);
		Assert.True(Heard("CountDown: 3") && Heard("CountDown: 2") && Heard("CountDown: 1"));
		Assert.False(Shown("/Canvas/Game/CountDown"));
		Assert.Equal("Bird2Controller", Get<Animator>("Player1").runtimeAnimatorController.name);
		Input.SetMouseButton(true);
		Host.Run(0.5f);
		// A positive quaternion z means the bird is turned counterclockwise, nose up while rising;
		// a negative z once released means nose down.
		Assert.True(Y("Player1") > 2 && Obj("Player1").transform.rotation.z > 0);
		Input.SetMouseButton(false);
		float top = Y("Player1");
		Host.Run(0.5f);
		Assert.True(Y("Player1") < top && Obj("Player1").transform.rotation.z < 0);

		Play("Rungame", false);
		float ground = Y("Player1"), x = Obj("Player1").transform.position.x;
		Input.SetMouseButton(true);
		Host.Run(0.3f);
		Input.SetMouseButton(false);
		Assert.True(Y("Player1") > ground + 2);
		Host.Run(1.2f);
		Assert.Equal(ground, Y("Player1"), 2);
		// The runner never moves horizontally; only its height changes, so a jump must land back
		// at the same x.
		Assert.Equal(x, Obj("Player1").transform.position.x);
		Assert.False(Shown("/Canvas/EndGameMenu"));
	}

	[Fact]
	public void WavesScrollFasterEveryFiveSecondsUpToTheMaxAndAreReused()
	{
		Play("Flygame", false);
		// Measures how far the rightmost level piece moves over half a second of hovering. The
		// first reading of 5 grows by 1 after the next five-second step, reaches 7 after another,
		// and stays at 7 after eight more seconds, which shows the cap.
		Func<float> scrolled = () =>
		{
			LevelObj piece = UnityEngine.Object.FindObjectsOfType<LevelObj>().OrderBy(o => o.transform.position.x).Last();
			float x = piece.transform.position.x;
			Hover(0.5f);
			return x - piece.transform.position.x;
		};
		Assert.Equal(5, scrolled(), 1);
		Hover(6);
		Assert.Equal(6, scrolled(), 1);
		Hover(5);
		Assert.Equal(7, scrolled(), 1);
		Hover(8);
		Assert.Equal(7, scrolled(), 1);
		// Only three wave objects ever exist, so waves that scroll off are reactivated rather than
		// instantiated again.
		Assert.Equal(3, Engine.AllObjects().Count(g => g.GetComponent<WaveSettings>() != null));
		Assert.False(Shown("/Canvas/EndGameMenu"));
	}

	/// <summary>Holds and lifts the finger to keep the bird between the middle and low lanes.</summary>
	static void Hover(float seconds)
	{
		// At 60 frames per second the finger is held whenever the bird is below y 0 and lifted
		// above it, so the bird bobs around that height and avoids the top and bottom.
		for (int i = 0; i < seconds * 60; i++)
		{
			Input.SetMouseButton(Y("Player1") < 0);
			Host.Step();
		}
	}

	[Fact]
	public void TakenCoinsAreShownAndSavedAndFifteenBringTheFirstMark()
	{
		PlayerPrefs.SetInt("Coins", 100);
		Play("Flygame", true);
		// With the finger held the bird collects 15 coins within 20 seconds. The saved coins go
		// from 100 to 115, while the run totals and the high score count only this run's 15.
		Assert.True(Until(() => Says("/Canvas/Game/Coins") == "15", 20));
		Assert.Equal(115, Pref("Coins"));
		Assert.Equal(15, Pref("TotalCoins"));
		Assert.Equal(15, Pref("MissionTotalCoins"));
		Assert.Equal(15, Pref("HighScore"));
		// The per25 mark appears within five seconds of the fifteenth coin, but per50 does not.
		Assert.True(Until(() => Host.Find("per25(Clone)") != null, 5));
		Assert.Null(Host.Find("per50(Clone)"));
	}

	[Fact]
	public void ABoughtDoubleCoinsIsOfferedUsedAndRunsOutAndPowerUpsSpawn()
	{
		// Seed 1 replaces the base seed 7, so the coins and power-ups that follow come out the
		// same on every run.
		UnityEngine.Random.InitState(1);
		PlayerPrefs.SetInt("DoubleAmount", 1);
		Play("Flygame", true);
		Assert.False(Shown("/Canvas/Game/BtnPowerUP1"));
		// Only the stocked power-up button is shown. Pressing it plays the power-up sound and
		// spends the single bought unit.
		Assert.True(Host.Press("/Canvas/Game/BtnPowerUP2"));
		Assert.True(Heard("sound powerUp"));
		Assert.Equal(0, Pref("DoubleAmount"));
		Assert.True(Until(() => Says("/Canvas/Game/Coins") == "(X2) 4", 5));
		Assert.Equal(4, Pref("Coins"));
		// The "(X2)" prefix marks the doubler as active, and it must drop from the coin text
		// within five seconds, so the effect runs out.
		Assert.True(Until(() => !Says("/Canvas/Game/Coins").StartsWith("(X2)"), 5));
		Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<LevelObj>().Any(o => o.PowerUP), 15));
	}

	[Fact]
	public void AnObstacleKillsTheDinoAndTheFallEndsInTheFailedMenu()
	{
		Play("Rungame", false);
		// With no finger input the dino runs into an obstacle. The death sound comes first and the
		// failed menu follows later, once the fall has ended.
		Assert.True(Until(() => Heard("sound death"), 5));
		Assert.True(Until(() => Shown("/Canvas/EndGameMenu"), 8));
		Assert.True(Shown("/Canvas/EndGameMenu/Failed") && !Shown("/Canvas/EndGameMenu/Success"));
		Assert.Equal("3", Says("/Canvas/EndGameMenu/Result"));
		Assert.Equal(3, Pref("HighScore"));
	}

	[Fact]
	public void EnoughCoinsBringTheKeyTheKeyTheCastleAndTheCastleTheSuccessMenu()
	{
		Play("Flygame", true);
		// Held for up to 60 seconds, the bird collects enough coins for the key and the castle,
		// which ends the run in the success menu and saves the mini-game flag.
		Assert.True(Until(() => Shown("/Canvas/EndGameMenu"), 60));
		Assert.True(Shown("/Canvas/EndGameMenu/Success") && !Shown("/Canvas/EndGameMenu/Failed"));
		Assert.True(Shown("EndgameObject") && Shown("Light"));
		Assert.True(Global.bSuccessMiniGame);
		Assert.Equal(1, Pref("bSuccessMiniGame"));
		Host.Press("/Canvas/EndGameMenu/Success/BtnGift");
		Assert.True(Shown("/Canvas/GiftWnd"));
		Assert.Equal(Global.giftcode, Says("/Canvas/GiftWnd/Code"));
	}

	[Fact]
	public void ACharacterAndAnUpgradeAreBoughtForCoinsAndPlayRunsTheEquippedOne()
	{
		// Worked costs: 400 coins minus 300 for character 1 leaves 100, and the first speed
		// upgrade costs exactly 100, leaving 0. The next speed level is then priced at 200.
		PlayerPrefs.SetInt("Coins", 400);
		Open("Rungame");
		Host.Press("/Canvas/HomeMenu/BtnCharacters");
		Assert.Equal("Equipped", Says("BuyText"));
		Host.Press("/Canvas/CharactersMenu/BtnRight");
		Assert.Equal("300", Says("BuyText"));
		Host.Press("/Canvas/CharactersMenu/BtnBuy");
		Assert.Equal("Equipped", Says("BuyText"));
		Assert.Equal(100, Pref("Coins"));
		Assert.Equal(1, Pref("PlayerID"));
		// Equipping character 1 switches the background from Sky to Night.
		Assert.True(Shown("/Backgrounds/Night") && !Shown("/Backgrounds/Sky"));

		Host.Press("/Canvas/BtnBack");
		Host.Press("/Canvas/HomeMenu/BtnUpgrades");
		Assert.StartsWith("Speed(upgrade: 1/4)", Says("SpeedInfo"));
		Assert.Equal("100", Says("SpeedPrice"));
		Host.Press("/Canvas/UpgradesMenu/BtnSpeed");
		Assert.Equal("Speed(upgrade: 2/4): run twice as fast (6 seconds)", Says("SpeedInfo"));
		Assert.Equal("200", Says("SpeedPrice"));
		Assert.Equal(0, Pref("Coins"));

		Host.Press("/Canvas/BtnBack");
		Host.Press("/Canvas/HomeMenu/BtnPlay");
		Host.Run(4.1f);
		Assert.True(Heard("CountDown: 1") && !Shown("/Canvas/Game/CountDown"));
		// The bought character plays as the Player2 object. Coins rising above 0 during the run
		// shows that coins taken in play are saved at once.
		Assert.True(Shown("Player2") && !Shown("Player1"));
		Assert.True(Until(() => Pref("Coins") > 0, 3));
		Assert.Equal(1, Pref("PlayerID"));

		// Restart saves PlayerPrefs and boots again on the same file. Afterwards character 0
		// offers "Equip" and character 1 shows "Equipped", so both the purchase and the choice
		// survive the reboot.
		Restart();
		Open("Rungame");
		Host.Press("/Canvas/HomeMenu/BtnCharacters");
		Assert.Equal("Equip", Says("BuyText"));
		Host.Press("/Canvas/CharactersMenu/BtnRight");
		Assert.Equal("Equipped", Says("BuyText"));
	}

	[Fact]
	public void PauseResumeExitNoRestartAndExitYesToTheARScene()
	{
		Play("Flygame", true);
		Host.Press("/Canvas/Game/BtnPause");
		Assert.True(Shown("/Canvas/PauseMenu"));
		float y = Y("Player1");
		Host.Run(1);
		// While paused the player's height must not change over a full second.
		Assert.Equal(y, Y("Player1"));
		Host.Press("/Canvas/PauseMenu/BtnResume");
		Assert.False(Shown("/Canvas/PauseMenu"));
		Host.Press("/Canvas/Game/BtnPause");
		Host.Press("/Canvas/PauseMenu/BtnExit");
		Host.Press("/Canvas/ExitWnd/BtnNo");
		Assert.False(Shown("/Canvas/ExitWnd"));
		// Restart reloads Flygame straight into the countdown, skipping the home menu.
		Host.Press("/Canvas/PauseMenu/BtnRestart");
		Host.Run(0.2f);
		Assert.Equal("Flygame", Engine.SceneName);
		Assert.True(Shown("/Canvas/Game/CountDown") && !Shown("/Canvas/HomeMenu"));
		Host.Run(4);
		Host.Press("/Canvas/Game/BtnPause");
		Host.Press("/Canvas/PauseMenu/BtnExit");
		// Confirming exit leaves for ARScene and sets the flag that marks the return as coming
		// from a game scene.
		Host.Press("/Canvas/ExitWnd/BtnYes");
		Assert.Equal("ARScene", Engine.SceneName);
		Assert.True(Global.bFromGameScene);
	}

	[Fact]
	public void ARevivedRunnerLandsAndRunsOnAndEachReviveCostsTwiceTheLast()
	{
		PlayerPrefs.SetInt("Coins", 500);
		Play("Rungame", false);
		float ground = Y("Player1");
		Assert.True(Until(() => Shown("/Canvas/LoosingMenu"), 8));
		Assert.Equal("100", Says("/Canvas/LoosingMenu/Price"));
		// Two more seconds pass before the coins are read, so the expected deduction is taken from
		// the balance just before reviving.
		Host.Run(2);
		int coins = Pref("Coins");
		Host.Press("/Canvas/LoosingMenu/BtnRevive");
		Assert.Equal(coins - 100, Pref("Coins"));
		// Reviving removes every obstacle, lets the runner fall back to its starting ground height
		// and resumes coin collection.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<LevelObj>(), o => o.Obstacle);
		Host.Run(1.5f);
		Assert.Equal(ground, Y("Player1"), 1);
		Assert.True(Until(() => Pref("Coins") > coins - 100, 3));
		Assert.True(Until(() => Shown("/Canvas/LoosingMenu"), 10));
		// The second revive costs 200, twice the first revive's 100.
		Assert.Equal("200", Says("/Canvas/LoosingMenu/Price"));
		coins = Pref("Coins");
		Host.Press("/Canvas/LoosingMenu/BtnRevive");
		Assert.Equal(coins - 200, Pref("Coins"));
	}

	[Fact]
	public void AShieldEndsWithTheHitItTakesAndTheNextHitKills()
	{
		Play("Rungame", false);
		LevelManager level = Get<LevelManager>("LevelManager");
		// The shield power-up is spawned on the player, so it is picked up on the next step.
		UnityEngine.Object.Instantiate(level.PowerUP[1].Obj, Obj("Player1").transform.position, Quaternion.identity);
		Host.Step();
		Assert.True(level.OneHitProtectionON);
		Assert.True(Until(() => Heard("sound obstacle"), 5));
		Host.Step();
		Assert.False(level.OneHitProtectionON);
		Assert.True(Until(() => Heard("sound death"), 8));
		// Exactly one obstacle sound is heard: the shielded hit, before the unshielded hit kills.
		Assert.Equal(1, Sounds("obstacle"));
	}

	[Fact]
	public void CoinsPulledByTheMagnetScrollOffWhenItEndsAndTheirWaveIsReused()
	{
		Play("Flygame", true);
		// A target of 1000 coins is far beyond what this run collects, which keeps the
		// key-and-castle ending of a held Flygame run out of the way.
		Get<PlayerMovement>("Player1").targetCoins = 1000;
		LevelManager level = Get<LevelManager>("LevelManager");
		UnityEngine.Object.Instantiate(level.PowerUP[3].Obj, Obj("Player1").transform.position, Quaternion.identity);
		LevelObj pulled = null;
		// A piece with Stop set is a coin caught by the magnet. Its parent wave is remembered so
		// that its reuse can be checked.
		Assert.True(Until(() => (pulled = UnityEngine.Object.FindObjectsOfType<LevelObj>().FirstOrDefault(o => o.Stop)) != null, 5));
		Assert.True(Until(() => !level.CoinMagnetON, 6));
		GameObject wave = pulled.transform.parent.gameObject;
		// After the magnet ends, the pulled coin still scrolls off and is deactivated, then comes
		// back active with its wave when the wave is reused, and only three waves exist
		// throughout.
		Assert.True(Until(() => !pulled.gameObject.activeSelf, 4));
		Assert.True(Until(() => pulled.gameObject.activeSelf && wave.activeSelf, 30));
		Assert.Equal(3, Engine.AllObjects().Count(g => g.GetComponent<WaveSettings>() != null));
	}

	[Fact]
	public void TooFewCoinsInTheShopsPlayTheErrorSoundAndBuyNothing()
	{
		PlayerPrefs.SetInt("Coins", 50);
		Open("Flygame");
		Host.Press("/Canvas/HomeMenu/BtnUpgrades");
		Host.Press("/Canvas/UpgradesMenu/BtnSpeed");
		Host.Press("/Canvas/UpgradesMenu/BtnDouble");
		// With 50 coins both upgrade presses fail and each plays the error sound. The 300-coin
		// character then fails as well, making three.
		Assert.Equal(2, Sounds("error"));
		Host.Press("/Canvas/BtnBack");
		Host.Press("/Canvas/HomeMenu/BtnCharacters");
		Host.Press("/Canvas/CharactersMenu/BtnRight");
		Host.Press("/Canvas/CharactersMenu/BtnBuy");
		Assert.Equal(3, Sounds("error"));
		Assert.Equal("300", Says("BuyText"));
		Assert.Equal(50, Pref("Coins"));
		Assert.Equal(0, Pref("DoubleAmount") + Pref("PlayerID"));
		// Failed purchases never write SpeedLevel, and they leave the coins, the doubler stock and
		// the character unchanged.
		Assert.False(PlayerPrefs.HasKey("SpeedLevel"));
	}
}
