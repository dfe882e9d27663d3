/*
 * Runs the AR scene's three modes (scan, AR viewing and game map) by switching their UI roots,
 * swapping the background audio, and starting or stopping the Vuforia camera and tracker. A static
 * marker-found event carries a 1-based creature index. A first find shows that creature's
 * description, and a repeat goes straight to AR mode. Either way the creature is flagged in
 * Global.bGotCharacter, the flags are saved to PlayerPrefs and all markers are disabled.
 * Global.cur_index picks the model, music clip, description texture and mini-game scene. Photos
 * are grabbed at end of frame, previewed, written as PNG and shared through an Android send
 * intent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;
using Vuforia;

public class ARSceneManager : MonoBehaviour
{
	/// <summary>
	/// Indexed 0-based by creature. An entry is hidden once that creature is collected, so it needs
	/// at least as many entries as Global.bGotCharacter.
	/// </summary>
	public GameObject[] 			goUnshowBtn;
	public GameObject[] 			goMarkers;
	/// <summary>
	/// The model at position i belongs to cur_index i+1, and OnBtnARMode leaves exactly one of them
	/// active.
	/// </summary>
	public GameObject[] 			goModels;
	public GameObject[]				goUIDesModels;
	/// <summary>
	/// Per-creature AR music, read at cur_index-1.
	/// </summary>
	public AudioClip[]				acModels;
	public GameObject 				goUIARMode;
	public GameObject 				goUIScanMode;
	public GameObject 				goUIGameMode;
	public GameObject 				goUIUsePopup;
	public GameObject 				goUIPopupDesGame;
	public GameObject				goDescription;
	public GameObject 				goSelectGame;
	public GameObject 				goGiftWnd;
	public GameObject 				goGiftDisableWnd;

	public GameObject 				goJoyStick;
	public GameObject 				quitText;
	public GameObject				goJoystickThumb;
	public GameObject 				goUI;
	public GameObject 				goCaptureUI;
	public GameObject 				goDuplicatCheckUI;
	public GameObject				goBtnGift;

	public AudioClip 				sndGetCharacter;
	public AudioClip 				sndRepeatCharacter;
	public AudioClip 				sndAR;
	public AudioClip 				sndMap;
	public AudioClip 				sndDes;

	public Sprite 					moveSprite;
	public Sprite 					stopSprite;

	/// <summary>
	/// Assigned only in OnBtnARMode, so it stays null until AR mode has been entered once;
	/// OnBtnEatAction depends on it.
	/// </summary>
	private GameObject 				goCurModel		= null;
	/// <summary>
	/// Path of the last saved capture, which OnBtnSNS shares; it is null before the first capture.
	/// </summary>
	private string 					destination;

	public AudioClip				screenshotsound;

	// Use this for initialization
	void Start ()
	{
		// Hides the buttons of already collected creatures before the handler is subscribed and
		// any marker event can arrive.
		Init();
		DefaultTrackableEventHandler.EventFoundMarker += FoundMarker;

		// Coming back from a mini-game reopens the map with the camera stopped and the usage popup
		// hidden. Otherwise scanning starts, and the popup appears only when Global.bShowBanner is
		// set.
		if (Global.bFromGameScene)
		{
			this.OnBtnGameMode();
			this.goUIUsePopup.SetActive(false);
		}
		else
		{
			this.OnBtnScanMode();

			if (Global.bShowBanner)
			{
				this.goUIUsePopup.SetActive(true);
			}
		}
	}

	void OnDestroy()
	{
		// The event is static, so without this the subscription would outlive this object and call
		// FoundMarker after the scene is gone.
		DefaultTrackableEventHandler.EventFoundMarker -= FoundMarker;
	}

	void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		}

		// Quitting takes two presses and works only in scan mode. The first press shows quitText
		// for two seconds; a second press while it is visible calls Application.Quit.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
		{
			if (this.goUIScanMode.activeInHierarchy)
			{
				if (this.quitText.activeInHierarchy)
				{
					Application.Quit();
				}
				else
				{
					StartCoroutine("StartText");
				}
			}
		}
	}

	void LateUpdate()
	{
		// Picks the thumb sprite from the joystick axes each frame. The two conditions are
		// complementary, so exactly one of them applies.
		if (this.goJoyStick.activeInHierarchy)
		{
			if (ETCInput.GetAxis("Vertical") != 0 || ETCInput.GetAxis("Horizontal") != 0)
			{
				this.goJoystickThumb.GetComponent<Image>().sprite = moveSprite;
			}

			if (ETCInput.GetAxis("Vertical") == 0 && ETCInput.GetAxis("Horizontal") == 0)
			{
				this.goJoystickThumb.GetComponent<Image>().sprite = stopSprite;
			}
		}
	}

	IEnumerator StartText()
	{
		quitText.active = true;
		yield return new WaitForSeconds(2);
		quitText.active = false;
	}

	void Init()
	{
		for (int i = 0; i < Global.bGotCharacter.Length; i++)
		{
			if (Global.bGotCharacter[i] == true)
			{
				this.goUnshowBtn[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// index is 1-based. Marker 3 updates element 2 of bGotCharacter and goUnshowBtn and loads
	/// description/marker3.
	/// </summary>
	void FoundMarker(int index)
	{
		// On a first find, music stops under the unlock sound and the joystick hides behind the
		// description. cur_index is left unchanged, so closing the description in scan mode plays
		// the scan music.
		if (!Global.bGotCharacter[index-1])
		{
			this.goUnshowBtn[index-1].SetActive(false);
			this.goDescription.SetActive(true);
			this.goJoyStick.SetActive(false);

			this.GetComponent<AudioSource>().Stop();
			this.GetComponent<AudioSource>().PlayOneShot(this.sndGetCharacter);
			this.goDescription.transform.FindChild("back").GetComponent<UITexture>().mainTexture = (Texture2D)Resources.Load(string.Format("description/marker{0}", index));
			this.ShowUIDesModel(index);
		}
		else
		{
			Global.cur_index = index;
			this.OnBtnARMode();
		}

		// The flag is set and saved on every find, so a repeat rewrites the same values.
		Global.bGotCharacter[index-1] = true;
		this.SaveGotCharacter();
		// Markers stay off until ActiveAllMarkers runs, either from OnBtnScanMode or from closing
		// the description in scan mode.
		this.DeactiveAllMarkers();
	}

	void DeactiveAllMarkers()
	{
		for (int i = 0; i < this.goMarkers.Length; i++)
		{
			this.goMarkers[i].SetActive(false);
			this.goMarkers[i].GetComponent<ImageTargetBehaviour>().enabled = false;
		}
	}

	void ActiveAllMarkers()
	{
		for (int i = 0; i < this.goMarkers.Length; i++)
		{
			this.goMarkers[i].SetActive(true);
			this.goMarkers[i].GetComponent<ImageTargetBehaviour>().enabled = true;
		}
	}

	public void OnBtnBackARScene()
	{
		ActiveAllMarkers();
	}

	/// <summary>
	/// Needs cur_index in 1..acModels.Length. For example, cur_index 4 plays acModels[3] and
	/// activates only goModels[3].
	/// </summary>
	public void OnBtnARMode()
	{
		this.GetComponent<AudioSource>().clip = this.acModels[Global.cur_index-1];
		this.GetComponent<AudioSource>().Play();

		goUIARMode.SetActive(true);
		goUIScanMode.SetActive(false);
		goUIGameMode.SetActive(false);

		// Puts the ARCamera 2 units up and 2.5 back, tilted 35 degrees down.
		GameObject.Find("ARCamera").transform.localPosition = new Vector3(0, 2.0f, -2.5f);
		GameObject.Find("ARCamera").transform.localRotation = Quaternion.Euler(35, 0, 0);

		for (int i = 0; i < this.goModels.Length; i++)
		{
			if (Global.cur_index == i+1)
			{
				goModels[i].SetActive(true);
				this.goCurModel = goModels[i];
			}
			else
			{
				goModels[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// If the front camera is in use, it is switched back to the rear one. The camera is started
	/// only if it is not running, for example after OnBtnGameMode stopped it.
	/// </summary>
	public void OnBtnScanMode()
	{
		if (Global.bCamFront)
		{
			ChangeCamera();
		}

		this.GetComponent<AudioSource>().clip = this.sndAR;
		this.GetComponent<AudioSource>().Play();

		goUIARMode.SetActive(false);
		goUIScanMode.SetActive(true);
		goUIGameMode.SetActive(false);

		this.OnBtnBackARScene();

		if (!CameraDevice.Instance.IsActive())
		{
			StartCamera();
		}
	}

	/// <summary>
	/// The gift button sprite follows Global.bSuccessMiniGame. The camera is then stopped and
	/// deinitialised, so scanning again requires OnBtnScanMode to restart it.
	/// </summary>
	public void OnBtnGameMode()
	{
		this.GetComponent<AudioSource>().clip = this.sndMap;
		this.GetComponent<AudioSource>().Play();

		goUIARMode.SetActive(false);
		goUIScanMode.SetActive(false);
		goUIGameMode.SetActive(true);

		if (Global.bSuccessMiniGame)
		{
			this.goBtnGift.GetComponent<UIButton>().normalSprite = "btnMapGift_enable";
			this.goBtnGift.GetComponent<UIButton>().hoverSprite = "btnMapGift_enable";
		}
		else
		{
			this.goBtnGift.GetComponent<UIButton>().normalSprite = "btnMapGift_disable";
			this.goBtnGift.GetComponent<UIButton>().hoverSprite = "btnMapGift_disable";
		}

		StopCamera();
	}

	void StopCamera()
	{
		// Stops the tracker before the camera, the reverse of the order in StartCamera.
		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		if (tracker != null)
		{
			tracker.Stop();
		}

		CameraDevice.Instance.Stop();
		CameraDevice.Instance.Deinit();
	}

	/// <summary>
	/// Assumes goUIDesModels holds exactly five entries and selindex is 1..5. All five are hidden,
	/// then only the chosen one is shown.
	/// </summary>
	void ShowUIDesModel(int selindex)
	{
		this.goUIDesModels[0].SetActive(false);
		this.goUIDesModels[1].SetActive(false);
		this.goUIDesModels[2].SetActive(false);
		this.goUIDesModels[3].SetActive(false);
		this.goUIDesModels[4].SetActive(false);

		this.goUIDesModels[selindex-1].SetActive(true);
	}

	/// <summary>
	/// Order is camera init, camera start, tracker start. Any failure logs and returns early, so
	/// continuous focus is set only when every step succeeded.
	/// </summary>
	void StartCamera()
	{
		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

		if (!CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK))
		{
			Debug.Log("Failed to init camera for direction: " + CameraDevice.CameraDirection.CAMERA_BACK);
			return;
		}
		
		if (!CameraDevice.Instance.Start())
		{
			Debug.Log("Failed to start camera for direction: " + CameraDevice.CameraDirection.CAMERA_BACK);
			return;
		}

		if (tracker != null)
		{
			if(!tracker.Start())
			{
				Debug.Log("Failed to restart the Tracker.");
				return;
			}
		}

		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}

	/// <summary>
	/// The creature buttons OnBtnDino1 to OnBtnDragon set fixed indices 1 to 5, enter AR mode and
	/// turn marker tracking off.
	/// </summary>
	public void OnBtnDino1()
	{
		Global.cur_index = 1;
		this.OnBtnARMode();
		this.DeactiveAllMarkers();
	}

	public void OnBtnDino2()
	{
		Global.cur_index = 2;
		this.OnBtnARMode();
		this.DeactiveAllMarkers();
	}

	public void OnBtnBird1()
	{
		Global.cur_index = 3;
		this.OnBtnARMode();
		this.DeactiveAllMarkers();
	}

	public void OnBtnBird2()
	{
		Global.cur_index = 4;
		this.OnBtnARMode();
		this.DeactiveAllMarkers();
	}

	public void OnBtnDragon()
	{
		Global.cur_index = 5;
		this.OnBtnARMode();
		this.DeactiveAllMarkers();
	}

	public void OnBtnDescriptionClose()
	{
		this.goDescription.SetActive(false);
		this.goJoyStick.SetActive(true);
		this.GetComponent<AudioSource>().Stop();

		// The clip depends on which mode root is active: the creature's music in AR mode, the scan
		// music otherwise.
		if (this.goUIARMode.activeInHierarchy)
		{
			this.GetComponent<AudioSource>().clip = this.acModels[Global.cur_index-1];
		}
		else
		{
			this.GetComponent<AudioSource>().clip = this.sndAR;
		}
		this.GetComponent<AudioSource>().Play();

		// Re-enables markers only in scan mode, undoing the DeactiveAllMarkers call in
		// FoundMarker.
		if (this.goUIScanMode.activeInHierarchy)
        {
        	this.ActiveAllMarkers();
        }
	}

	public void OnBtnDescriptionShow()
	{
		this.goDescription.SetActive(true);
		this.goJoyStick.SetActive(false);

		// Uses the same texture path and model selection as FoundMarker, but keyed by cur_index.
		this.goDescription.transform.FindChild("back").GetComponent<UITexture>().mainTexture = (Texture2D)Resources.Load(string.Format("description/marker{0}", Global.cur_index));
		this.ShowUIDesModel(Global.cur_index);

		this.GetComponent<AudioSource>().clip = this.sndDes;
		this.GetComponent<AudioSource>().Play();
	}

	public void OnBtnGift()
	{
		// Shows the code window only after a won mini-game; otherwise the disabled-gift window
		// opens.
		if (Global.bSuccessMiniGame)
		{
			this.goGiftWnd.SetActive(true);
			this.goGiftWnd.transform.FindChild("Label").GetComponent<UILabel>().text = Global.giftcode;
		}
		else
		{
			this.goGiftDisableWnd.SetActive(true);
		}
	}

	public void OnBtnGiftClose()
	{
		this.goGiftWnd.SetActive(false);
		this.goGiftDisableWnd.SetActive(false);
	}

	/// <summary>
	/// The game-type buttons store 1 run, 2 fly or 3 jump and open the selection window. PlayGame
	/// picks the scene from cur_index, not from this value.
	/// </summary>
	public void OnBtnRunning()
	{
		Global.cur_gametype = 1;
		this.goSelectGame.SetActive(true);
	}

	public void OnBtnFlying()
	{
		Global.cur_gametype = 2;
		this.goSelectGame.SetActive(true);
	}

	public void OnBtnJumping()
	{
		Global.cur_gametype = 3;
		this.goSelectGame.SetActive(true);
	}

	/// <summary>
	/// Fires the eat trigger and deactivates the joystick. EnableJoystick in the effect scripts can
	/// turn it back on.
	/// </summary>
	public void OnBtnEatAction()
	{
		this.goCurModel.GetComponent<Animator>().SetTrigger("bEat");
		this.goJoystickThumb.transform.parent.GetComponent<ETCJoystick>().activated = false;
	}

	/// <summary>
	/// Indices 1-2 load Rungame, 3-4 Flygame and 5 ToJumpgame; any other value loads nothing.
	/// </summary>
	public void PlayGame()
	{
		if (Global.cur_index == 1 || Global.cur_index == 2)
		{
			SceneManager.LoadScene("Rungame");
		}

		if (Global.cur_index == 3 || Global.cur_index == 4)
		{
			SceneManager.LoadScene("Flygame");
		}

		if (Global.cur_index == 5)
		{
			SceneManager.LoadScene("ToJumpgame");
		}
	}

	/// <summary>
	/// Stores each flag as the string "True" or "False" under markerN, where N is 0-based, unlike
	/// the 1-based description paths.
	/// </summary>
	void SaveGotCharacter()
	{
		for (int i = 0; i < Global.bGotCharacter.Length; i++)
		{
			PlayerPrefs.SetString(string.Format("marker{0}", i), Global.bGotCharacter[i].ToString());

            Debug.Log(Global.bGotCharacter[i].ToString());
		}
	}

	public void GotoWechat1()
	{
		Application.OpenURL("https://mp.weixin.qq.com/mp/profile_ext?action=home&__biz=YOUR_ACCOUNT_ID&scene=124#wechat_redirect");
	}

	public void GotoWechat()
	{
		UniClipboard.SetText(Global.giftcode);
	}
	
	/// <summary>
	/// Runs a full stop, deinit, init and start cycle, returning false at the first step that
	/// fails.
	/// </summary>
	bool RestartCamera(CameraDevice.CameraDirection direction)
	{
		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

		if(tracker != null)
		{
			tracker.Stop();
		}
		
		CameraDevice.Instance.Stop();
		CameraDevice.Instance.Deinit();
		
		if (!CameraDevice.Instance.Init(direction))
		{
			Debug.Log("Failed to init camera for direction: " + direction);
			return false;
		}
		
		if (!CameraDevice.Instance.Start())
		{
			Debug.Log("Failed to start camera for direction: " + direction);
			return false;
		}

		if (tracker != null)
		{
			if(!tracker.Start())
			{
				Debug.Log("Failed to restart the Tracker.");
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// A failed front switch falls back to the rear camera without checking that second result. The
	/// joystick axes are inverted only while the front camera is in use.
	/// </summary>
	public void ChangeCamera()
	{
		if (!Global.bCamFront)
		{
			if (RestartCamera(CameraDevice.CameraDirection.CAMERA_FRONT))
			{
				Global.bCamFront = true;
				this.goJoystickThumb.transform.parent.GetComponent<ETCJoystick>().InvertAxis(true);
			}
			else
			{
				RestartCamera(CameraDevice.CameraDirection.CAMERA_BACK);
				Global.bCamFront = false;
			}
		}
		
		else
		{
			RestartCamera(CameraDevice.CameraDirection.CAMERA_BACK);
			Global.bCamFront = false;
			this.goJoystickThumb.transform.parent.GetComponent<ETCJoystick>().InvertAxis(false);
		}
	}

	public IEnumerator screenCapture()
	{
		// Hides the UI and joystick, then waits for end of frame, so ReadPixels captures the
		// rendered frame without them.
		this.goUI.SetActive(false);
		this.goJoyStick.SetActive(false);

		yield return new WaitForEndOfFrame();

		Texture2D captureTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		captureTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		captureTexture.Apply();

		this.GetComponent<AudioSource>().PlayOneShot(screenshotsound);

		Destroy(Global.texTempImage);
		Global.texTempImage = captureTexture;

		this.goUI.SetActive(true);
		this.goCaptureUI.SetActive(true);
		this.goCaptureUI.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = Global.texTempImage;

		// Writes the PNG after the preview is shown; destination then holds the path OnBtnSNS will
		// share.
		byte[] dataToSave = Global.texTempImage.EncodeToPNG();
		
		destination = this.getCaptureName();
		File.WriteAllBytes(destination, dataToSave);
		this.RefreshPicture(destination);
	}

	public string getCaptureName()
	{
		string dir = string.Empty;
		
		dir = "mnt/sdcard/DCIM/";
		
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		
		// Names the file by a timestamp in yyyyMMdd_HHmmss form, precise to the second.
		return string.Format("{0}/capture_{1}.png", dir, System.DateTime.Now.ToString("yyyyMMdd_HHmmss"));
	}

	/// <summary>
	/// Asks Android to index the file. It tries a media-mounted broadcast first, then on an
	/// exception a media-scanner broadcast for the single file, then a static gallery call repeated
	/// every half second in a coroutine until it returns true.
	/// </summary>
	public void RefreshPicture (string RefreshPath)
	{
		bool bsuccess = false;
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");       
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");       
			AndroidJavaClass jo1 = new AndroidJavaClass("android.net.Uri");       
			AndroidJavaObject jo2 = new AndroidJavaObject("android.content.Intent", new object[2]{"android.intent.action.MEDIA_MOUNTED", jo1.CallStatic<AndroidJavaObject>("parse", "file://" + RefreshPath)});       
			jo.Call("sendBroadcast", new object[1]{jo2});
		}
		catch (System.Exception)
		{
			try
			{
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");       
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");       
				AndroidJavaClass jo1 = new AndroidJavaClass("android.net.Uri");       
				AndroidJavaObject jo2 = new AndroidJavaObject("android.content.Intent", new object[2]{"android.intent.action.MEDIA_SCANNER_SCAN_FILE", jo1.CallStatic<AndroidJavaObject>("parse", "file://" + RefreshPath)});       
				jo.Call("sendBroadcast", new object[1]{jo2});
			}
			catch (System.Exception)
			{
				AndroidJavaClass jc = new AndroidJavaClass("com.ryanwebb.androidscreenshot.MainActivity");       
				StartCoroutine(AddToGallery());
				IEnumerator AddToGallery()
				{
					while (!bsuccess)
					{
						bsuccess = jc.CallStatic<bool>("addImageToGallery", new object[1] { RefreshPath });
						yield return StartCoroutine(Wait(.5f));
					}
				}
			}
		}
	}

	/// <summary>
	/// Yields each frame until real time passes the target, so Time.timeScale has no effect.
	/// </summary>
	public static IEnumerator Wait(float delay)
	{
		float pauseTarget = Time.realtimeSinceStartup + delay;   
		while (Time.realtimeSinceStartup < pauseTarget)
		{
			yield return null;
		}
	}

	public void OnBtnCapture()
	{
		StartCoroutine(screenCapture());
	}

	public void OnBtnCaptureClose()
	{
		this.goCaptureUI.SetActive(false);
		this.goJoyStick.SetActive(true);
	}

	/// <summary>
	/// Builds an ACTION_SEND intent with the last capture path as EXTRA_STREAM and starts it from
	/// the Unity activity.
	/// </summary>
	public void OnBtnSNS()
	{
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		currentActivity.Call("startActivity", intentObject);
	}

	public void OnBtnDuplicateCheckClose()
	{
		this.goDuplicatCheckUI.SetActive(false);
	}

	public void OnBtnPopupNext()
	{
		this.goUIUsePopup.SetActive(false);
		// The game-description popup follows the usage popup only while Global.bShowGameDes is
		// false.
		this.goUIPopupDesGame.SetActive(!Global.bShowGameDes);
	}

	public void OnBtnPopupAction()
	{
		Debug.Log("ASDFASDF");
		Application.OpenURL("http://studio.example/promo.html");
	}

	public void OnBtnPopupDesGameClose()
	{
		this.goUIPopupDesGame.SetActive(false);
	}

	public void OnBtnDesGameToggle()
	{
		Global.bShowGameDes = !Global.bShowGameDes;
		// Persists the flipped flag as 1 or 0 under the key showGameDes.
		PlayerPrefs.SetInt("showGameDes", Global.bShowGameDes ? 1 : 0);
	}
}
