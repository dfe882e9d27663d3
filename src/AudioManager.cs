/*
 * Holds the game's music and sound clips, played through this object's AudioSource by UIManager
 * and PlayerMovement. IsSoundON follows the scene's UIManager.IsSoundON, so a toggle counts on the
 * same frame.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	public AudioClip Music;
	public AudioClip ClickSound;
	public AudioClip ErrorSound;
	public AudioClip UpgradeSound;
	public AudioClip CountDownSound;
	public AudioClip HighScoreSound;
	public AudioClip CoinSound;
	public AudioClip MainCoinSound;
	public AudioClip PowerUPSound;
	public AudioClip MainPowerUPSound;
	public AudioClip DeathSound;
	public AudioClip MainDeathSound;
	public AudioClip ReviveSound;
	public AudioClip MainReviveSound;
	public AudioClip ObstacleSound;
	public AudioClip GoalSound;

	private UIManager Menu;

	public bool IsSoundON {
		get {
			if (Menu == null)
				Menu = FindObjectOfType(typeof(UIManager)) as UIManager;
			return Menu.IsSoundON;
		}
	}
}
