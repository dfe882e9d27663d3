/*
 * Runs the main menu. Awake loads the sound clips once per app run and sets full music volume.
 * Start plays the menu music and binds the three buttons. Play loads the Game scene, and the other
 * two buttons only play the click sound.
 */
using UnityEngine;

public class MxMainUI : MonoBehaviour {
	MxButton m_btnPlay,m_btnGameCenter,m_btnTwitter;


	#region UnityBasic
	public void Awake () {
		m_btnPlay = GameObject.Find("BtnPlay").GetComponent<MxButton>();
		m_btnGameCenter = GameObject.Find("BtnGameCenter").GetComponent<MxButton>();
		m_btnTwitter = GameObject.Find("BtnTwitter").GetComponent<MxButton>();

		// The static flag survives scene loads, so returning to the menu does not load the clips a
		// second time.
		if (MxGlobalVar.isSoundLoad == false) {
			MxGlobalVar.isSoundLoad = true;
			MxAudioManager.Load( new string[] {	"bgma", "button", "gameOver", "gameClear", "specialJump" } );
			MxAudioManager.Load( new string[] { "platform0", "platform1", "platform2", "acorn", "bird", "protection" } );
			MxAudioManager.Load( new string[] { "fruit1", "fruit2", "fruit3", "fruit4", "fruit5", "fruit6", "fruit7" } );
		}

		MxAudioManager.SetMusicVolume(1f);
	}

	public void Start () {
		MxAudioManager.PlayMusic("bgma");

		m_btnPlay.AddClickEvent(OnPlayGame);
		m_btnGameCenter.AddClickEvent(OnGameCenter);
		m_btnTwitter.AddClickEvent(OnTwitter);

	}
	
	public void Update () {
		// On Android the back key arrives as Escape and quits the app.
		if(Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown(KeyCode.Escape)) {	
				Application.Quit();
				Time.timeScale = 0.0001f;
			}
		}
	}
	#endregion
	public void OnPlayGame(MxButton btn){ 
		MxAudioManager.PlaySound("button");
		Application.LoadLevel("Game");
	}
	public void OnGameCenter(MxButton btn){
		MxAudioManager.PlaySound("button");
	}
	
	public void OnTwitter(MxButton btn){
		MxAudioManager.PlaySound("button");
	}
}
