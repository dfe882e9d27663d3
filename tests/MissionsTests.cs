/*
 * Missions and the daily challenge: MissionsManager's saved progress, the goals menu, a reached
 * goal and the next stage, the best-score goal and the daily items' reward.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests seed PlayerPrefs for missions, open Flygame or Rungame, and read menu texts through Says
/// and the saved prefs.
/// </summary>
public class MissionsTests : Player
{
	static GameObject Bird() { return Obj("Player1"); }

	/// <summary>Flies toward the nearest daily item ahead, or holds the middle lane.</summary>
	static void Steer()
	{
		// Targets the nearest daily item still ahead in x. The mouse is held while the bird is
		// below its height, so it climbs toward it, or toward 0 when none is ahead.
		LevelObj item = UnityEngine.Object.FindObjectsOfType<LevelObj>().Where(o => o.DailyItem && o.transform.position.x > Bird().transform.position.x).OrderBy(o => o.transform.position.x).FirstOrDefault();
		float target = item != null ? item.transform.position.y : 0;
		Input.SetMouseButton(Bird().transform.position.y < target);
		Host.Step();
	}

	[Fact]
	public void GoalsMenuListsTheMissionAndABoughtGoalIsDone()
	{
		// The menu's Goal n reads Mission<n>Goal<Level-1>, so Mission2Goal1 shows Done at level 2.
		// Buying goal 3 for 200 leaves 50 coins and saves Mission3Goal1; then goal 1 cannot be
		// bought and the error sound plays.
		PlayerPrefs.SetInt("Coins", 250);
		PlayerPrefs.SetInt("Level", 2);
		PlayerPrefs.SetInt("MissionUnlocked0", 1);
		PlayerPrefs.SetInt("Mission2Goal1", 1);
		Open("Flygame");
		Host.Press("/Canvas/HomeMenu/BtnGoals");
		Assert.Equal("Use the Magnet power-up 1 time(s)", Says("/Canvas/GoalsMenu/Goal1"));
		Assert.Equal("Use a total of 3 Power-UPs.", Says("/Canvas/GoalsMenu/Goal2"));
		Assert.Equal("Score a total of 3000 points.", Says("/Canvas/GoalsMenu/Goal3"));
		Assert.Equal(new[] { "200", "Done", "200" }, new[] { 1, 2, 3 }.Select(i => Says("Goal" + i + "Price")).ToArray());
		Assert.Equal("Level 2", Says("/Canvas/GoalsMenu/Level"));
		Host.Press("/Canvas/GoalsMenu/BtnGoal3");
		Assert.Equal("Done", Says("Goal3Price"));
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Mission3Goal1"));
		Host.Press("/Canvas/GoalsMenu/BtnGoal1");
		Assert.Equal("200", Says("Goal1Price"));
		Assert.True(Heard("sound error"));
	}

	[Fact]
	public void AReachedGoalIsSavedAndTheLastMissionOpensTheNextStage()
	{
		PlayerPrefs.SetInt("MissionUnlocked0", 1);
		PlayerPrefs.SetInt("MissionUnlocked1", 1);
		PlayerPrefs.SetInt("Mission1Goal2", 1);
		PlayerPrefs.SetInt("Mission2Goal2", 1);
		// Four games played plus this one reach the play-5 goal, saved as Mission3Goal2 with a
		// notification. With the stage's other goals done, the end of the game raises Level and
		// MissionStage to 2 and clears the stage's flags.
		PlayerPrefs.SetInt("MissionPlayGames", 4);
		Play("Flygame", true);
		Assert.Equal(1, PlayerPrefs.GetInt("Mission3Goal2"));
		Assert.True(Shown("/Canvas/Notification"));
		Assert.Equal("Play a total of 5 games.", Says("/Canvas/Notification/Message"));
		Input.SetMouseButton(false);
		Assert.True(Until(() => Shown("/Canvas/EndGameMenu"), 12));
		Host.Step();
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		Assert.Equal(2, PlayerPrefs.GetInt("MissionStage"));
		Assert.Equal(0, PlayerPrefs.GetInt("MissionUnlocked2") + PlayerPrefs.GetInt("Mission1Goal2"));
		Assert.Equal(0, Get<MissionsManager>("MissionsManager").MissionID);
	}

	[Fact]
	public void BeatingTheBestScoreReachesItsGoal()
	{
		PlayerPrefs.SetInt("HighScore", 2);
		Open("Rungame");
		// The first mission's first goal is swapped for a beat-score goal, so passing the saved
		// HighScore of 2 in coins reaches it.
		Get<MissionsManager>("MissionsManager").Missions[0].Goal[0] = new MissionsManager.GoalVars { BeatScore = 1 };
		Host.Press("/Canvas/HomeMenu/BtnPlay");
		Assert.True(Until(() => Get<PlayerMovement>("Player1").Coins > 2, 10));
		Host.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("Mission1Goal0"));
		Assert.True(Heard("Message: Beat your own best score."));
	}

	[Fact]
	public void ThreeDailyItemsFoundPayTheDaysReward()
	{
		Open("Flygame");
		Host.Press("/Canvas/HomeMenu/BtnChallenge");
		// The status is read again from ChallengeItems each time the menu opens.
		Assert.Equal("Day 1: 0/3 - Collect daily items!", Says("/Canvas/ChallengeMenu/Status"));
		Assert.StartsWith("Challenge ends in: ", Says("/Canvas/ChallengeMenu/Timer"));
		PlayerPrefs.SetInt("ChallengeItems", 3);
		Host.Press("/Canvas/BtnBack");
		Host.Press("/Canvas/HomeMenu/BtnChallenge");
		Assert.Equal("Day 1: 3/3 - All daily items found!", Says("/Canvas/ChallengeMenu/Status"));

		PlayerPrefs.SetInt("ChallengeItems", 2);
		PlayerPrefs.SetInt("ArmorAmount", 1);
		PlayerPrefs.SetInt("ArmorTime", 600);
		Play("Flygame", true);
		Assert.Equal(2, PlayerPrefs.GetInt("ChallengeItems"));
		PlayerMovement bird = Get<PlayerMovement>("Player1");
		// A high coin target and the armor power-up keep the run going while Steer seeks items,
		// for at most 5400 steps.
		bird.targetCoins = 1000;
		Host.Press("/Canvas/Game/BtnPowerUP1");
		for (int i = 0; i < 60 * 90 && PlayerPrefs.GetInt("ChallengeItems") < 3 && !Shown("/Canvas/LoosingMenu"); i++) Steer();
		Assert.Equal(3, PlayerPrefs.GetInt("ChallengeItems"));
		Assert.True(Heard("Message: daily items found: 3/3"));
		Host.Step();
		// The third item ends the challenge and pays 250 to 499 coins beyond the run's own.
		Assert.Equal(0, PlayerPrefs.GetInt("ChallengeON"));
		Assert.InRange(PlayerPrefs.GetInt("Coins") - bird.Coins, 250, 499);
	}
}
