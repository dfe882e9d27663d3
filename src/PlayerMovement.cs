/*
 * Drives the player in a Unity side-scroller: it moves the character each frame under one of two
 * control schemes, counts score and coins, reacts to pickups and obstacles through trigger
 * contacts, and checks mission goals and a daily challenge against counters kept in PlayerPrefs.
 * Awake looks up the audio, level, mission and UI managers once, and Update and OnTriggerEnter2D
 * then read and write their fields every frame. A run moves through phases held in flags:
 * CountDown runs out while IsRunning is false, then IsRunning is set; falling below MinY - 4 sets
 * IsLoosing, and when LoosingCountDown expires Lost is set and the end menu opens. A fatal hit
 * sets GoingDown, which makes Update pull the player downward until that fall check trips. Mission
 * counters live in PlayerPrefs, so goal progress carries across games.
 */
using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour {
	
	/// <summary>
	/// Shown by FinishLevel when the player touches the level-end object.
	/// </summary>
	public GameObject EndgameOnject;
	/// <summary>
	/// Once Coins reaches this during a run, Update sets Manager.Condition to true on every frame
	/// after that.
	/// </summary>
	public int targetCoins;
		/// <summary>
		/// Height the player is pinned to while it slides into place during the countdown before
		/// the first run.
		/// </summary>
		public float DefaultPosY;
	public enum GameControls {UpAndDown, RunAndJump};
	/// <summary>
	/// Selects the Update branch that handles input. UpAndDown eases the player toward MaxY or MinY
	/// with a kinematic body. RunAndJump applies a physics jump force and checks for ground.
	/// </summary>
	public GameControls GameControl = GameControls.UpAndDown;
				
		// Run and Jump Game Control	
		private bool IsJumping = false;
		/// <summary>
		/// Seconds left before another jump is allowed. Jumping needs it to be exactly 0, so Update
		/// clamps it to 0 once it goes negative.
		/// </summary>
		private float JumpingCoolDown = 0.0f;
		public float JumpForce = 10; 
		public float JumpingCoolDownTimer  = 0.2f;
		/// <summary>
		/// Found only when the countdown ends in RunAndJump mode, so it stays unset until the first
		/// run starts.
		/// </summary>
		private Transform GroundCheck; 
		[HideInInspector]
		public bool Grounded; 
		public float GroundedRadius = 0.05f;
		public LayerMask GroundMask;
		/// <summary>
		/// X position recorded when running starts. In RunAndJump mode any change from it counts as
		/// death.
		/// </summary>
		public float PlayerX;
	
		[HideInInspector]
	public bool MovingUp = false;
		[HideInInspector]
		public bool GoingDown = false;
		/// <summary>
		/// When true, a released or dead player is pulled toward MinY - 5, which is past the MinY -
		/// 4 lose line. When false, the target is MinY, so the player can rest at the bottom.
		/// </summary>
		public bool DeathLimitON = true;
		public float MaxY = 8;
		public float MinY = -8;
		[HideInInspector]
		public float Velocity;
		[HideInInspector]
		public Vector3 CoinVelocity = Vector3.zero;
		public float DownSmooth = 0.7f;
		public float UpSmooth = 0.8f;
		public Quaternion DefaultRotation;
		public Quaternion UpRotation;
		public Quaternion DownRotation;
		[HideInInspector]
		public Quaternion CurrentRot;
		public bool Rotate = true;
		/// <summary>
		/// Fraction of the remaining rotation that Slerp covers each frame, not each second. At
		/// 0.1, about a tenth of the gap closes per frame.
		/// </summary>
		public float RotVelocity = 0.1f;
		public GameObject Bubble;
		public GameObject HeadStartFlame;
		public GameObject Shockwave;
		public GameObject CoinFlare;
		public GameObject PowerUPFlare;
		public GameObject ReviveEffect;
		[HideInInspector]
		public bool ReviveEffectCreated;
	
	[HideInInspector]
	public int Size;
	[HideInInspector]
	public bool LevelUP = false;
	[HideInInspector]
		public bool LevelingUP = false;
		[HideInInspector]
		public bool ChallengeFinished = false;
	[HideInInspector]
	public int Coins;
	[HideInInspector]
	public int Score;
	[HideInInspector]
	public int PowerUPs;
		[HideInInspector]
		public bool NewHighScore = false;
		[HideInInspector]
		public bool AnnounceScore = false;
		[HideInInspector]
		public bool AnnounceChallenge = false;
		[HideInInspector]
		public bool AnnounceLevel = false;
		[HideInInspector]
		public GUIContent ChallengeMsg = new GUIContent();
		[HideInInspector]
		public int TimesToRevive = 1;
		[HideInInspector]
		public bool Reviving = false;
		[HideInInspector]
		public float CountDown = 0;
		[HideInInspector]
		public float LoosingCountDown = 0;
		[HideInInspector]
		public bool IsRunning = false;
		[HideInInspector]
		public bool IsPaused = false;
		[HideInInspector]
		public bool IsLoosing = false;
		[HideInInspector]
		public bool Lost = false;
		[HideInInspector]
		public float Protection = 0;
		[HideInInspector]
		public AudioManager AudioScript;
		[HideInInspector]
		public LevelManager Manager;
		[HideInInspector]
		public MissionsManager GoalManager;
		[HideInInspector]
		public UIManager Menu;
		[HideInInspector]
		public float MissionTimer = 0;
		[HideInInspector]
		public GUIContent MissionMsg = new GUIContent();
		[HideInInspector]
		public Transform MyTransform;

		public bool Animate;
		[HideInInspector]
		public Animator animator;
		public RuntimeAnimatorController[] controller;

		
	// Use this for initialization
	void Awake () {
			// When no ChallengeDateDay value is stored, the daily challenge keys are seeded with
			// their starting values.
			if (PlayerPrefs.GetInt("ChallengeDateDay", -1) == -1) {
			PlayerPrefs.SetInt("ChallengeDay", 1);
			PlayerPrefs.SetInt("ChallengeRewardDay", 1);
			PlayerPrefs.SetInt("ChallengeItems", 0);
			PlayerPrefs.SetInt("ChallengeON", 1);
			}
			if (Bubble) {
			   Bubble.active = false;
			}
			if (HeadStartFlame) {
			   HeadStartFlame.active = false;
			}
			if (Animate) {
				animator = GetComponent<Animator>();
			}

		MyTransform = gameObject.transform;

		// Each manager is looked up once here. Update, the trigger handler and PlaySound
		// dereference these without checks, so every one must exist in the scene.
		AudioScript = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		GoalManager = FindObjectOfType(typeof(MissionsManager)) as MissionsManager;
		Menu = FindObjectOfType(typeof(UIManager)) as UIManager;

		IsRunning = false;
		IsPaused = false;
		IsLoosing = false;
		
		TimesToRevive = 1;
		Coins = 0;
		Score = 0;
		PowerUPs = 0;
				
		// With a 720-pixel-high screen, Size is 120 and the pre-run slide targets screen x 240.
		Size = Screen.height / 6;	
		
		// Runs every 0.1 s for the life of the object, starting at once. It only changes anything
		// while Protection is positive.
		InvokeRepeating("ProtectionUpdate", 0, 0.1f);	
		
		// Reset to -1 on every load. The mission loop in Update stores a power-up id here while a
		// use-power-up goal is still unmet.
		PlayerPrefs.SetInt("NeededPowerUP", -1);
		
		// These assignments go through GetComponent directly, so they apply whether or not Animate
		// is set. A cur_index other than 3 or 4 keeps the controller already assigned.
		if(Global.cur_index == 3){
			GetComponent<Animator>().runtimeAnimatorController = controller[0];
		}
		
		if(Global.cur_index == 4){
			GetComponent<Animator>().runtimeAnimatorController = controller[1];
		}
	}
	
	/// <summary>
	/// Flips sprite visibility on each 0.1 s tick while Protection is positive, giving a blink.
	/// Update turns the sprite back on when Protection drops below zero.
	/// </summary>
	void ProtectionUpdate() {	
		if (Protection > 0) {
			if (gameObject.GetComponent<SpriteRenderer>().enabled == true) {
				gameObject.GetComponent<SpriteRenderer>().enabled = false;
				
			}
			else {
				gameObject.GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}
	
	private GameObject endobj;
	void Update () {
		
		// Countdown before the first life: eases the player's X toward screen x Size * 2 and holds
		// Y at DefaultPosY.
		if (CountDown > 0 && !IsRunning && TimesToRevive == 1) {	
		Vector3 PlayerMid = Camera.main.ScreenToWorldPoint(new Vector3(Size * 2, 0, 0));
		float NewPosX = Mathf.SmoothDamp(MyTransform.position.x, PlayerMid.x, ref Velocity, DownSmooth / 3);
		MyTransform.position = new Vector3(NewPosX, DefaultPosY, MyTransform.position.z);
		}	
		
		if (IsRunning) {
		
		// Movement, scoring and the HUD update only while neither paused nor losing. The mission
		// checks further down run whatever the phase.
		if (!IsPaused && !IsLoosing) {
		Menu.ScoreInfo.text = Coins.ToString();
		if (Manager.DoubleCoinsON == true) {
		   // With a multiplier of 2 and 15 coins, both labels read "(X2) 15".
		   Menu.CoinsInfo[0].text = "(X" + Manager.CoinMultiplier.ToString() + ") " + Manager.Controller.Coins.ToString();
		   Menu.CoinsInfo[1].text = "(X" + Manager.CoinMultiplier.ToString() + ") " + Manager.Controller.Coins.ToString();
		}
		else {
		   Menu.CoinsInfo[0].text = Coins.ToString();
		   Menu.CoinsInfo[1].text = Coins.ToString();
		}

		if (Protection > 0) {
			Protection -= Time.deltaTime;
		}
		// Clamps Protection to exactly 0, which the obstacle check needs, and makes sure the blink
		// ends with the sprite visible.
		if (Protection < 0) {
			Protection = 0;
			gameObject.GetComponent<SpriteRenderer>().enabled = true;
		}
		
		// Scans every LevelObj each frame. A coin is pulled when its x is at most 4 units past the
		// player's, which includes coins already behind. With the player at x 0, a coin at 3.5 is
		// pulled and one at 5 gets Stop cleared.
		if (Manager.CoinMagnetON == true) {
			LevelObj[] Objects = FindObjectsOfType(typeof(LevelObj)) as LevelObj[];
			
			foreach(LevelObj obj in Objects) {
		    if (obj.Coin == true) {
			    if (MyTransform.position.x >= obj.transform.position.x - 4) {
				   obj.Stop = true;
					obj.transform.position = Vector3.SmoothDamp(obj.transform.position, MyTransform.position, ref CoinVelocity, DownSmooth / 15);
				}
				else {
				   obj.Stop = false;
				}
			}
			}
		}	
		
		// Score rises once per frame while alive, so its rate depends on frame rate. The same
		// amount goes into MissionTotalDistance and MissionBlankScore, and the speed power-up
		// doubles it.
		if (!GoingDown) {
				if (Manager.SpeedON == true) {
						PlayerPrefs.SetInt("MissionTotalDistance", PlayerPrefs.GetInt("MissionTotalDistance", 0) + 2);
						PlayerPrefs.SetInt("MissionBlankScore", PlayerPrefs.GetInt("MissionBlankScore", 0) + 2);
						Score += 2;
				}
				else {
						PlayerPrefs.SetInt("MissionTotalDistance", PlayerPrefs.GetInt("MissionTotalDistance", 0) + 1);		
						PlayerPrefs.SetInt("MissionBlankScore", PlayerPrefs.GetInt("MissionBlankScore", 0) + 1);	
						Score += 1;
				}
		}
		
		if (GameControl == GameControls.UpAndDown) {
		// Holding mouse button 0 or Space moves the player up. Clearing Velocity on a direction
		// change lets SmoothDamp start the new direction from rest.
		if ((Input.GetMouseButton(0) && GoingDown == false) || (Input.GetKey(KeyCode.Space) && GoingDown == false)) {
		MovingUp = true;
		if (Velocity < 0) {
		    Velocity = 0;
		}
		}
		else {
		MovingUp = false;
		if (Velocity > 0) {
		    Velocity = 0;
		}
		}
		
		
		if (MovingUp == true) {
		   if (GoingDown == false) {
			if (Animate) {
				animator.SetBool("Idle", false);
				animator.SetBool("GoingUP", true);
				animator.SetBool("GoingDown", false);
				}

		   
			// Eases toward MaxY. Within 1 unit of MaxY the tilt returns to DefaultRotation,
			// otherwise it uses UpRotation. For example, with MaxY 8 any height above 7 uses the
			// default rotation.
			float NewPosY = Mathf.SmoothDamp(MyTransform.position.y, MaxY, ref Velocity, UpSmooth);
			MyTransform.position = new Vector3(MyTransform.position.x, NewPosY, MyTransform.position.z);
			
			
			if (MyTransform.position.y > (MaxY - 1)) {
				CurrentRot = DefaultRotation;
			}
			else {
				CurrentRot = UpRotation;
			}
			}
		   else {
			// A dead player is always pulled toward MinY - 5, so the lose check below is reached
			// whatever DeathLimitON says.
			float NewPosY = Mathf.SmoothDamp(MyTransform.position.y, (MinY - 5), ref Velocity, DownSmooth);
			MyTransform.position = new Vector3(MyTransform.position.x, NewPosY, MyTransform.position.z);
			}
			
			if (Rotate == true) {
			Quaternion targetRot = Quaternion.Euler(CurrentRot.x, CurrentRot.y, CurrentRot.z);
			transform.rotation = Quaternion.Slerp(transform.localRotation ,targetRot, RotVelocity);
			}
		}
		else {
		   if (GoingDown == false) {
			if (Animate) {
				animator.SetBool("Idle", false);
				animator.SetBool("GoingUP", false);
				animator.SetBool("GoingDown", true);
				}

			if (DeathLimitON) {
		   float NewPosY = Mathf.SmoothDamp(MyTransform.position.y, (MinY - 5), ref Velocity, DownSmooth);
			MyTransform.position = new Vector3(MyTransform.position.x, NewPosY, MyTransform.position.z);
		   }
		   else {
		   float NewPosY2 = Mathf.SmoothDamp(MyTransform.position.y, (MinY), ref Velocity, DownSmooth);
			MyTransform.position = new Vector3(MyTransform.position.x, NewPosY2, MyTransform.position.z);
		   }
		   
			// A player resting near the floor (DeathLimitON off, below MinY + 1) levels out. Every
			// other fall keeps the down tilt.
			if ((MyTransform.position.y < (MinY + 1)) && (DeathLimitON == false)) {
				CurrentRot = DefaultRotation;
			}
			else {
				CurrentRot = DownRotation;
			}
			}
		   else {
			float NewPosY = Mathf.SmoothDamp(MyTransform.position.y, (MinY - 5), ref Velocity, DownSmooth);
			MyTransform.position = new Vector3(MyTransform.position.x, NewPosY, MyTransform.position.z);
		   }
		   
			if (Rotate == true) {
			Quaternion targetRot = Quaternion.Euler(CurrentRot.x, CurrentRot.y, CurrentRot.z);
			transform.rotation = Quaternion.Slerp(transform.localRotation ,targetRot, RotVelocity);
			}
		   
		}
		}

		if (GameControl == GameControls.RunAndJump) {
		
		// Ground test is a small circle at the GroundCheck child overlapping GroundMask.
		Grounded = Physics2D.OverlapCircle(GroundCheck.position, GroundedRadius , GroundMask);
		  
		  // The cooldown keeps one press from adding force again on the frames just after takeoff,
		  // while the circle may still overlap the ground.
		  if (Grounded && JumpingCoolDown == 0.0f) {
		  if ((Input.GetMouseButton(0) && GoingDown == false) || (Input.GetKey(KeyCode.Space) && GoingDown == false)) {
				gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, JumpForce));
			  
			  JumpingCoolDown = JumpingCoolDownTimer;
		  }
		  }
		  
		  
		  if (Grounded && Animate) {
		  	animator.SetBool("Running", true);
			animator.SetBool("Jumping", false);
		  }
		  else if (!Grounded && Animate)  {
		  	animator.SetBool("Running", false);
			animator.SetBool("Jumping", true);
		  }
		  
		  
		  if (JumpingCoolDown > 0) {
			JumpingCoolDown -= Time.deltaTime;
		  }
		  if (JumpingCoolDown < 0) {
			JumpingCoolDown = 0;
		  }
		  
		  
		  
		    if (GoingDown) {		
			float NewPosY = Mathf.SmoothDamp(MyTransform.position.y, (MinY - 5), ref Velocity, DownSmooth);
			MyTransform.position = new Vector3(MyTransform.position.x, NewPosY, MyTransform.position.z);
			}
			  
		  // The comparison is exact, so any horizontal push away from the recorded X, however
		  // small, kills the player. The death setup matches the obstacle-hit branch in
		  // OnTriggerEnter2D: the collider becomes a trigger and the body kinematic, so the player
		  // falls through.
		  if ((MyTransform.position.x != PlayerX) && (GoingDown == false)) {
		  	GoingDown = true;	
					   PlaySound(AudioScript.DeathSound);
					if (!Animate) {
						gameObject.GetComponent<SpriteRenderer>().enabled = false;
					}
				gameObject.GetComponent<Collider2D>().isTrigger = true;
				gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
					GoingDown = true;
					if (Animate) {
							animator.SetBool("Idle", false);
							animator.SetBool("GoingUP", false);
							animator.SetBool("GoingDown", false);
							animator.SetBool("Dead", true);
							}
		  }
		  
 		  
		}
		
		
		// If targetCoins is 0, Condition is set on the first running frame.
		if (Coins >= targetCoins)
		{
			Manager.Condition = true;
		}
		
		// Lose line is MinY - 4, and deadly falls aim at MinY - 5 so they always cross it. With
		// MinY -8 the check trips below -12 while the target is -13. Clearing GoingDown here keeps
		// this handling from repeating.
		if (MyTransform.position.y < (MinY - 4)) {
					ReviveEffectCreated = false;
					PlayerPrefs.Save();
					IsLoosing = true;
					LoosingCountDown = Menu.LoosingCountDownTimer;
					GoingDown = false;
						 Reviving = false;

					Menu.OpenLoosingMenu();

		}
		
		}
		
		}
		else {
		
		
		// Player starts the game
  	if (CountDown > 0) {
	   CountDown -= Time.deltaTime;
		 
		 // During a revive countdown the player eases back to y 0 and levels its rotation.
		 if (Reviving == true) {
		 float NewPosY = Mathf.SmoothDamp(MyTransform.position.y, 0, ref Velocity, DownSmooth / 3);
		 MyTransform.position = new Vector3(MyTransform.position.x, NewPosY, MyTransform.position.z);
		 CurrentRot = DefaultRotation;
		 
		if (Rotate == true) {
			Quaternion targetRot = Quaternion.Euler(CurrentRot.x, CurrentRot.y, CurrentRot.z);
			transform.rotation = Quaternion.Slerp(transform.localRotation ,targetRot, RotVelocity);
			}
		 }
	   
	   // Round gives 0 once fewer than 0.5 s remain. ReviveEffectCreated keeps the effect and
	   // sound to once per countdown; the losing path and FinishLevel clear it again.
	   if (Mathf.Round(CountDown) == 0 && ReviveEffectCreated == false) {
					if (Reviving && !IsPaused) {
					   if (ReviveEffect != null) {
					       GameObject ReviveObj = Instantiate(ReviveEffect, new Vector3(MyTransform.position.x, MyTransform.position.y, -2), Quaternion.identity) as GameObject;
						Destroy(ReviveObj, 3);
					   }
					   if (AudioScript.ReviveSound) {
					      PlaySound(AudioScript.ReviveSound);
					   }
					}
					ReviveEffectCreated = true;
	   }
	}

	   
	   // End of countdown: the body is made kinematic for UpAndDown and dynamic for RunAndJump,
	   // the starting X is recorded, and the game counters rise only on the first life.
	   if (CountDown < 0) {
	   CountDown = 0;
	   Menu.CountDownText.gameObject.SetActive(false);
	   IsRunning = true;
	   IsPaused = false;
	   
				if (GameControl == GameControls.RunAndJump) {
						gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
					GroundCheck = transform.Find("GroundCheck");
				}
				
				if (GameControl == GameControls.UpAndDown) {
				    gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
				}
	   PlayerX = MyTransform.position.x;
	   
	   if (!IsPaused && TimesToRevive == 1) {
	   PlayerPrefs.SetInt("TotalGames", PlayerPrefs.GetInt("TotalGames", 0) + 1);
	   PlayerPrefs.SetInt("MissionPlayGames", PlayerPrefs.GetInt("MissionPlayGames", 0) + 1);
	   }
		if (Animate) {
			animator.enabled = true;
		}
	   Menu.OpenGameMenu();
	   }
		
		}
		
		// Once LoosingCountDown runs out, obstacles are cleared and the end menu opens. The
		// obstacle sound is skipped when a high score, level-up or finished challenge is being
		// announced. MissionBlankScore starts again at 0 for the next game.
		if (IsLoosing) {
  	if (LoosingCountDown > 0) {
	   LoosingCountDown -= Time.deltaTime;
	   }
	   if (LoosingCountDown < 0) {
	   DestroyObstacles();
	   if (NewHighScore || LevelingUP || ChallengeFinished == true) {
		  // Dont play sound
	   }
	   else {
	   PlaySound(AudioScript.ObstacleSound);
	   }
	   LoosingCountDown = 0;
	   IsLoosing = false;
	   IsRunning = false;
	   Lost = true;
	   
	   Menu.OpenEndGameMenu();
	   
	   PlayerPrefs.SetInt("MissionBlankScore", 0);
	   
	   PlayerPrefs.Save();
	   }
		}
		
		// Checks the current mission every frame while it is still locked. The loop reads exactly
		// three goals. LevelDone becomes false for any goal that is locked when its check starts,
		// even if that check unlocks it, so completion shows up one frame later.
		bool LevelDone = true;
		if (!GoalManager.Missions[GoalManager.MissionID].Unlocked) {
		   for (int i = 0; i < 3; i++) {
		       int ID = i + 1;
		       if (GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked == false) {
		           LevelDone = false;
		       }
		       if (GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked == false) {
		           // The goal's type is chosen by which of its fields is nonzero. Each met
		           // condition unlocks the goal, shows its message for 3 s and stores key
		           // "Mission{ID}Goal{MissionID}" with a 1-based ID; goal index 0 of mission 2
		           // writes "Mission1Goal2".
		           if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].OneDistance != 0) && (Score >= GoalManager.Missions[GoalManager.MissionID].Goal[i].OneDistance)) {
		                GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Score " + GoalManager.Missions[GoalManager.MissionID].Goal[i].OneDistance.ToString() + " points in one game.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}
				  
				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalDistance != 0) && (PlayerPrefs.GetInt("MissionTotalDistance", 0) >= GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalDistance)) {
		                GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Score a total of " + GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalDistance.ToString() + " points.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}

				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].OneCoins != 0) && (Coins >= GoalManager.Missions[GoalManager.MissionID].Goal[i].OneCoins)) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Collect " + GoalManager.Missions[GoalManager.MissionID].Goal[i].OneCoins.ToString() + " coins in one game.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}
				  
				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalCoins != 0) && (PlayerPrefs.GetInt("MissionTotalCoins", 0) >= GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalCoins)) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Collect a total of " + GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalCoins.ToString() + " coins.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}

				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].OnePowerUPs != 0) && (PowerUPs >= GoalManager.Missions[GoalManager.MissionID].Goal[i].OnePowerUPs)) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Use " + GoalManager.Missions[GoalManager.MissionID].Goal[i].OnePowerUPs.ToString() + " Power-UPs in one game.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}
				  
				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalPowerUPs != 0) && (PlayerPrefs.GetInt("MissionTotalPowerUPs", 0) >= GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalPowerUPs)) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Use a total of " + GoalManager.Missions[GoalManager.MissionID].Goal[i].TotalPowerUPs.ToString() + " Power-UPs.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}

				  if (GoalManager.Missions[GoalManager.MissionID].Goal[i].UsePowerUP != 0) {
				    if (PlayerPrefs.GetInt("MissionUse" + GoalManager.Missions[GoalManager.MissionID].Goal[i].PowerUPName, 0) >= GoalManager.Missions[GoalManager.MissionID].Goal[i].UsePowerUP) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Use the " + GoalManager.Missions[GoalManager.MissionID].Goal[i].PowerUPName + " power-up " + GoalManager.Missions[GoalManager.MissionID].Goal[i].UsePowerUP.ToString() + " time(s)";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				   }
				   else {
				   // While the use count is short, the needed power-up's id is published for other
				   // code to read.
				   PlayerPrefs.SetInt("NeededPowerUP", Manager.GetPowerUPID(GoalManager.Missions[GoalManager.MissionID].Goal[i].PowerUPName));
				   }
				}
				  
				  // Blank score is reset on every coin pickup and at game end, so this measures
				  // points scored since the last coin.
				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].BlankScore != 0) && (PlayerPrefs.GetInt("MissionBlankScore", 0) >= GoalManager.Missions[GoalManager.MissionID].Goal[i].BlankScore)) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Score " + GoalManager.Missions[GoalManager.MissionID].Goal[i].BlankScore + " points without collecting coins.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}
				  
				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].PlayGames != 0) && (PlayerPrefs.GetInt("MissionPlayGames", 0) >= GoalManager.Missions[GoalManager.MissionID].Goal[i].PlayGames)) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Play a total of " + GoalManager.Missions[GoalManager.MissionID].Goal[i].PlayGames.ToString() + " games.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}

				  // Met by any run in which the coin high score was beaten.
				  if ((GoalManager.Missions[GoalManager.MissionID].Goal[i].BeatScore != 0) && NewHighScore) {
				    GoalManager.Missions[GoalManager.MissionID].Goal[i].Unlocked = true;
				    MissionMsg.text = "Beat your own best score.";
				   MissionTimer = 3;
					PlaySound(AudioScript.GoalSound);
					if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(true);
					}
					PlayerPrefs.SetInt("Mission" + ID + "Goal" + GoalManager.MissionID, 1);
				}
		   }
		   }
		   
		   // Set again on every frame for as long as all three goals are unlocked.
		   if (LevelDone == true) {
		   LevelingUP = true;
		   AnnounceLevel = true;
		   }
		       
		       // The mission is committed only after the run is lost. Marking it unlocked makes
		       // the outer check skip it from the next frame on, so the level bump, counter resets
		       // and 500-coin reward happen once.
		       if (LevelDone && Lost) {
		   GoalManager.Missions[GoalManager.MissionID].Unlocked = true;
		   PlayerPrefs.SetInt("MissionUnlocked" + GoalManager.MissionID, 1);
		   PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level", 1) + 1);
		   PlayerPrefs.SetInt("MissionTotalDistance", 0);
		   PlayerPrefs.SetInt("MissionTotalCoins", 0);
		   PlayerPrefs.SetInt("MissionTotalPowerUPs", 0);
		   Manager.ResetPowerUPMissions();
		   PlayerPrefs.SetInt("MissionBlankScore", 0);
		   PlayerPrefs.SetInt("MissionPlayGames", 0);
			   LevelUP = true;
		   
		   bool First = false;
		   // Picks the lowest-index mission that is still locked. If none is left, MissionID keeps
		   // its value.
		   for (int i = 0; i < GoalManager.Missions.Length; i++) {
		   if (!GoalManager.Missions[i].Unlocked && !First) {
		       GoalManager.MissionID = i;
			   First = true;
		   }
		   }
		   LevelDone = false;
		   // Unlocking the last mission moves to the next stage and asks the mission manager to
		   // unlock missions again.
		   if (GoalManager.Missions[GoalManager.Missions.Length - 1].Unlocked) {
		   PlayerPrefs.SetInt("MissionStage", PlayerPrefs.GetInt("MissionStage", 1) + 1);
		   GoalManager.UnlockMissions();
		   }
		   
		   PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + 500);
		   }
		}
		   
		   // Pausing freezes the notification timer. When the timer goes below 0 the notification
		   // is hidden.
		   if (MissionTimer > 0 && !IsPaused) {
		   	MissionTimer -= Time.deltaTime;
		   }
		   if (MissionTimer < 0 && !IsPaused) {
		   	MissionTimer = 0;
			if (Menu.MissionNotification) {
					   Menu.MissionNotification.gameObject.SetActive(false);
					}
		   }
		   
		   // Fires once three daily items are found. ChallengeON drops to 0 so it cannot fire
		   // again, and tomorrow's day, month and year are stored separately.
		   if (PlayerPrefs.GetInt("ChallengeItems", 0) == 3) {
		       if (PlayerPrefs.GetInt("ChallengeON", 1) == 1) {
		       PlayerPrefs.SetInt("ChallengeON", 0);
		       
				PlayerPrefs.SetInt("ChallengeNextDateDay", System.DateTime.Today.AddDays(1).Day);
				PlayerPrefs.SetInt("ChallengeNextDateMonth", System.DateTime.Today.AddDays(1).Month);
				PlayerPrefs.SetInt("ChallengeNextDateYear", System.DateTime.Today.AddDays(1).Year);
			  
		   ChallengeFinished = true;
		   AnnounceChallenge = true;
		   int Reward = 0;
		   
		   // Random.Range with ints excludes its maximum, so reward day 2 gives 500 to 999 coins.
		   // A ChallengeRewardDay outside 1 to 5 gives nothing and leaves ChallengeMsg unchanged.
		   if (PlayerPrefs.GetInt("ChallengeRewardDay", 1) == 1) {
		       Reward = Random.Range(250, 500);
		       ChallengeMsg.text = Reward.ToString();
		       PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + Reward);
		   }
		   if (PlayerPrefs.GetInt("ChallengeRewardDay", 1) == 2) {
		       Reward = Random.Range(500, 1000);
		       ChallengeMsg.text = Reward.ToString();
		       PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + Reward);
		   }
		   if (PlayerPrefs.GetInt("ChallengeRewardDay", 1) == 3) {
		       Reward = Random.Range(1000, 1500);
		       ChallengeMsg.text = Reward.ToString();
		       PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + Reward);
		   }
		   if (PlayerPrefs.GetInt("ChallengeRewardDay", 1) == 4) {
		       Reward = Random.Range(1500, 2000);
		       ChallengeMsg.text = Reward.ToString();
		       PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + Reward);
		   }
		   if (PlayerPrefs.GetInt("ChallengeRewardDay", 1) == 5) {
		       Reward = Random.Range(2000, 4000);
		       ChallengeMsg.text = Reward.ToString();
		       PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + Reward);
		   }
		   
		   }
		   }
	}
	
    /// <summary>
    /// Started when the player touches the level-end object. It hides the player, triggers Close on
    /// that object and enters the losing phase at once, and it sets ChallengeFinished so the losing
    /// sound is skipped. After 2 seconds it opens the end menu. The losing phase in Update also
    /// opens that menu when LoosingCountDown expires.
    /// </summary>
    IEnumerator FinishLevel()
    {
     Manager.Doorlight.SetActive(true);
        gameObject.GetComponent<SpriteRenderer>().enabled = false;
        endobj.GetComponent<Animator>().SetTrigger("Close");
        ChallengeFinished = true;
        EndgameOnject.SetActive(true);
        ReviveEffectCreated = false;

        PlayerPrefs.Save();
        IsLoosing = true;
        LoosingCountDown = Menu.LoosingCountDownTimer;
        GoingDown = false;
        Reviving = false;
        DestroyObstacles();

        yield return new WaitForSeconds(2);
        Menu.OpenEndGameMenu();
    }
	
	void OnTriggerEnter2D (Collider2D other) {
		// Contacts count only against LevelObj objects while the player is live: not paused, not
		// losing, not going down, and with CountDown at exactly 0.
		if (!other.gameObject.GetComponent<LevelObj>() || IsPaused == true || IsLoosing == true || GoingDown == true || CountDown != 0) {
		   return;}
		   
		// After starting the finish, the same contact still goes through the pickup and obstacle
		// checks below.
		if (other.gameObject.name == "4. Castle_Fly(Clone)")
		{
		    endobj = other.gameObject;
		    StartCoroutine("FinishLevel");
		}
		
		// Key pickup: the flare is parented to the key and stored as its PEffect, the key is
		// hidden and made unhittable, and Manager.KeyAttach is set.
		if (other.gameObject.GetComponent<LevelObj>().KeyObj == true) {
		   if (AudioScript.CoinSound != null) {
            PlaySound(AudioScript.CoinSound);
        }
            // Coin Flare FX
           GameObject FlareObj = Instantiate(CoinFlare, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y, -5), Quaternion.identity) as GameObject;
           other.gameObject.GetComponent<LevelObj>().PEffect = FlareObj;
           FlareObj.transform.SetParent(other.transform, false);
           FlareObj.transform.localPosition = new Vector3(0, 0, -5);
            
            other.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            other.gameObject.GetComponent<Collider2D>().enabled = false;
		   
		   Manager.KeyAttach = true;
		}		
		else if (other.gameObject.GetComponent<LevelObj>().Coin == true) {
		
		// Play Coin Sound
        if (AudioScript.CoinSound != null) {
            PlaySound(AudioScript.CoinSound);
        }

		   PlayerPrefs.SetInt("MissionBlankScore", 0);
			if (CoinFlare != null) {
			// A coin that already has a flare gets it reactivated, cleared and replayed. Otherwise
			// a new flare is made and stored on the coin, so each coin creates at most one flare.
			if (other.gameObject.GetComponent<LevelObj>().PEffect != null) {
			  other.gameObject.GetComponent<LevelObj>().PEffect.gameObject.SetActive(true);
              other.gameObject.GetComponent<LevelObj>().PEffect.gameObject.GetComponent<ParticleSystem>().Clear();
              other.gameObject.GetComponent<LevelObj>().PEffect.gameObject.GetComponent<ParticleSystem>().Play();
            }
            else {
            GameObject FlareObj = Instantiate(CoinFlare, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y, -5), Quaternion.identity) as GameObject;
            other.gameObject.GetComponent<LevelObj>().PEffect = FlareObj;

           FlareObj.transform.SetParent(other.transform, false);
		   				           FlareObj.transform.localPosition = new Vector3(0, 0, -5);
			}
		}
		
            other.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            other.gameObject.GetComponent<Collider2D>().enabled = false;
             // Run coins and the saved Coins, MissionTotalCoins and TotalCoins all rise by the
             // same amount: the multiplier under double coins, otherwise 1.
             if (Manager.DoubleCoinsON == true) {
             Coins += Manager.CoinMultiplier;
		   PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + Manager.CoinMultiplier);
		   
		   PlayerPrefs.SetInt("MissionTotalCoins", PlayerPrefs.GetInt("MissionTotalCoins", 0) + Manager.CoinMultiplier);
		   PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins", 0) + Manager.CoinMultiplier);
             }
             else {
		   Coins++;
		   PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + 1);
		   
		   PlayerPrefs.SetInt("MissionTotalCoins", PlayerPrefs.GetInt("MissionTotalCoins", 0) + 1);
		   PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins", 0) + 1);
             }
		   // HighScore is compared against coins collected this run, not against Score.
		   if (PlayerPrefs.GetInt("HighScore", 0) < Coins) {
		   PlayerPrefs.SetInt("HighScore", Coins);
		   NewHighScore = true;
		   AnnounceScore = true;
		   }
			   }
	   else if (other.gameObject.GetComponent<LevelObj>().DailyItem == true) {
	   
		if (PowerUPFlare != null) {
            GameObject FlareObj = Instantiate(PowerUPFlare, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y, -5), Quaternion.identity) as GameObject;
		Destroy(FlareObj, 3);
        }	
		
		   other.gameObject.SetActive(false);
		   
		   // The count shown is the total saved in PlayerPrefs, so items found in earlier games
		   // count toward the "/3".
		   PlayerPrefs.SetInt("ChallengeItems", PlayerPrefs.GetInt("ChallengeItems", 0) + 1);
		   MissionMsg.text = "daily items found: " + PlayerPrefs.GetInt("ChallengeItems", 0) + "/3";
		   MissionTimer = 3;
		   PlaySound(AudioScript.GoalSound);
		   if (Menu.MissionNotification) {
		   Menu.MissionNotification.gameObject.SetActive(true);
		   }
		   }
		else if (other.gameObject.GetComponent<LevelObj>().PowerUP == true) {
		   PlayerPrefs.SetInt("MissionTotalPowerUPs", PlayerPrefs.GetInt("MissionTotalPowerUPs", 0) + 1);
		   PlayerPrefs.SetInt("TotalPowerUPs", PlayerPrefs.GetInt("TotalPowerUPs", 0) + 1);
		   PowerUPs += 1;
		   PlaySound(AudioScript.PowerUPSound);
		if (PowerUPFlare != null) {
            GameObject FlareObj = Instantiate(PowerUPFlare, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y, -5), Quaternion.identity) as GameObject;
		   Destroy(FlareObj, 3);
        }	
		// PowerUPID indexes Manager.PowerUP. The use counter is keyed by that entry's Name, the
		// same key the use-power-up goal reads.
		int ID = other.gameObject.GetComponent<LevelObj>().PowerUPID;
		   PlayerPrefs.SetInt("MissionUse" + Manager.PowerUP[ID].Name, PlayerPrefs.GetInt("MissionUse" + Manager.PowerUP[ID].Name, 0) + 1);
		   Manager.EnablePowerUP(ID);
		   Manager.PowerUP[ID].Used = true;
		   Destroy(other.gameObject);
		   }
		else if (Protection == 0) {
			if (other.gameObject.GetComponent<LevelObj>().Obstacle == true || other.gameObject.GetComponent<LevelObj>().ObstacleBackground == true) {
			if (Manager.FullProtectionON == true) {
			   if (Shockwave) {
			   GameObject Wave = Instantiate(Shockwave, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y, -5), Quaternion.identity) as GameObject;
						   PlaySound(AudioScript.ObstacleSound);
			   Destroy(Wave, 3);
			   }
			   other.gameObject.SetActive(false);
			}
			else if (Manager.OneHitProtectionON == true) {
			   if (Shockwave) {
			   GameObject Wave = Instantiate(Shockwave, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y, -5), Quaternion.identity) as GameObject;
						   PlaySound(AudioScript.ObstacleSound);
			   Destroy(Wave, 3);
			   }
			   other.gameObject.SetActive(false);
			   for (int i = 0; i < Manager.PowerUP.Length; i++) {
			   if (Manager.PowerUP[i].OneHitProtection == true && Manager.PowerUP[i].Active) {
			       Manager.PowerUP[i].Timer = -1;
			   }
			   }
			}
			else {
	        // Fatal hit: setting GoingDown makes Update pull the player down to MinY - 5, which
	        // leads into the losing phase.
	        PlaySound(AudioScript.DeathSound);
					if (!Animate) {
						gameObject.GetComponent<SpriteRenderer>().enabled = false;
					}
             gameObject.GetComponent<Collider2D>().isTrigger = true;
             gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
                    GoingDown = true;
					if (Animate) {
							animator.SetBool("Idle", false);
							animator.SetBool("GoingUP", false);
							animator.SetBool("GoingDown", false);
							animator.SetBool("Dead", true);
							}

					if (Shockwave) {
						GameObject Obj = Instantiate(Shockwave, other.gameObject.transform.position, Quaternion.identity) as GameObject;
						Destroy(Obj, 2);
					}
			}
		}
			}
	}
	
	/// <summary>
	/// Deactivates every active obstacle and background obstacle rather than destroying them.
	/// FindObjectsOfType returns only active objects, so ones already hidden are skipped.
	/// </summary>
	public void DestroyObstacles() {
		LevelObj[] Objects = FindObjectsOfType(typeof(LevelObj)) as LevelObj[];
		foreach (LevelObj obj in Objects) {
			if (obj.Obstacle == true || obj.ObstacleBackground == true) {
				obj.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Plays as a one-shot on the AudioManager's AudioSource only while sound is on, so overlapping
	/// clips do not cut each other off.
	/// </summary>
	public void PlaySound (AudioClip Sound) {
	if (AudioScript.IsSoundON)
	    {
	        AudioScript.gameObject.GetComponent<AudioSource>().PlayOneShot(Sound);
	    }
	}
}
