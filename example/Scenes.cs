/*
 * The scene builders: one per scene the app loads, holding the objects, names, tags, fields and
 * button wiring its scripts look up, in plain data. This part holds the table, the helpers and the
 * title, loading, AR and transition scenes; the mini-games' scenes are in the files beside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static partial class Scenes
{
	/// <summary>
	/// Host.Boot gives this list to Engine.Scenes; Game and Jumpgame name the same builder.
	/// </summary>
	public static List<KeyValuePair<string, Action>> All()
	{
		return new List<KeyValuePair<string, Action>>
		{
			new KeyValuePair<string, Action>("Main", Title),
			new KeyValuePair<string, Action>("Loading", Loading),
			new KeyValuePair<string, Action>("ARScene", ARScene),
			new KeyValuePair<string, Action>("Rungame", Rungame),
			new KeyValuePair<string, Action>("Flygame", Flygame),
			new KeyValuePair<string, Action>("ToJumpgame", ToJumpgame),
			new KeyValuePair<string, Action>("Jumpgame", Jumpgame),
			new KeyValuePair<string, Action>("Game", Jumpgame),
			new KeyValuePair<string, Action>("ToARScene", ToARScene),
			new KeyValuePair<string, Action>("JumpMenu", JumpMenu),
		};
	}

	/// <summary>Makes the objects along a path from a root, "A/B/C", and adds the components to the last.</summary>
	public static GameObject Make(string path, params Type[] components)
	{
		string[] parts = path.Split('/');
		// The root is looked up among parentless objects first, so paths sharing a first part
		// share one root: UI Root/Title and UI Root/Title/BtnStart build a single UI Root.
		GameObject go = Engine.AllObjects().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]) ?? new GameObject(parts[0]);
		for (int i = 1; i < parts.Length; i++)
		{
			// Each later part is a direct child found by name and made only when missing, so
			// making a path twice reuses every object along it.
			Transform t = go.transform.Find(parts[i]);
			if (t == null)
			{
				GameObject child = new GameObject(parts[i]);
				// With false the child keeps its local position, rotation and scale rather than
				// its world values.
				child.transform.SetParent(go.transform, false);
				go = child;
			}
			else
				go = t.gameObject;
		}
		// Components go on the last object whether it was new or found, so JumpCamera's Camera2D
		// and Make calls give one Camera object carrying all of their components.
		foreach (Type c in components) go.AddComponent(c);
		return go;
	}

	/// <summary>
	/// Reads back the T that Make just added.
	/// </summary>
	public static T Make<T>(string path) where T : Component { return Make(path, typeof(T)).GetComponent<T>(); }

	/// <summary>A window the host prints as it is shown or hidden, made hidden unless asked.</summary>
	public static GameObject Window(string path, bool shown = false)
	{
		GameObject go = Make(path);
		go.watched = true;
		// Windows start hidden unless shown is true; in ARScene only ScanMode starts shown.
		go.SetActive(shown);
		return go;
	}

	/// <summary>An NGUI button that calls the action.</summary>
	public static GameObject Button(string path, Action action)
	{
		GameObject go = Make(path, typeof(UIButton));
		// Host.Load clears the wiring before loading a scene, so an action holds only for the
		// scene that made it; Host.Press runs it before trying a uGUI onClick or an MxButton tap.
		Host.Wire(go, action);
		return go;
	}

	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	public static Sprite Picture(string name) { return new Sprite { name = name }; }

	public static void Camera2D(string path, float size)
	{
		GameObject cam = Make(path, typeof(Camera));
		// The MainCamera tag is what Unity's Camera.main finds.
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographicSize = size;
	}

	// ---- title and loading --------------------------------------------------------------

	static void Title()
	{
		MainManager manager = Make<MainManager>("MainManager");
		GameObject title = Make("UI Root/Title", typeof(MainAnimation));
		Make<UITexture>("UI Root/Title/BackGround2").fillAmount = 0;
		// BtnStart starts the title's fill animation and then calls OnBtnStart, in that order;
		// BackGround2 begins at fill 0.
		Button("UI Root/Title/BtnStart", () => { title.GetComponent<MainAnimation>().StartFillAmount(); manager.OnBtnStart(); });
	}

	static void Loading()
	{
		Make<LoadingManager>("LoadingManager").goLoadingBar = Make("UI Root/LoadingBar", typeof(UISprite));
	}

	// ---- transitions --------------------------------------------------------------------

	static void ToJumpgame() { Make("Transition", typeof(ToJumpgame)); }
	static void ToARScene() { Make("Transition", typeof(ToARScene)); }

	// ---- AR scene -----------------------------------------------------------------------

	static readonly string[] creatures = { "Dino1", "Dino2", "Bird1", "Bird2", "Dragon" };

	static void ARScene()
	{
		GameObject arCamera = Make("ARCamera", typeof(ComponentFactoryStarterBehaviour), typeof(DigitalEyewearBehaviour), typeof(DeviceTrackerBehaviour));
		Make("ARCamera/Camera/BackgroundPlane", typeof(BackgroundPlaneBehaviour), typeof(HideExcessAreaBehaviour));
		Make("CloudRecognition", typeof(CloudRecoBehaviour));
		Make("CylinderTarget", typeof(CylinderTargetBehaviour)).SetActive(false);

		GameObject go = Make("SceneManager", typeof(AudioSource), typeof(ARSceneManager));
		ARSceneManager m = go.GetComponent<ARSceneManager>();
		m.sndGetCharacter = Clip("getCharacter");
		m.sndRepeatCharacter = Clip("repeatCharacter");
		m.sndAR = Clip("scanMusic");
		m.sndMap = Clip("mapMusic");
		m.sndDes = Clip("descriptionMusic");
		m.screenshotsound = Clip("shutter");
		m.moveSprite = Picture("thumbMove");
		m.stopSprite = Picture("thumbStop");
		m.acModels = creatures.Select(c => Clip(c + "Music")).ToArray();

		m.goMarkers = new GameObject[5];
		m.goModels = new GameObject[5];
		m.goUIDesModels = new GameObject[5];
		m.goUnshowBtn = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// n and creature are copied per pass because the lambdas capture variables: capturing
			// i, shared by the whole for loop, would read 5 after the loop and index past the end
			// of creatures.
			int n = i + 1;
			string creature = creatures[i];
			m.goMarkers[i] = Make("Marker" + n, typeof(ImageTargetBehaviour), typeof(DefaultTrackableEventHandler));
			// Models 1 and 2 (Dino1, Dino2) get EffectDino1 with a fire effect; models 3 to 5 get
			// EffectDino2 with a Mesh child instead.
			m.goModels[i] = Model("ARModels/Model" + n, i < 2);
			m.goModels[i].SetActive(false);
			m.goUIDesModels[i] = Make("UI Root/Description/Model" + n);
			// Pressing Dino1 calls the manager's public OnBtnDino1 by name, and likewise for the
			// other four.
			GameObject button = Button("UI Root/GameMode/Creatures/" + creatures[i], () => Call(m, "OnBtn" + creature));
			m.goUnshowBtn[i] = Make("UI Root/GameMode/Creatures/" + creatures[i] + "Lock");
			// The lock object covers its button: while Dino1Lock is shown, Host.Press refuses
			// Dino1.
			Host.Cover(button, m.goUnshowBtn[i]);
		}
		// Make finds the ARModels root the loop already built and only adds its AudioSource.
		Make("ARModels", typeof(AudioSource));

		m.goUI = Make("UI Root");
		m.goUIScanMode = Window("UI Root/ScanMode", true);
		m.goUIARMode = Window("UI Root/ARMode");
		m.goUIGameMode = Window("UI Root/GameMode");
		m.goUIUsePopup = Window("UI Root/UsePopup");
		m.goUIPopupDesGame = Window("UI Root/PopupDesGame");
		m.goDescription = Window("UI Root/Description");
		Make<UITexture>("UI Root/Description/back").gameObject.watched = true;
		m.goGiftWnd = Window("UI Root/GiftWnd");
		Make<UILabel>("UI Root/GiftWnd/Label").gameObject.watched = true;
		m.goGiftDisableWnd = Window("UI Root/GiftDisableWnd");
		m.goCaptureUI = Window("UI Root/CaptureUI");
		Make<UITexture>("UI Root/CaptureUI/Texture").gameObject.watched = true;
		m.goDuplicatCheckUI = Window("UI Root/DuplicateCheck");
		m.quitText = Window("UI Root/QuitText");
		Make<UILabel>("UI Root/QuitText/Label").text = "Press again to quit";
		m.goJoyStick = Make("Joystick", typeof(ETCJoystick));
		m.goJoystickThumb = Make("Joystick/Thumb", typeof(Image));
		// goBtnGift is made here; a later Make finds the same object again to add AlignNGUIObject
		// and move it to 500, -300.
		m.goBtnGift = Button("UI Root/GameMode/BtnGift", m.OnBtnGift);

		Button("UI Root/ScanMode/BtnMap", m.OnBtnGameMode);
		Button("UI Root/ScanMode/BtnCapture", m.OnBtnCapture);
		Button("UI Root/ScanMode/BtnCamera", m.ChangeCamera);
		Button("UI Root/ARMode/BtnScan", m.OnBtnScanMode);
		Button("UI Root/ARMode/BtnMap", m.OnBtnGameMode);
		Button("UI Root/ARMode/BtnEat", m.OnBtnEatAction);
		Button("UI Root/ARMode/BtnCapture", m.OnBtnCapture);
		Button("UI Root/ARMode/BtnCamera", m.ChangeCamera);
		Button("UI Root/ARMode/BtnDescription", m.OnBtnDescriptionShow);
		Button("UI Root/ARMode/BtnPlay", m.PlayGame);
		Button("UI Root/GameMode/BtnScan", m.OnBtnScanMode);
		Button("UI Root/GameMode/BtnRunning", m.OnBtnRunning);
		Button("UI Root/GameMode/BtnFlying", m.OnBtnFlying);
		Button("UI Root/GameMode/BtnJumping", m.OnBtnJumping);
		Button("UI Root/GameMode/BtnWechat", m.GotoWechat1);
		Button("UI Root/Description/BtnClose", m.OnBtnDescriptionClose);
		Button("UI Root/GiftWnd/BtnCopy", m.GotoWechat);
		Button("UI Root/GiftWnd/BtnClose", m.OnBtnGiftClose);
		Button("UI Root/GiftDisableWnd/BtnClose", m.OnBtnGiftClose);
		Button("UI Root/CaptureUI/BtnClose", m.OnBtnCaptureClose);
		Button("UI Root/CaptureUI/BtnShare", m.OnBtnSNS);
		Button("UI Root/DuplicateCheck/BtnClose", m.OnBtnDuplicateCheckClose);
		Button("UI Root/UsePopup/BtnNext", m.OnBtnPopupNext);
		Button("UI Root/UsePopup/BtnAction", m.OnBtnPopupAction);
		Button("UI Root/PopupDesGame/Toggle", m.OnBtnDesGameToggle);
		Button("UI Root/PopupDesGame/BtnClose", m.OnBtnPopupDesGameClose);

		SelectPanel(m);

		GameObject scroll = Make("UI Root/GameMode/Scroll", typeof(UIPanel), typeof(ResizeNGUIScrollView));
		// The scroll panel spans the 1280 px screen width that Boot sets.
		scroll.GetComponent<UIPanel>().width = 1280;
		scroll.GetComponent<UIPanel>().height = 300;
		Make("UI Root/GameMode/Scroll/Map", typeof(ResizeNGUIScrollComponent));
		Make("UI Root/GameMode/Background", typeof(Resize));
		Make("UI Root/GameMode/BtnGift", typeof(AlignNGUIObject)).transform.localPosition = new Vector3(500, -300, 0);
	}

	static void SelectPanel(ARSceneManager m)
	{
		// The window is both the local panel and the manager's goSelectGame.
		GameObject panel = m.goSelectGame = Window("UI Root/SelectGame");
		SelectGameManager s = panel.AddComponent<SelectGameManager>();
		// ToArray runs the Select at once, making the five buttons in creatures order; each calls
		// On plus its creature's name, such as OnDino1.
		s.goBtnSelectGame = creatures.Select(c => Button("UI Root/SelectGame/" + c, () => Call(s, "On" + c))).ToArray();
		s.goPopupUI = new GameObject[3];
		s.goBtnClosePopup = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			int n = i + 1;
			s.goPopupUI[i] = Window("UI Root/SelectGame/Story" + n);
			// n is fresh each pass, so Story2's close button calls OnBtnClosePopup2.
			s.goBtnClosePopup[i] = Button("UI Root/SelectGame/Story" + n + "/BtnClose", () => Call(s, "OnBtnClosePopup" + n));
			Button("UI Root/SelectGame/Story" + n + "/Check", () => Call(s, "OnBtnCheck" + n));
		}
		Button("UI Root/SelectGame/BtnClose", s.Close);
	}

	/// <summary>A creature: Animator, control and effect hooks on the model, its sounds on the parent.</summary>
	static GameObject Model(string path, bool firstKind)
	{
		GameObject model = Make(path, typeof(Animator), typeof(ControlModelETC));
		// Five effect windows, made hidden, in the order Pang, Star, Question, Happy, Fire; the
		// mushroom starts shown.
		GameObject[] eff = new[] { "Pang", "Star", "Question", "Happy", "Fire" }.Select(e => Window(path + "/Eff" + e)).ToArray();
		GameObject mushroom = Window(path + "/Mushroom", true);
		if (firstKind)
		{
			EffectDino1 d = model.AddComponent<EffectDino1>();
			d.effPang = eff[0]; d.effStar = eff[1]; d.effQuestion = eff[2]; d.effHappy = eff[3]; d.effFire = eff[4];
			d.goMushroom = mushroom; d.sndWalk = Clip("walk"); d.sndEat = Clip("eat");
		}
		else
		{
			EffectDino2 d = model.AddComponent<EffectDino2>();
			d.effPang = eff[0]; d.effStar = eff[1]; d.effQuestion = eff[2]; d.effHappy = eff[3];
			d.goMushroom = mushroom; d.sndWalk = Clip("walk"); d.sndEat = Clip("eat");
			d.issueModel = Make(path + "/Mesh");
		}
		return model;
	}

	static void Call(object target, string method)
	{
		// GetMethod finds only public methods; a misspelled name gives null and the Invoke then
		// throws; no arguments are passed.
		target.GetType().GetMethod(method).Invoke(target, null);
	}

	/// <summary>The eat clip's events, delivered as the model's animation would.</summary>
	public static void AnimationEvents(Animator animator, string trigger)
	{
		// Only the bEat trigger has events; any other trigger is ignored.
		if (trigger != "bEat") return;
		GameObject model = animator.gameObject;
		string[] events = { "ShowQuestion", "PlayEatSound", "HideMushroom", "ShowFire", "ShowPang", "UnShowFire", "ShowStar", "ShowHappy", "ShowMushroom", "SetModelPos", "EnableJoystick" };
		for (int i = 0; i < events.Length; i++)
		{
			string e = events[i];
			// Event i runs 0.2 × (i + 1) s of scaled time after the trigger: ShowQuestion at 0.2
			// s, EnableJoystick, the eleventh, at 2.2 s. An event whose model is no longer active
			// is dropped, not delayed. e is declared inside the loop, so each lambda keeps its own
			// event name.
			Host.After(0.2f * (i + 1), () => { if (model.activeInHierarchy) model.SendMessage(e); });
		}
	}
}
