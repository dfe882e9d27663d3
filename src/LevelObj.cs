/*
 * A piece of a wave: coin, obstacle, power-up, daily item or key, as its flags say. While the
 * player runs and the game is neither paused nor being lost, it moves left at LevelManager's
 * current speed, unless Stop is set while the coin magnet is on (the magnet pulls it instead).
 * Once it is past x = -20 and left of the screen, it deactivates itself so its wave can be reused;
 * DefaultPosition keeps where it woke, for LevelManager to put it back.
 */
using UnityEngine;

public class LevelObj : MonoBehaviour {
	public bool Coin;
	public bool Obstacle;
	public bool ObstacleBackground;
	public bool PowerUP;
	public bool DailyItem;
	public bool KeyObj;
	[HideInInspector]
	public int PowerUPID;
	[HideInInspector]
	public GameObject PEffect;
	[HideInInspector]
	public bool Stop;
	[HideInInspector]
	public Vector3 DefaultPosition;

	private LevelManager Manager;

	void Awake () {
		DefaultPosition = transform.position;
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
	}

	void Update () {
		if (Manager == null || Manager.Controller == null)
			return;

		if (Manager.Controller.IsRunning && !Manager.Controller.IsPaused && !Manager.Controller.IsLoosing && !(Stop && Manager.CoinMagnetON))
			transform.position -= new Vector3(Manager.LastSpeed * Time.deltaTime, 0, 0);

		// -20 is where LevelManager counts a key as missed; the screen edge is only asked for then.
		if (transform.position.x < -20 && Camera.main != null && transform.position.x < Camera.main.ScreenToWorldPoint(Vector3.zero).x)
			gameObject.SetActive(false);
	}
}
