/*
 * Drives the in-game interface. Awake looks up windows, buttons and score sprites by fixed scene
 * path. Start binds the buttons to handlers, then calls InitGame and leaves the game paused. The
 * pause, resume, exit and restart handlers change Time.timeScale, the shared MxGlobalVar.isPause
 * flag and the button visibility together. UpdateScore and UpdateDisplayAcorn are public entry
 * points for play events, and MissionCleaar or GameOver end a round. Both end paths save a new
 * high score to PlayerPrefs and MxGlobalVar before filling their result window.
 */
using UnityEngine;
using System.Collections;

public class MxGameUI : MonoBehaviour {
	public GameObject m_CastleGate;
	/// <summary>
	/// Each of these is filled in Awake by calling GetComponent directly on a GameObject.Find
	/// result, so every path must exist in the scene or Awake throws before the handlers can be
	/// bound.
	/// </summary>
	MxButton m_btnPause,m_btnExit,m_btnResume,m_exitYes,m_exitNo,m_btnClose,m_btnClose2,
			m_CloseIcon3,m_Begin,m_btnGift,m_btnRestart;	 
	GameObject m_successResult, m_failResult,m_giftWnd,m_exitWnd;
	MxButton m_copyGiftCode2;
	MxButton m_btnRestart2;

	#region GameManager
	MxGameManager m_gameManager;
	MxPlayerController m_playerController;
	#endregion

	#region DisplayScore
	/// <summary>
	/// These two fonts are looked up again in SuccessGame and GameOver, so they refer to whichever
	/// result window was filled last.
	/// </summary>
	exSpriteFont m_fontCurrentScore, m_fontHighScore;
	exSpriteFont m_giftCord;
	exSprite[] m_displayAcornSprites;
	/// <summary>
	/// Records whether each of the three acorn slots shows the filled frame, so UpdateDisplayAcorn
	/// only calls SetSprite when a slot's state changes.
	/// </summary>
	bool[] m_displayAcornStat = new bool[3];
	int[] m_acornIndex;
	/// <summary>
	/// Score at which the border next grows. It is multiplied by ten each time it is reached (10,
	/// 100, 1000) and InitGame sets it back to 10.
	/// </summary>
	float m_checkScoreBorderLimit = 10;

	exSpriteFont m_scoreContainer;
	exSpriteBorder m_scoreBorder;
	#endregion

	#region DisplayPosition
	exSprite m_displaySquirrelSprite;
	GameObject m_displayPosition;
	exSpriteFont m_fontPositionHighScore;
	Transform m_displaySquirrel;
	#endregion

	MxButton m_btnGameCenter;
	string m_GCLeaderboardID;

	#region UnityBasic
	public void Awake () {
		m_successResult = GameObject.Find("/SuccessWnd");
		m_giftWnd = GameObject.Find("/GiftWnd");
		m_exitWnd = GameObject.Find("/ExitWnd");
		m_failResult = GameObject.Find("/FailWnd");
		m_btnPause = GameObject.Find("/UI/Top/BtnPause").GetComponent<MxButton>();
		m_Begin = GameObject.Find("/UI/Top/BtnBegin").GetComponent<MxButton>();
		m_btnExit = GameObject.Find("/UI/Top/BtnExit").GetComponent<MxButton>();
		m_btnResume = GameObject.Find("/UI/Top/BtnResume").GetComponent<MxButton>();
		m_exitYes = GameObject.Find("/ExitWnd/YesBtn").GetComponent<MxButton>();
		m_exitNo = GameObject.Find("/ExitWnd/NoBtn").GetComponent<MxButton>();
		m_btnGift = GameObject.Find("/SuccessWnd/GiftBtn").GetComponent<MxButton>();
		m_btnRestart = GameObject.Find("/SuccessWnd/RestartBtn").GetComponent<MxButton>();
		m_btnClose = GameObject.Find("/SuccessWnd/CloseBtn").GetComponent<MxButton>();
		m_btnClose2 = GameObject.Find("/FailWnd/CloseBtn").GetComponent<MxButton>();
		m_CloseIcon3 = GameObject.Find("/GiftWnd/CloseIcon").GetComponent<MxButton>();
		m_btnRestart2 = GameObject.Find("/FailWnd/RestartBtn").GetComponent<MxButton>();
		m_giftCord = GameObject.Find("/GiftWnd/GiftText").GetComponent<exSpriteFont>();
		m_displayAcornSprites = new exSprite[3];

		// Slots named DisplayAcorn1 to DisplayAcorn3 are stored at indices 0 to 2.
		for(int k = 0; k < 3; k++) {
			m_displayAcornSprites[k] = GameObject.Find("/UI/DisplayAcorn/DisplayAcorn" + (k + 1)).
			GetComponent<exSprite>();
		}

		m_acornIndex = new int[2];
		// Index 0 is the frame for an empty slot and index 1 the frame for a filled one. Both are
		// looked up in the first slot's atlas but applied to every slot.
		m_acornIndex[0] = m_displayAcornSprites[0].atlas.GetIndexByName("displayAcorn0");
		m_acornIndex[1] = m_displayAcornSprites[0].atlas.GetIndexByName("displayAcorn1");
		m_scoreContainer = GameObject.FindWithTag("Score").GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		m_scoreBorder = GameObject.Find("/UI/DisplayScore/BorderDisplayScore").GetComponent(typeof(exSpriteBorder)) as exSpriteBorder;
		m_displayPosition = GameObject.Find("/UI/DisplayPosition");
		m_fontPositionHighScore = GameObject.Find("/UI/DisplayPosition/FontHighScore").GetComponent<exSpriteFont>();
		m_displaySquirrel = GameObject.Find("/UI/DisplayPosition/DisplayPositionSquirrel").transform;

		m_gameManager = GetComponent(typeof(MxGameManager)) as MxGameManager;
		m_playerController = GameObject.FindWithTag("Player").GetComponent<MxPlayerController>();

		MxAudioManager.SetMusicVolume(0.5f);
		// Keeps the screen awake during play. PauseGame restores the system setting and ResumeGame
		// sets this again.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void Start () {
		gameObject.transform.Find("/UI/Top/BtnPause").gameObject.SetActive(true);
		gameObject.transform.Find("/UI/Top/BtnResume").gameObject.SetActive(false);
		gameObject.transform.Find("/UI/Top/BtnExit").gameObject.SetActive(false);
		// GetInt returns 0 when the key is absent, so a first run replaces the default of 3000 in
		// MxGlobalVar with 0.
		MxGlobalVar.highScore = PlayerPrefs.GetInt("JumpKeyHighScore");

		m_exitNo.AddClickEvent(ExitNoBtn);
		m_btnPause.AddClickEvent(PauseGame);
		m_Begin.AddClickEvent(BeginGame);
		m_btnResume.AddClickEvent(ResumeGame);
		m_btnExit.AddClickEvent(ExitGame);		
		m_btnRestart.AddClickEvent(RestartGame);
		m_btnRestart2.AddClickEvent(RestartGame);
		m_btnGift.AddClickEvent(GiftBtnClicked);
		m_btnClose.AddClickEvent(CloseGame);
		m_btnClose2.AddClickEvent(CloseGame);
		m_exitYes.AddClickEvent(ExitYesBtn);
		m_CloseIcon3.AddClickEvent(CloseGiftWnd);
		// InitGame clears isPause, so the flag is set again here to hold play until BeginGame
		// restarts it.
		InitGame();

		MxGlobalVar.isPause = true;
	}
	#endregion

	#region InitGame
	/// <summary>
	/// Resets only this UI and global state. It hides all four windows and restores gravity from
	/// Global.tempGravity, undoing the zero set by SuccessGame. It also resets the score text and
	/// border to their one-digit size.
	/// </summary>
	public void InitGame() {
		m_successResult.SetActive(false);
		Physics.gravity = Global.tempGravity;
		m_failResult.SetActive(false);
		m_giftWnd.SetActive(false);
		m_exitWnd.SetActive(false);
		Time.timeScale = 1;
		MxGlobalVar.isPause = false;

		m_scoreContainer.text = "0";
		m_checkScoreBorderLimit = 10;
		m_scoreBorder.width = 60;

		// For any non-negative high score the progress display is shown, with the squirrel at y
		// 65, the bottom of the 65 to 265 range UpdateScore moves it through.
		if (MxGlobalVar.highScore >= 0) {
			m_displayPosition.SetActive(true);
			m_fontPositionHighScore.text = "" + MxGlobalVar.highScore;
			Vector3 temp = m_displaySquirrel.localPosition;
			temp.y = 65;
			m_displaySquirrel.localPosition = temp;
		}
		else
			m_displayPosition.SetActive(false);
	}

	#endregion

	#region PauseGame , ExitGame
	/// <summary>
	/// A timeScale of 0 freezes physics and scaled-time updates. The pause button is swapped for
	/// resume and exit, and the device may sleep again.
	/// </summary>
	public void PauseGame(MxButton btn) {
		MxAudioManager.PlaySound("button");
		Time.timeScale = 0;
		m_btnResume.gameObject.SetActive(true);
		m_btnPause.gameObject.SetActive(false);
		m_btnExit.gameObject.SetActive(true);

		MxGlobalVar.isPause = true;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	public void ExitGame(MxButton btn) {
		m_exitWnd.SetActive(true);
	}

	/// <summary>
	/// Resuming first puts timeScale back to 1 before CloseGame loads another scene. timeScale is
	/// global, so the loaded scene would otherwise start frozen.
	/// </summary>
	public void ExitYesBtn(MxButton btn) {
		ResumeGame(btn);
		CloseGame(btn);
	}

	public void ExitNoBtn(MxButton btn) {
		m_exitWnd.SetActive(false);
	}

	public void ResumeGame (MxButton btn) {
		MxAudioManager.PlaySound("button");
		Time.timeScale = 1;
		m_btnResume.gameObject.SetActive(false);
		m_btnExit.gameObject.SetActive(false);
		m_btnPause.gameObject.SetActive(true);

		MxGlobalVar.isPause = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	#endregion

	#region SuccessWnd , GiftWnd, FailWnd
	/// <summary>
	/// Shows Global.giftcode in the gift window in place of the success window. CloseGiftWnd
	/// reverses the swap.
	/// </summary>
	public void GiftBtnClicked(MxButton btn) {
		m_giftCord.text = Global.giftcode;
		m_successResult.SetActive(false);
		m_giftWnd.SetActive(true);
	}
	/// <summary>
	/// Runs a full restart, then hides its own button, so it can be used once per scene load.
	/// </summary>
	public void BeginGame (MxButton btn) {
		RestartGame (btn);
		m_Begin.gameObject.SetActive(false);

	}
	public void CloseGiftWnd(MxButton btn) {
		m_giftWnd.SetActive(false);
		m_successResult.SetActive(true);
	}
	/// <summary>
	/// The steps run in order. This UI's InitGame resets time, gravity and pause, then
	/// MxGameManager.InitGame runs. Next the castle, gate, animator, light and score offset are put
	/// back, and MxPlayerController.InitGame runs last.
	/// </summary>
	public void RestartGame (MxButton btn) {
		MxAudioManager.PlaySound("button");
		InitGame();
		m_gameManager.InitGame();
		Vector3 temp = m_gameManager.m_castle.transform.localPosition;
		// Only y is changed, so the castle keeps its current x and z. temp is then reused for the
		// gate with all three components overwritten.
		temp.y = 24500.00f;
		m_gameManager.m_castle.transform.localPosition = temp;	
		temp.x = 0;
		temp.y = 1.12f;
		temp.z = 0;
		m_CastleGate.transform.localPosition = temp;
		// Clears a Close trigger left from the last round before jumping the animator to New
		// State.
		m_gameManager.m_castle.GetComponent<Animator>().ResetTrigger("Close");
		m_gameManager.m_castle.GetComponent<Animator>().Play("New State");
		m_playerController.Light.SetActive(false);

		// Undoes the x shifts UpdateScore added to the score text each time the border widened.
		temp = m_scoreContainer.offset;
		temp.x = 0;
		m_scoreContainer.offset = temp;

		m_playerController.InitGame();
	}
	#endregion

	#region CloseGame
	public void CloseGame(MxButton btn) {
		MxAudioManager.StopMusic();
		UnityEngine.SceneManagement.SceneManager.LoadScene("ToARScene");
	}
#endregion

	#region GotoWechat, BackToMenu
	/// <summary>
	/// Copies the gift code to the system clipboard through UniClipboard. It takes no button
	/// argument, so Start does not bind it.
	/// </summary>
	public void GotoWechat() {
		UniClipboard.SetText(Global.giftcode);
	}

	public void BackToMenu(MxButton btn) {
		MxAudioManager.PlaySound("button");
		// timeScale and isPause are global and outlive the scene, so both are reset before loading
		// Main.
		Time.timeScale = 1;
		MxGlobalVar.isPause = false;
		Application.LoadLevel("Main");
	}
	#endregion

	#region SuccessGame, GameOver
	/// <summary>
	/// WaitForSeconds counts scaled time, so pausing during the 2.5 seconds delays the result.
	/// Gravity is then zeroed until the next InitGame.
	/// </summary>
	IEnumerator SuccessGame() {
		yield return new WaitForSeconds(2.5f);
		Global.bSuccessMiniGame = true;
		PlayerPrefs.SetInt ("bSuccessMiniGame", 1);
		
		m_successResult.SetActive(true);
		Physics.gravity = Vector3.zero;
		// The comparison uses the float but the value is stored truncated. For example, 3000.4
		// beats 3000 and is stored as 3000.
		if (MxGlobalVar.currentScore > MxGlobalVar.highScore) {
			PlayerPrefs.SetInt("JumpKeyHighScore", (int)MxGlobalVar.currentScore);
			MxGlobalVar.highScore = (int)MxGlobalVar.currentScore;
		}
		m_fontCurrentScore = GameObject.Find("/SuccessWnd/FontScore").GetComponent<exSpriteFont>();
		m_fontHighScore = GameObject.Find("/SuccessWnd/FontHighScore").GetComponent<exSpriteFont>();
		m_fontCurrentScore.text = "" + Mathf.Floor(MxGlobalVar.currentScore);
		m_fontHighScore.text = "" + Mathf.Floor(MxGlobalVar.highScore);
	}

	/// <summary>
	/// Returns at once while SuccessGame runs as a coroutine on this component.
	/// </summary>
	public void MissionCleaar() {
		StartCoroutine(SuccessGame());
	}

	/// <summary>
	/// Unlike the success path, the fail window appears at once and gravity is left unchanged.
	/// </summary>
	public void GameOver() {
		m_failResult.SetActive(true);
		if (MxGlobalVar.currentScore > MxGlobalVar.highScore) {
			PlayerPrefs.SetInt("JumpKeyHighScore", (int)MxGlobalVar.currentScore);
			MxGlobalVar.highScore = (int)MxGlobalVar.currentScore;
		}
		m_fontCurrentScore = GameObject.Find("/FailWnd/FontScore").GetComponent<exSpriteFont>();
		m_fontHighScore = GameObject.Find("/FailWnd/FontHighScore").GetComponent<exSpriteFont>();
		m_fontCurrentScore.text = "" + Mathf.Floor(MxGlobalVar.currentScore);
		m_fontHighScore.text = "" + Mathf.Floor(MxGlobalVar.highScore);
	}
	#endregion

	#region Event UpdateDisplayAcorn, UpdateScore
	/// <summary>
	/// Fills the first playerSize slots and empties the rest. For example, playerSize 2 fills slots
	/// 0 and 1 and empties slot 2. Any value above 3 fills all three, and 0 or below empties all
	/// three.
	/// </summary>
	public void UpdateDisplayAcorn(int playerSize) {
		for(int k = 0; k < m_displayAcornStat.Length; k++) {
			if(playerSize >= (k + 1) && m_displayAcornStat[k] == false) {
				m_displayAcornStat[k] = true;
				m_displayAcornSprites[k].SetSprite(m_displayAcornSprites[k].atlas, m_acornIndex[1]);
			}
			else if(playerSize < (k + 1) && m_displayAcornStat[k] == true) {
				m_displayAcornStat[k] = false;
				m_displayAcornSprites[k].SetSprite(m_displayAcornSprites[k].atlas, m_acornIndex[0]);
			}
		}
	}

	/// <summary>
	/// Every call adds to behindScore, scaled by 0.25 over aspectRatio. With the default 1.778,
	/// addScore 100 adds about 14.06. currentScore only rises when behindScore passes it, so
	/// negative input never lowers the shown score.
	/// </summary>
	public void UpdateScore(float addScore) {
		MxGlobalVar.behindScore += addScore * 0.25f / MxGlobalVar.aspectRatio;
		if (MxGlobalVar.behindScore > MxGlobalVar.currentScore) {
			MxGlobalVar.currentScore = MxGlobalVar.behindScore;
			m_scoreContainer.text = "" + Mathf.Floor(MxGlobalVar.currentScore);

			// Each new digit widens the border by 51 and shifts the text right by 10. Reaching 10
			// gives width 111, and reaching 100 gives 162. Only one threshold is handled per call,
			// even if one jump passes several.
			if (MxGlobalVar.currentScore >= m_checkScoreBorderLimit) {
				m_checkScoreBorderLimit *= 10;
				m_scoreBorder.width += 51;
				Vector2 temp = m_scoreContainer.offset;
				temp.x += 10;
				m_scoreContainer.offset = temp;
			}
		
			// The squirrel's y is 65 plus the score's share of the high score scaled to 200,
			// capped at 265. For example, 1500 of 3000 gives 165. The guard prevents dividing by a
			// zero high score.
			if (MxGlobalVar.highScore > 0) {
				Vector3 temp = m_displaySquirrel.localPosition;
				temp.y = 65 + (Mathf.Clamp((MxGlobalVar.currentScore / MxGlobalVar.highScore * 200), 0, 200));
				m_displaySquirrel.localPosition = temp;
			}
		}
	}
	#endregion
}
