/*
 * Holds the missions, each with three goals. On waking it restores which missions and goals are
 * done from PlayerPrefs ("MissionUnlocked{m}", "Mission{goal number}Goal{m}") and makes the first
 * unfinished mission current. UnlockMissions opens them all again for the next stage.
 */
using UnityEngine;

public class MissionsManager : MonoBehaviour {
	[System.Serializable]
	public class GoalVars
	{
		public bool Unlocked;
		public int OneDistance;
		public int TotalDistance;
		public int OneCoins;
		public int TotalCoins;
		public int OnePowerUPs;
		public int TotalPowerUPs;
		public int UsePowerUP;
		public string PowerUPName;
		public int BlankScore;
		public int PlayGames;
		public int BeatScore;
	}

	[System.Serializable]
	public class MissionVars
	{
		public bool Unlocked;
		public GoalVars[] Goal = new GoalVars[3];
	}

	public MissionVars[] Missions;
	[HideInInspector]
	public int MissionID;
	public int MissionUnlockPrice;

	void Awake () {
		MissionID = 0;
		bool First = false;
		for (int m = 0; m < Missions.Length; m++) {
			Missions[m].Unlocked = PlayerPrefs.GetInt("MissionUnlocked" + m, 0) == 1;
			for (int i = 0; i < Missions[m].Goal.Length; i++) {
				Missions[m].Goal[i].Unlocked = PlayerPrefs.GetInt("Mission" + (i + 1) + "Goal" + m, 0) == 1;
			}
			if (!Missions[m].Unlocked && !First) {
				MissionID = m;
				First = true;
			}
		}
	}

	public void UnlockMissions () {
		for (int m = 0; m < Missions.Length; m++) {
			Missions[m].Unlocked = false;
			PlayerPrefs.SetInt("MissionUnlocked" + m, 0);
			for (int i = 0; i < Missions[m].Goal.Length; i++) {
				Missions[m].Goal[i].Unlocked = false;
				PlayerPrefs.SetInt("Mission" + (i + 1) + "Goal" + m, 0);
			}
		}
		MissionID = 0;
	}
}
