/*
 * The title, loading, AR scene and transition jobs, played through the example's scenes.
 */
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

/// <summary>
/// Each test opens a scene by name, drives it with Host presses, keys and steps, and checks
/// globals, saved prefs, shown objects and Host log lines such as "sound ..." and "scene ...".
/// </summary>
public class ARSceneTests : Player
{
	[Fact]
	public void StartRestoresSavedProgress()
	{
		PlayerPrefs.SetString("marker2", "True");
		PlayerPrefs.SetString("marker0", "False");
		// The int flags read 1 as true: UnShowPopupDes1 sets bUnShowPopupDes[1], and showGameDes
		// and bSuccessMiniGame set their globals.
		PlayerPrefs.SetInt("UnShowPopupDes1", 1);
		PlayerPrefs.SetInt("showGameDes", 1);
		PlayerPrefs.SetInt("bSuccessMiniGame", 1);
		Open("Main");
		Assert.Equal(new[] { true, false, true, false, false }, Global.bGotCharacter);
		Assert.Equal(new[] { false, true, false }, Global.bUnShowPopupDes);
		Assert.True(Global.bShowGameDes);
		Assert.True(Global.bSuccessMiniGame);
		// With no deviceId preset for the Java call, Global.IMEI takes
		// SystemInfo.deviceUniqueIdentifier.
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, Global.IMEI);
	}

	[Fact]
	public void DeviceIdComesFromTelephonyElseIsFixedInTheEditor()
	{
		// Presets what the Java getSystemService chain returns for deviceId, so the title reads
		// that string as the IMEI.
		AndroidJavaObject.Preset("currentActivity.getSystemService", "deviceId", "352099001761481");
		Open("Main");
		Assert.Equal("352099001761481", Global.IMEI);
		// The platform changes before Main is reopened, because the id is read as the scene
		// starts; in the editor a fixed id is set instead.
		Application.platform = RuntimePlatform.WindowsEditor;
		Open("Main");
		Assert.Equal("AAAAAAAAAAAAAAA", Global.IMEI);
	}

	[Fact]
	public void StartButtonLoadsTheARSceneWhileTheBarFollows()
	{
		Open("Main");
		// BtnStart goes through the Loading scene first. Two steps later the bar must be part
		// filled, neither near empty nor near done, so the fill is checked while the load is still
		// under way.
		Host.Press("BtnStart");
		Assert.Equal("Loading", Engine.SceneName);
		Host.Step();
		Host.Step();
		float fill = Get<UISprite>("LoadingBar").fillAmount;
		Assert.InRange(fill, 0.05f, 0.9f);
		// Half a second finishes the load, and ARScene replaces Loading.
		Host.Run(0.5f);
		Assert.Equal("ARScene", Engine.SceneName);
	}

	[Fact]
	public void EnteringFromTheTitleScans()
	{
		// bGotCharacter[2] is the creature behind Bird1, so its lock hides while Dino2's stays.
		// With bShowBanner set, the usage popup opens over scanning.
		Global.bGotCharacter[2] = true;
		Global.bShowBanner = true;
		Open("ARScene");
		Assert.True(Shown("ScanMode") && Shown("Marker1") && Shown("UsePopup"));
		Assert.False(Obj("Bird1Lock").activeSelf);
		Assert.True(Obj("Dino2Lock").activeSelf);
		// Coming from the title, the scene starts the camera and the object tracker with
		// continuous autofocus and plays the scan music.
		Assert.True(CameraDevice.Instance.Started && TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Focus);
		Assert.Equal("scanMusic", Get<AudioSource>("SceneManager").clip.name);
	}

	[Fact]
	public void EnteringFromAGameOpensTheMap()
	{
		// bFromGameScene makes the scene open on the map with the camera stopped. The usage popup
		// stays closed even though bShowBanner is set.
		Global.bFromGameScene = true;
		Global.bShowBanner = true;
		Open("ARScene");
		Assert.True(Shown("GameMode"));
		Assert.False(Shown("UsePopup") || Shown("ScanMode"));
		Assert.False(CameraDevice.Instance.Started);
	}

	[Fact]
	public void AFirstFindDescribesAndARepeatOpensTheARView()
	{
		Open("ARScene");
		// ShowMarker returns whether the marker was handled. A first find of Marker3 saves pref
		// marker2, one below the marker number. It shows the description with Model3 and its
		// texture and plays the get sound.
		Assert.True(Host.ShowMarker("Marker3"));
		Assert.True(Shown("Description") && Shown("Model3"));
		Assert.False(Shown("Joystick") || Shown("Marker1"));
		Assert.Equal("marker3", Get<UITexture>("back").mainTexture.name);
		Assert.True(Heard("sound getCharacter"));
		Assert.Equal("True", PlayerPrefs.GetString("marker2"));

		// After closing, the same marker no longer describes. It opens the AR view with Model3,
		// sets cur_index to 3 and hides the Marker3 hint.
		Host.Press("BtnClose");
		Assert.True(Shown("Joystick") && Shown("Marker1"));
		Assert.Equal("scanMusic", Get<AudioSource>("SceneManager").clip.name);
		Assert.True(Host.ShowMarker("Marker3"));
		Assert.True(Shown("ARMode") && Obj("ARModels/Model3").activeSelf);
		Assert.Equal(3, Global.cur_index);
		Assert.False(Shown("Marker3"));
	}

	[Fact]
	public void DescriptionShowsByCurrentCreatureAndClosesToItsMusic()
	{
		// bGotCharacter[1] unlocks Dino2, which maps to Model2 and Dino2Music. Closing its
		// description goes back to that creature's music, not scanning's, with no marker hint
		// shown.
		Global.bGotCharacter[1] = true;
		Open("ARScene");
		Host.Press("BtnMap");
		Host.Press("Dino2");
		Host.Press("BtnDescription");
		Assert.True(Shown("Description") && Obj("UI Root/Description/Model2").activeSelf);
		Assert.Equal("descriptionMusic", Get<AudioSource>("SceneManager").clip.name);
		Host.Press("BtnClose");
		Assert.Equal("Dino2Music", Get<AudioSource>("SceneManager").clip.name);
		Assert.False(Shown("Marker1"));
	}

	[Fact]
	public void ACollectedCreatureOpensItsARView()
	{
		// Index 3 is Bird2. Only the fourth of Model1 to Model5 is active, the camera moves to its
		// set local position, and the Marker4 hint stays hidden.
		Global.bGotCharacter[3] = true;
		Open("ARScene");
		Host.Press("BtnMap");
		Host.Press("Bird2");
		Assert.True(Shown("ARMode"));
		Assert.Equal(new[] { false, false, false, true, false }, Enumerable.Range(1, 5).Select(i => Obj("ARModels/Model" + i).activeSelf).ToArray());
		Assert.Equal("Bird2Music", Get<AudioSource>("SceneManager").clip.name);
		Assert.Equal(new Vector3(0, 2, -2.5f), Obj("ARCamera").transform.localPosition);
		Assert.False(Shown("Marker4"));
	}

	[Fact]
	public void AnUncollectedCreatureButtonDoesNothing()
	{
		Open("ARScene");
		Host.Press("BtnMap");
		// Press returns false when the button does nothing; with nothing collected, Dino2 leaves
		// the map up.
		Assert.False(Host.Press("Dino2"));
		Assert.True(Shown("GameMode"));
		Assert.False(Shown("ARMode"));
	}

	[Fact]
	public void TheMapStopsTheCameraAndScanningRestartsItOnTheRear()
	{
		Open("ARScene");
		// The camera is switched to the front first, so the test can check that scanning restarts
		// it on the rear and clears bCamFront.
		Host.Press("BtnCamera");
		Host.Press("BtnMap");
		Assert.Equal("mapMusic", Get<AudioSource>("SceneManager").clip.name);
		// Without a mini game won, the gift button shows its disabled sprite.
		Assert.Equal("btnMapGift_disable", Get<UIButton>("BtnGift").normalSprite);
		Assert.False(CameraDevice.Instance.Started || TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
		Host.Press("BtnScan");
		Assert.True(CameraDevice.Instance.Started && TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
		Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.Direction);
		Assert.False(Global.bCamFront);
	}

	[Fact]
	public void PopupsOpenTheGameDescriptionAndTheLinks()
	{
		Global.bShowBanner = true;
		Open("ARScene");
		// BtnNext moves from the usage popup to the game description, whose toggle saves
		// showGameDes as 1.
		Host.Press("BtnNext");
		Assert.False(Shown("UsePopup"));
		Assert.True(Shown("PopupDesGame"));
		Host.Press("Toggle");
		Assert.Equal(1, PlayerPrefs.GetInt("showGameDes"));
		Host.Press("UI Root/PopupDesGame/BtnClose");
		Assert.False(Shown("PopupDesGame"));
		Host.Press("BtnMap");
		// The link's opening is seen only as a Host log line.
		Host.Press("BtnWechat");
		Assert.Contains(Host.Log, l => l.StartsWith("open URL https://mp.weixin.qq.com/"));
	}

	[Fact]
	public void GameChoiceShowsTheTypesCollectedCreatures()
	{
		// With only index 2 collected, the flying list enables Bird1 and disables Bird2. The
		// Story2 popup's check saves UnShowPopupDes1.
		Global.bGotCharacter[2] = true;
		Open("ARScene");
		Host.Press("BtnMap");
		Host.Press("BtnFlying");
		Assert.True(Shown("SelectGame") && Shown("Story2"));
		Assert.False(Shown("Dino1") && Obj("SelectGame/Dino1").activeSelf);
		Assert.True(Get<UIButton>("SelectGame/Bird1").isEnabled);
		Assert.False(Get<UIButton>("SelectGame/Bird2").isEnabled);
		Host.Press("Story2/Check");
		Assert.Equal(1, PlayerPrefs.GetInt("UnShowPopupDes1"));
		Host.Press("Story2/BtnClose");
		Assert.False(Shown("Story2"));
		Host.Press("UI Root/SelectGame/BtnClose");
		Assert.False(Shown("SelectGame"));
	}

	[Fact]
	public void ChoosingAGameLoadsItsScene()
	{
		Global.bGotCharacter[2] = true;
		Open("ARScene");
		Host.Press("BtnMap");
		Host.Press("BtnFlying");
		// Picking Bird1 sets cur_index to 3, one above its bGotCharacter index, and loads Flygame.
		// Index 4 unlocks Dragon, whose play button goes through the ToJumpgame transition scene.
		Host.Press("SelectGame/Bird1");
		Assert.Equal(3, Global.cur_index);
		Assert.Equal("Flygame", Engine.SceneName);
		Global.bGotCharacter[4] = true;
		Open("ARScene");
		Host.Press("BtnMap");
		Host.Press("Dragon");
		Host.Press("BtnPlay");
		Assert.Equal("ToJumpgame", Engine.SceneName);
	}

	[Fact]
	public void CameraSwitchInvertsTheJoystickAndFallsBackToTheRear()
	{
		Open("ARScene");
		// The front camera inverts the joystick. With FrontCameraMissing, the switch falls back to
		// the rear, keeps the camera running and leaves bCamFront false.
		Host.Press("BtnCamera");
		Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.Direction);
		Assert.True(Get<ETCJoystick>("Joystick").inverted);
		Host.Press("BtnCamera");
		Assert.False(Global.bCamFront || Get<ETCJoystick>("Joystick").inverted);
		CameraDevice.Instance.FrontCameraMissing = true;
		Host.Press("BtnCamera");
		Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.Direction);
		Assert.True(CameraDevice.Instance.Started);
		Assert.False(Global.bCamFront);
		// Focus is first set away from continuous, so a mouse press and release over two steps can
		// be seen to restore it.
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
		Input.SetMouseButton(true);
		Host.Step();
		Input.SetMouseButton(false);
		Host.Step();
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Focus);
	}

	[Fact]
	public void TheCreatureMovesAndEats()
	{
		Global.bGotCharacter[0] = true;
		Open("ARScene");
		Host.Press("BtnMap");
		Host.Press("Dino1");
		// A nonzero axis switches the thumb sprite and sets Model1's bMove. Half a second of
		// movement plays the walk sound.
		ETCJoystick stick = Get<ETCJoystick>("Joystick");
		stick.axisX = 0.5f;
		Host.Step();
		Assert.Equal("thumbMove", Get<UnityEngine.UI.Image>("Thumb").sprite.name);
		Assert.True(Get<Animator>("ARModels/Model1").GetBool("bMove"));
		Host.Run(0.5f);
		Assert.True(Heard("sound walk"));
		stick.axisX = 0;
		// Eating fires the bEat trigger and deactivates the joystick. Three seconds later it is
		// active again and the happy effect shows.
		Host.Press("BtnEat");
		Assert.Contains("bEat", Get<Animator>("ARModels/Model1").Triggers);
		Assert.False(stick.activated);
		Host.Run(3);
		Assert.True(stick.activated && Shown("ARModels/Model1/EffHappy"));
		Assert.True(Heard("sound eat"));
	}

	[Fact]
	public void TwoPressesOfBackQuitFromScanning()
	{
		Open("ARScene");
		// The first Escape shows the quit hint, which hides within 2.1 s; after that, Escape then
		// Home ends in a quit request.
		Host.Key(KeyCode.Escape);
		Assert.True(Shown("QuitText"));
		Host.Run(2.1f);
		Assert.False(Shown("QuitText"));
		Host.Key(KeyCode.Escape);
		Host.Key(KeyCode.Home);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TransitionsTurnTheScreenAndLoadOnce()
	{
		// ToJumpgame turns the screen to portrait and loads Jumpgame within a second. ToARScene
		// turns it back, sets bFromGameScene and logs exactly one load of ARScene.
		Open("ToJumpgame");
		Assert.True(Screen.height > Screen.width);
		Host.Run(1);
		Assert.Equal("Jumpgame", Engine.SceneName);
		Open("ToARScene");
		Assert.True(Screen.width > Screen.height && Global.bFromGameScene);
		Host.Run(1);
		Assert.Equal(1, Host.Log.Count(l => l == "scene ARScene"));
	}

	[Fact]
	public void ScreenHelpersFitTheLayout()
	{
		// A width of 1440 drives the expected values, written as layout formulas: 16/9 over 2 for
		// the background height, -300 times that for the gift button, and 9/16 over 2 for the map.
		Screen.width = 1440;
		Open("ARScene");
		Host.Press("BtnMap");
		Assert.Equal(16f / 9 / 2, Obj("UI Root/GameMode/Background").transform.localScale.y, 3);
		Assert.Equal(-300 * 16f / 9 / 2, Obj("BtnGift").transform.localPosition.y, 3);
		Assert.Equal(0.5f, Obj("UI Root/GameMode/Scroll").transform.localScale.x, 3);
		Assert.Equal(9f / 16 / 2, Obj("UI Root/GameMode/Scroll/Map").transform.localScale.x, 3);
		// ScreenRatio is compared with 720/768, and Vector2Angle gives degrees: 135 for (-1, 1).
		Assert.Equal(720f / 768, MxUtils.ScreenRatio, 3);
		Assert.Equal(135f, MxUtils.Vector2Angle(new Vector2(-1, 1)), 3);
		// On a non-editor platform, Jumpgame sets the orthographic size to round(384*720/1440) =
		// 192 and saves a width of 768.
		Application.platform = RuntimePlatform.LinuxPlayer;
		Open("Jumpgame");
		Assert.Equal(Mathf.Round(384f * 720 / 1440), Camera.main.orthographicSize);
		Assert.Equal(768, PlayerPrefs.GetInt("Screenmanager Resolution Width"));
	}

	[Fact]
	public void VuforiaGlueInstallsTheFactoryAndFindsTheEyewear()
	{
		Open("ARScene");
		// Opening ARScene installs the Vuforia component factory and sets the eyewear instance to
		// the object FindObjectOfType returns.
		Assert.IsType<VuforiaBehaviourComponentFactory>(BehaviourComponentFactory.Instance);
		Assert.NotNull(DigitalEyewearBehaviour.Instance);
		Assert.Same(DigitalEyewearBehaviour.Instance, Object.FindObjectOfType<DigitalEyewearBehaviour>());
	}
}
