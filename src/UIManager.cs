/*
 * Runs the game's menus and in-run HUD, and reads and writes saved progress through PlayerPrefs:
 * coins, high score, unlocked and equipped characters, power-up levels and stock, mission goals
 * and the daily challenge. Start finds the AudioManager, MissionsManager, LevelManager and
 * BackgroundManager in the scene, rolls the daily challenge forward, activates the equipped
 * character and opens the main menu, or starts a run at once when RestartGame left the AutoPlay
 * flag. Update saves the sound and music flags every frame, picks Controller again from the saved
 * PlayerID, repeats the daily rollover, and drives the challenge timer, the start countdown and
 * the consumable power-up bar. Each public Open method turns one panel on and the rest off, and
 * records the shown panel in MenuID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Exit confirmation panel: ExitGameWnd shows it, OnbtnNo hides it and OnBtnYes leaves for the
    /// ARScene scene.
    /// </summary>
    public GameObject exitWnd;

    public GameObject HomeMenu;
    public GameObject EndGameMenu;
    public GameObject EndSuccessMenu;
    public GameObject EndFailedMenu;
    /// <summary>
    /// Turned on by Play and by the AutoPlay branch of Start just before a run begins.
    /// </summary>
    public GameObject ScoreCoinsObject;
    public Text EndGameInfo;
    public GameObject PauseMenu;
    public GameObject CharactersMenu;
    /// <summary>
    /// RefreshCharacterInfo sets this to the price of a locked character, or to Equip or Equipped
    /// for an unlocked one.
    /// </summary>
    public Text BuyCharacterButtonText;
    public Text CharacterDescription;
    public Image CharacterImage;
    public GameObject UpgradesMenu;
    /// <summary>
    /// One slot of the consumable power-up bar. Slot i shows the power-up at index i of
    /// Level.UnSpawnablePowerUP, so ConsPowerUPsUI needs at least as many entries as that list.
    /// </summary>
    [Serializable]
    public class ConsPowerUPsVars
    {
        public Button ConsPowerUPButton;
        public Image ConsPowerUPImage;
    }
    public ConsPowerUPsVars[] ConsPowerUPsUI;
    /// <summary>
    /// LoadConsPowerUPs sets this when a consumable slot has stock. Update clears it and hides the
    /// bar once the run leaves the state in which consumables may be used.
    /// </summary>
    private bool ShowingConsPowerUPs = false;
    public GameObject GoalsMenu;
    /// <summary>
    /// One row of the goals panel. SetMissionsButtons and RefreshMissions index MissionUI 0 to 2,
    /// so it needs at least three entries.
    /// </summary>
    [Serializable]
    public class MissionUIVars
    {
        public Button MissionButton;
        public Text MissionButtonText;
        public Text MissionDescription;
    }
    public MissionUIVars[] MissionUI;
    public GameObject MissionNotification;
    public Text MissionNotificationText;
    public Text LevelInfo;
    public GameObject ChallengeMenu;
    public Text ChallengeStatusText;
    public Text ChallengeTimerText;
    public Image ChallengeItem1UI;
    public Image ChallengeItem2UI;
    public Image ChallengeItem3UI;
    public Text ScoreInfo;
    /// <summary>
    /// Two coin counter texts. Play resets both to 0, and the gift window hides and restores index
    /// 1.
    /// </summary>
    public Text[] CoinsInfo = new Text[2];
    /// <summary>
    /// Both entries show the same saved HighScore value; index 1 is hidden while the gift window is
    /// open.
    /// </summary>
    public Text[] HighScore = new Text[2];
    public Button BackButton;
    public Button PauseButton;
    public GameObject LoosingMenu;
    public Text ReviveInfo;
    /// <summary>
    /// The parent of this image acts as the sound toggle and is hidden when a run starts or
    /// resumes.
    /// </summary>
    public Image SoundImage;
    public Sprite SoundON;
    public Sprite SoundOFF;
    public Image MusicImage;
    public Sprite MusicON;
    public Sprite MusicOFF;
    public Text CountDownText;
    /// <summary>
    /// Setup for one character. A null Background, an empty Wave array or any null clip makes
    /// ActivatePlayer fall back to the shared defaults.
    /// </summary>
    [Serializable]
    public class PlayersVars
    {
        public GameObject Obj;
        public int Price;
        public bool Unlocked;
        public string Description;
        public Sprite Image;
        public GameObject Background;
        public LevelManager.WaveVars[] Wave;
        public AudioClip CoinSound;
        public AudioClip PowerUPSound;
        public AudioClip DeathSound;
        public AudioClip ReviveSound;
    }
    /// <summary>
    /// Indexed both by the saved PlayerPrefs PlayerID (equipped) and by the PlayerID field
    /// (browsed). Start restores each Unlocked flag from the PlayerUnlocked{i} keys.
    /// </summary>
    public PlayersVars[] Players;
    [HideInInspector]
    public GameObject Player;
    [HideInInspector]
    public int PlayerID = 0;
    [HideInInspector]
    public bool IsSoundON = true;
    [HideInInspector]
    public bool IsMusicON = true;
    /// <summary>
    /// Base revive cost. The charged price is this times Controller.TimesToRevive, and Revive
    /// doubles that factor after each use: with factor 1 the costs run 100, 200, 400.
    /// </summary>
    public int RevivePrice = 100;
    [HideInInspector]
    public bool ChallengeON = false;
    /// <summary>
    /// Shown panel: 0 during a run, 1 home, 2 characters, 3 upgrades, 4 goals, 5 daily challenge.
    /// Update redraws the challenge timer text only when this is 5.
    /// </summary>
    [HideInInspector]
    public int MenuID = 0;
    [HideInInspector]
    public int Size;
    [HideInInspector]
    public int ShopID;
    [HideInInspector]
    public int MissionID = 0;
    [HideInInspector]
    public Color LastColor;
    [HideInInspector]
    public bool LevelUPMsg = false;
    [HideInInspector]
    public bool ShowTapMsg = false;
    /// <summary>
    /// Seconds loaded into Controller.CountDown when a run starts. Update does not write a digit
    /// until the rounded value drops to 3, so the first part of the default 4 seconds leaves the
    /// text as it was.
    /// </summary>
    public float CountDownTimer = 4f;
    public float LoosingCountDownTimer = 5f;
    /// <summary>
    /// Countdown given to Controller after a paid Revive, in place of CountDownTimer.
    /// </summary>
    public float ReviveCountDownTimer = 1f;
    [HideInInspector]
    public int PauseID = 1;
    [HideInInspector]
    public Vector2 ScrollPosition = Vector2.zero;
    [HideInInspector]
    public AudioManager AudioScript;
    /// <summary>
    /// True while in the menus. It stops Update from drawing the countdown and makes Update hide
    /// the consumable bar.
    /// </summary>
    [HideInInspector]
    public bool MainMenu = true;
    [HideInInspector]
    public MissionsManager Manager;
    [HideInInspector]
    public PlayerMovement Controller;
    [HideInInspector]
    public LevelManager Level;
    public BackgroundManager BG;

    public GameObject GiftWnd;
    public Text goTextGift;

    /// <summary>
    /// Order matters. The daily rollover comes first, then the scene lookups, then Controller.
    /// LoadPlayers, SetUpgradeButtons, OpenMainMenu and the AutoPlay branch all use Level, BG,
    /// Manager and AudioScript, so those lookups must come before them.
    /// </summary>
    private void Start()
    {
        PauseID = 0;

        // A stored day of -1 (the default) means no date was ever saved. Today's date is stored
        // and the challenge is switched on; ChallengeDay and ChallengeItems stay unset and read
        // their defaults elsewhere.
        if (PlayerPrefs.GetInt("ChallengeDateDay", -1) == -1)
        {
            PlayerPrefs.SetInt("ChallengeDateDay", DateTime.Now.Day);
            PlayerPrefs.SetInt("ChallengeDateMonth", DateTime.Now.Month);
            PlayerPrefs.SetInt("ChallengeDateYear", DateTime.Now.Year);
            PlayerPrefs.SetInt("ChallengeON", 1);
        }
        else if ((PlayerPrefs.GetInt("ChallengeDateDay", -1) != DateTime.Now.Day) || (PlayerPrefs.GetInt("ChallengeDateMonth", -1) != DateTime.Now.Month) || (PlayerPrefs.GetInt("ChallengeDateYear", -1) != DateTime.Now.Year))
        {
            // The calendar day differs from the stored one. Today is stored first, then the
            // branches below decide whether the streak goes on.
            PlayerPrefs.SetInt("ChallengeDateDay", DateTime.Now.Day);
            PlayerPrefs.SetInt("ChallengeDateMonth", DateTime.Now.Month);
            PlayerPrefs.SetInt("ChallengeDateYear", DateTime.Now.Year);

            // If ChallengeON is still 1 from an earlier day, the streak starts over: day and
            // reward day return to 1 and the item count to 0.
            if (PlayerPrefs.GetInt("ChallengeON", 1) == 1)
            {
                PlayerPrefs.SetInt("ChallengeDay", 1);
                PlayerPrefs.SetInt("ChallengeRewardDay", 1);
                PlayerPrefs.SetInt("ChallengeItems", 0);
            }
            else if (PlayerPrefs.GetInt("ChallengeON", 1) == 0)
            {
                // ChallengeON 0 continues the streak only when today equals the stored
                // ChallengeNextDate. For example, ChallengeDay 3 with reward day 5 becomes day 4
                // with reward day 1. Any other date resets to day 1 and turns the challenge back
                // on.
                if ((PlayerPrefs.GetInt("ChallengeNextDateDay", 0) == DateTime.Now.Day) && (PlayerPrefs.GetInt("ChallengeNextDateMonth", 0) == DateTime.Now.Month) && (PlayerPrefs.GetInt("ChallengeNextDateYear", 0) == DateTime.Now.Year))
                {
                    PlayerPrefs.SetInt("ChallengeON", 1);
                    PlayerPrefs.SetInt("ChallengeDay", PlayerPrefs.GetInt("ChallengeDay", 1) + 1);

                    // The reward day cycles 1 to 5 and then wraps to 1.
                    if (PlayerPrefs.GetInt("ChallengeRewardDay", 1) == 5)
                    {
                        PlayerPrefs.SetInt("ChallengeRewardDay", 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("ChallengeRewardDay", PlayerPrefs.GetInt("ChallengeRewardDay", 1) + 1);
                    }

                    PlayerPrefs.SetInt("ChallengeItems", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("ChallengeDay", 1);
                    PlayerPrefs.SetInt("ChallengeRewardDay", 1);
                    PlayerPrefs.SetInt("ChallengeItems", 0);
                    PlayerPrefs.SetInt("ChallengeON", 1);
                }
            }
        }
        // Each of these four components must exist in the scene. FindObjectOfType gives null
        // otherwise, and later code uses them without null checks.
        AudioScript = FindObjectOfType(typeof(AudioManager)) as AudioManager;
        Manager = FindObjectOfType(typeof(MissionsManager)) as MissionsManager;
        Level = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        BG = FindObjectOfType(typeof(BackgroundManager)) as BackgroundManager;

        // The saved PlayerID has no default here, so an unset key reads 0 and gives Players[0]. A
        // saved index outside Players throws.
        Controller = Players[PlayerPrefs.GetInt("PlayerID")].Obj.GetComponent<PlayerMovement>();

        Size = Screen.height / 6;

        // Only a stored 1 unlocks a character. A flag already ticked true in the inspector stays
        // true whatever is saved.
        for (int i = 0; i < Players.Length; i++)
        {
            if (PlayerPrefs.GetInt("PlayerUnlocked" + i, 0) == 1)
            {
                Players[i].Unlocked = true;
            }
        }

        // LoadPlayers also sets Level.Wave and the character's audio clips, so it must run after
        // the lookups above.
        LoadPlayers();

        MenuID = 1;
        OpenMainMenu();

        // Listeners are added once per scene load here. AddListener stacks, so calling these
        // methods again would make each click act twice.
        SetMissionsButtons();
        SetUpgradeButtons();

        // RestartGame sets AutoPlay before reloading the scene, so a restart goes straight into a
        // run. This branch repeats Play but shows the pause button and skips reloading the
        // character, which LoadPlayers above already did.
        if (PlayerPrefs.GetInt("AutoPlay", 0) == 1)
        {
            ScoreCoinsObject.SetActive(true);

            Level.LoadCharacter();

            // Each consumable button is parked at Screen.height + Size and its display timer is
            // reset to ButtonDisplayTime.
            for (int i = 0; i < Level.UnSpawnablePowerUP.Length; i++)
            {
                Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonY = Screen.height + Size;
                Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonTimer = Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonDisplayTime;
            }

            Controller.CountDown = CountDownTimer;

            CountDownText.gameObject.SetActive(true);

            if (AudioScript.CountDownSound)
            {
                PlaySound(AudioScript.CountDownSound);
            }
            MainMenu = false;
            MenuID = 0;

            if (HomeMenu)
            {
                HomeMenu.gameObject.SetActive(false);
            }

            if (EndGameMenu)
            {
                EndGameMenu.gameObject.SetActive(false);
            }

            if (PauseMenu)
            {
                PauseMenu.gameObject.SetActive(false);
            }

            if (CharactersMenu)
            {
                CharactersMenu.gameObject.SetActive(false);
            }

            if (UpgradesMenu)
            {
                UpgradesMenu.gameObject.SetActive(false);
            }

            if (GoalsMenu)
            {
                GoalsMenu.gameObject.SetActive(false);
            }

            if (ChallengeMenu)
            {
                ChallengeMenu.gameObject.SetActive(false);
            }

            if (PauseButton)
            {
                PauseButton.gameObject.SetActive(true);
            }
            CoinsInfo[0].gameObject.SetActive(false);
            CoinsInfo[1].gameObject.SetActive(false);
            ScoreInfo.gameObject.SetActive(false);
            BackButton.gameObject.SetActive(false);

            SoundImage.transform.parent.gameObject.SetActive(false);
            MusicImage.transform.parent.gameObject.SetActive(false);

            // Cleared before StartGame so that only this one reload starts a run by itself; the
            // next load opens the menu.
            PlayerPrefs.SetInt("AutoPlay", 0);
            Controller.enabled = true;

            ShowingConsPowerUPs = false;
            LoadConsPowerUPs();

            RefreshMissions();

            StartGame();
        }

        // Uses the inverted encoding that Update writes: a stored 0 or a missing key means sound
        // on.
        if (PlayerPrefs.GetInt("SoundON") == 0)
        {
            IsSoundON = true;
            SoundImage.sprite = SoundON;
        }
        else
        {
            IsSoundON = false;
            SoundImage.sprite = SoundOFF;
        }

        // Music starts only when the stored flag is 0 (on), which includes a missing key.
        if (PlayerPrefs.GetInt("MusicON") == 0)
        {
            IsMusicON = true;
            AudioScript.GetComponent<AudioSource>().clip = AudioScript.Music;
            AudioScript.GetComponent<AudioSource>().Play();
            MusicImage.sprite = MusicON;
        }
        else
        {
            IsMusicON = false;
            AudioScript.GetComponent<AudioSource>().Stop();
            MusicImage.sprite = MusicOFF;
        }
    }

    /// <summary>
    /// Turns off every background pool object and every character, then ActivatePlayer turns on
    /// only the equipped character's background, waves and sounds. The character object itself
    /// stays off until StartGame. RefreshCharacterInfo calls this too, so browsing characters
    /// re-applies the equipped setup.
    /// </summary>
    private void LoadPlayers()
    {
        for (int i = 0; i < BG.Background.Length; i++)
        {
            foreach (GameObject item in BG.Background[i].Pool)
            {
                item.SetActive(false);
            }
        }

        // Index 0 is handled outside the loop, and its Background is never turned off here; only
        // characters from index 1 up have their Background disabled.
        Players[0].Obj.SetActive(false);

        for (int i = 1; i < Players.Length; i++)
        {
            if (Players[i].Background != null)
            {
                Players[i].Background.gameObject.SetActive(false);
            }
            Players[i].Obj.SetActive(false);
        }

        ActivatePlayer();
    }

    /// <summary>
    /// Every lookup here uses the saved PlayerPrefs PlayerID, not the browsing field, so the result
    /// always matches the equipped character.
    /// </summary>
    private void ActivatePlayer()
    {
        Player = Players[PlayerPrefs.GetInt("PlayerID", 0)].Obj;

        // A character with its own Background gets only that background's pool. If
        // FindBackgroundID returns a negative value, every background stays off.
        if (Players[PlayerPrefs.GetInt("PlayerID", 0)].Background != null)
        {
            int BGTemp = BG.FindBackgroundID(Players[PlayerPrefs.GetInt("PlayerID", 0)].Background.gameObject);

            if (BGTemp >= 0)
            {
                foreach (GameObject item in BG.Background[BGTemp].Pool)
                {
                    item.SetActive(true);
                }
            }
        }
        else
        {
            // A character without its own Background gets every background flagged MainBG.
            for (int i = 0; i < BG.Background.Length; i++)
            {
                if (BG.Background[i].MainBG)
                {
                    foreach (GameObject item in BG.Background[i].Pool)
                    {
                        item.SetActive(true);
                    }
                }
            }
        }

        // An empty per-character Wave array falls back to Level.MainWaves. LoadWavePool then
        // builds from whichever array was chosen.
        if (Players[PlayerPrefs.GetInt("PlayerID", 0)].Wave.Length > 0)
        {
            Level.Wave = Players[PlayerPrefs.GetInt("PlayerID", 0)].Wave;
        }
        else
        {
            Level.Wave = Level.MainWaves;
        }

        Level.LoadWavePool();

        // Each of the four clips is assigned on both branches, either the character's clip or the
        // AudioManager's Main default. A previous character's sounds therefore never carry over.
        if (Players[PlayerPrefs.GetInt("PlayerID", 0)].CoinSound != null)
        {
            AudioScript.CoinSound = Players[PlayerPrefs.GetInt("PlayerID", 0)].CoinSound;
        }
        else
        {
            AudioScript.CoinSound = AudioScript.MainCoinSound;
        }

        if (Players[PlayerPrefs.GetInt("PlayerID", 0)].PowerUPSound != null)
        {
            AudioScript.PowerUPSound = Players[PlayerPrefs.GetInt("PlayerID", 0)].PowerUPSound;
        }
        else
        {
            AudioScript.PowerUPSound = AudioScript.MainPowerUPSound;
        }

        if (Players[PlayerPrefs.GetInt("PlayerID", 0)].DeathSound != null)
        {
            AudioScript.DeathSound = Players[PlayerPrefs.GetInt("PlayerID", 0)].DeathSound;
        }
        else
        {
            AudioScript.DeathSound = AudioScript.MainDeathSound;
        }

        if (Players[PlayerPrefs.GetInt("PlayerID", 0)].ReviveSound != null)
        {
            AudioScript.ReviveSound = Players[PlayerPrefs.GetInt("PlayerID", 0)].ReviveSound;
        }
        else
        {
            AudioScript.ReviveSound = AudioScript.MainReviveSound;
        }
    }

    /// <summary>
    /// Puts the character at screen x = (width - width/5) / 5 on the bottom screen edge, keeping
    /// its own z. Integer division rounds down before the point is converted to world space: a
    /// width of 1920 gives (1920 - 384) / 5 = 307 pixels.
    /// </summary>
    private void StartGame()
    {
        Vector3 PlayerPos = Camera.main.ScreenToWorldPoint(new Vector3(((Screen.width - Screen.width / 5) / 5), 0, 0));
        Player.gameObject.SetActive(true);
        Player.transform.position = new Vector3(PlayerPos.x, PlayerPos.y, Player.transform.position.z);
    }

    /// <summary>
    /// Runs every frame. It saves the sound and music flags with the inverted encoding and repeats
    /// Start's daily rollover, so a session left open past midnight moves on to the new day.
    /// </summary>
    private void Update()
    {
        if (IsSoundON)
        {
            PlayerPrefs.SetInt("SoundON", 0);
        }
        else
        {
            PlayerPrefs.SetInt("SoundON", 1);
        }

        if (IsMusicON)
        {
            PlayerPrefs.SetInt("MusicON", 0);
        }
        else
        {
            PlayerPrefs.SetInt("MusicON", 1);
        }

        // Picked again every frame from the saved PlayerID, so equipping a character in the menu
        // changes Controller at once.
        Controller = Players[PlayerPrefs.GetInt("PlayerID")].Obj.GetComponent<PlayerMovement>();

        if ((PlayerPrefs.GetInt("ChallengeDateDay", -1) != DateTime.Now.Day) || (PlayerPrefs.GetInt("ChallengeDateMonth", -1) != DateTime.Now.Month) || (PlayerPrefs.GetInt("ChallengeDateYear", -1) != DateTime.Now.Year))
        {
            PlayerPrefs.SetInt("ChallengeDateDay", DateTime.Now.Day);
            PlayerPrefs.SetInt("ChallengeDateMonth", DateTime.Now.Month);
            PlayerPrefs.SetInt("ChallengeDateYear", DateTime.Now.Year);

            if (PlayerPrefs.GetInt("ChallengeON", 1) == 1)
            {
                PlayerPrefs.SetInt("ChallengeDay", 1);
                PlayerPrefs.SetInt("ChallengeRewardDay", 1);
                PlayerPrefs.SetInt("ChallengeItems", 0);
            }
            else if (PlayerPrefs.GetInt("ChallengeON", 1) == 0)
            {
                if ((PlayerPrefs.GetInt("ChallengeNextDateDay", 0) == DateTime.Now.Day) && (PlayerPrefs.GetInt("ChallengeNextDateMonth", 0) == DateTime.Now.Month) && (PlayerPrefs.GetInt("ChallengeNextDateYear", 0) == DateTime.Now.Year))
                {
                    PlayerPrefs.SetInt("ChallengeON", 1);
                    PlayerPrefs.SetInt("ChallengeDay", PlayerPrefs.GetInt("ChallengeDay", 1) + 1);

                    if (PlayerPrefs.GetInt("ChallengeRewardDay", 1) == 5)
                    {
                        PlayerPrefs.SetInt("ChallengeRewardDay", 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("ChallengeRewardDay", PlayerPrefs.GetInt("ChallengeRewardDay", 1) + 1);
                    }

                    PlayerPrefs.SetInt("ChallengeItems", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("ChallengeDay", 1);
                    PlayerPrefs.SetInt("ChallengeRewardDay", 1);
                    PlayerPrefs.SetInt("ChallengeItems", 0);
                    PlayerPrefs.SetInt("ChallengeON", 1);
                }
            }
        }

        // Time left until midnight, each part padded to two digits: at 18:45:20 the text reads
        // 05:14:39.
        if (MenuID == 5)
        {
            int h = 23 - DateTime.Now.Hour;
            int m = 59 - DateTime.Now.Minute;
            int s = 59 - DateTime.Now.Second;

            string myH = h.ToString();
            string myM = m.ToString();
            string myS = s.ToString();

            if (h < 10)
            {
                myH = "0" + h.ToString();
            }

            if (m < 10)
            {
                myM = "0" + m.ToString();
            }

            if (s < 10)
            {
                myS = "0" + s.ToString();
            }

            // ChallengeON 0 shows the wait message and 1 the time-remaining message; any other
            // value leaves the text unchanged.
            if (PlayerPrefs.GetInt("ChallengeON", 1) == 0)
            {
                ChallengeTimerText.text = "Come back in: " + myH + ":" + myM + ":" + myS + " for the next challenge.";
            }
            else if (PlayerPrefs.GetInt("ChallengeON", 1) == 1)
            {
                ChallengeTimerText.text = "Challenge ends in: " + myH + ":" + myM + ":" + myS;
            }
        }

        // The mission message is copied only while the run is live: not paused, not dying and not
        // lost.
        if (Controller.IsRunning && !Controller.IsPaused && !Controller.IsLoosing && !Controller.Lost)
        {
            MissionNotificationText.text = Controller.MissionMsg.text;
        }

        // Mathf.Round returns a float, whose text is compared with "0" to clear the display in the
        // last moments. Rounded values above 3 leave the text untouched.
        if (Controller.CountDown > 0 && !MainMenu)
        {
            if (Mathf.Round(Controller.CountDown).ToString() == "0")
            {
                CountDownText.text = string.Empty;
            }
            else if (Mathf.Round(Controller.CountDown) <= 3)
            {
                CountDownText.text = Mathf.Round(Controller.CountDown).ToString();
            }
        }

        // The bar is hidden once any of these holds: going down, paused, dying, lost, back in a
        // menu, no consumables configured, or TimesToRevive no longer 1, which Revive brings about
        // by doubling it.
        if (ShowingConsPowerUPs)
        {
            if (Controller.GoingDown || Controller.IsPaused || Controller.IsLoosing || Controller.Lost || MainMenu || Level.UnSpawnablePowerUP.Length <= 0 || Controller.TimesToRevive != 1)
            {
                ShowingConsPowerUPs = false;
                HideConsPowerUP();
            }
        }
    }

    #region Menu
    /// <summary>
    /// Also redraws the mission rows and the high score, so coming back here shows changes from
    /// purchases or from the last run. Unlike Back, it plays no click sound itself.
    /// </summary>
    public void OpenMainMenu()
    {
        MenuID = 1;
        MainMenu = true;

        if (HomeMenu)
        {
            HomeMenu.gameObject.SetActive(true);
        }

        if (EndGameMenu)
        {
            EndGameMenu.gameObject.SetActive(false);
        }

        if (PauseMenu)
        {
            PauseMenu.gameObject.SetActive(false);
        }

        if (CharactersMenu)
        {
            CharactersMenu.gameObject.SetActive(false);
        }

        if (UpgradesMenu)
        {
            UpgradesMenu.gameObject.SetActive(false);
        }

        if (GoalsMenu)
        {
            GoalsMenu.gameObject.SetActive(false);
        }

        if (ChallengeMenu)
        {
            ChallengeMenu.gameObject.SetActive(false);
        }

        RefreshMissions();

        SetMenuScore();

        if (BackButton)
        {
            BackButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Outside a run (neither running nor lost) it returns to the home menu. During a run or on its
    /// end screen it closes the goals and challenge panels, then reopens the pause menu if paused
    /// or the end screen if the run was lost.
    /// </summary>
    public void Back()
    {
        if (!Controller.IsRunning && !Controller.Lost)
        {
            PlaySound(AudioScript.ClickSound);
            OpenMainMenu();
        }
        else
        {
            if (Controller.IsPaused)
            {
                PauseMenu.gameObject.SetActive(true);
            }

            if (GoalsMenu)
            {
                GoalsMenu.gameObject.SetActive(false);
            }

            if (ChallengeMenu)
            {
                ChallengeMenu.gameObject.SetActive(false);
            }

            if (Controller.Lost)
            {
                OpenEndGameMenu();
            }

            BackButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// EndGameInfo shows Controller.Coins, the same value that SkipRevive compares with and saves
    /// as HighScore.
    /// </summary>
    public void SetMenuScore()
    {
        HighScore[0].gameObject.SetActive(true);
        HighScore[1].gameObject.SetActive(true);

        HighScore[0].text = PlayerPrefs.GetInt("HighScore").ToString();
        HighScore[1].text = PlayerPrefs.GetInt("HighScore").ToString();

        if (EndGameInfo)
        {
            EndGameInfo.gameObject.SetActive(true);
            EndGameInfo.text = Controller.Coins.ToString();
        }
    }

    /// <summary>
    /// Only flips this flag and the icon; Update saves it on the next frame. PlaySound checks
    /// AudioScript.IsSoundON, a separate field, not this one.
    /// </summary>
    public void ToggleSoundEffects()
    {
        IsSoundON = !IsSoundON;

        if (!IsSoundON)
        {
            SoundImage.sprite = SoundOFF;
        }
        else
        {
            SoundImage.sprite = SoundON;
        }
    }

    /// <summary>
    /// Like the sound flag, the new state is saved by Update on the next frame.
    /// </summary>
    public void ToggleMusic()
    {
        IsMusicON = !IsMusicON;

        if (IsMusicON)
        {
            AudioScript.GetComponent<AudioSource>().clip = AudioScript.Music;
            AudioScript.GetComponent<AudioSource>().Play();
            MusicImage.sprite = MusicON;
        }
        else
        {
            AudioScript.GetComponent<AudioSource>().Stop();
            MusicImage.sprite = MusicOFF;
        }
    }
    #endregion
    #region Menu->Characters
    /// <summary>
    /// Browsing restarts at index 0, not at the equipped character. This method does not call
    /// RefreshCharacterInfo, so the description, image and button text keep their previous content
    /// until that method runs.
    /// </summary>
    public void OpenCharactersMenu()
    {
        MenuID = 2;

        if (HomeMenu)
        {
            HomeMenu.gameObject.SetActive(false);
        }

        if (EndGameMenu)
        {
            EndGameMenu.gameObject.SetActive(false);
        }

        if (PauseMenu)
        {
            PauseMenu.gameObject.SetActive(false);
        }

        if (CharactersMenu)
        {
            CharactersMenu.gameObject.SetActive(true);
        }

        if (UpgradesMenu)
        {
            UpgradesMenu.gameObject.SetActive(false);
        }

        if (GoalsMenu)
        {
            GoalsMenu.gameObject.SetActive(false);
        }

        if (ChallengeMenu)
        {
            ChallengeMenu.gameObject.SetActive(false);
        }

        PlayerID = 0;

        if (BackButton)
        {
            BackButton.gameObject.SetActive(true);
        }

        PlaySound(AudioScript.ClickSound);
    }

    /// <summary>
    /// Shows the browsed character's description and image. The button reads the price if the
    /// character is locked, Equipped if it is the saved choice, and Equip otherwise. LoadPlayers at
    /// the end re-applies the equipped character's setup.
    /// </summary>
    public void RefreshCharacterInfo()
    {
        CharacterDescription.text = Players[PlayerID].Description;
        CharacterImage.sprite = Players[PlayerID].Image;

        if (!Players[PlayerID].Unlocked)
        {
            BuyCharacterButtonText.text = Players[PlayerID].Price.ToString();
        }
        else
        {
            if (PlayerID == PlayerPrefs.GetInt("PlayerID", 0))
            {
                BuyCharacterButtonText.text = "Equipped";
            }
            else
            {
                BuyCharacterButtonText.text = "Equip";
            }
        }

        LoadPlayers();
    }

    /// <summary>
    /// For a locked character with enough coins, it unlocks and saves the unlock, equips the
    /// character and deducts the price: 500 coins and a price of 300 leave 200. Too few coins plays
    /// the error sound. For an unlocked character it equips it if it is not already equipped and
    /// otherwise does nothing. The button text is not redrawn here.
    /// </summary>
    public void PurchaseCharacter()
    {
        if (!Players[PlayerID].Unlocked)
        {
            if (PlayerPrefs.GetInt("Coins", 0) >= Players[PlayerID].Price)
            {
                Players[PlayerID].Unlocked = true;
                PlayerPrefs.SetInt("PlayerUnlocked" + PlayerID, 1);
                PlayerPrefs.SetInt("PlayerID", PlayerID);
                PlaySound(AudioScript.UpgradeSound);
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) - Players[PlayerID].Price);
                SetMenuScore();
            }
            else
            {
                PlaySound(AudioScript.ErrorSound);
            }
        }
        else
        {
            if (PlayerID != PlayerPrefs.GetInt("PlayerID", 0))
            {
                PlayerPrefs.SetInt("PlayerID", PlayerID);
                PlaySound(AudioScript.UpgradeSound);
            }
        }
    }

    /// <summary>
    /// Stops at the first character with the error sound rather than wrapping around.
    /// </summary>
    public void CharactersNavigateLeft()
    {
        if (PlayerID > 0)
        {
            PlayerID--;
            PlaySound(AudioScript.ClickSound);
        }
        else
        {
            PlaySound(AudioScript.ErrorSound);
        }
    }

    /// <summary>
    /// Stops at the last character with the error sound rather than wrapping around.
    /// </summary>
    public void CharactersNavigateRight()
    {
        if (PlayerID < (Players.Length) - 1)
        {
            PlayerID++;
            PlaySound(AudioScript.ClickSound);
        }
        else
        {
            PlaySound(AudioScript.ErrorSound);
        }
    }
    #endregion
    #region Menu->Upgrades
    /// <summary>
    /// Only switches panels; RefreshUpgradesInfo fills the rows.
    /// </summary>
    public void OpenUpgradesMenu()
    {
        MenuID = 3;

        if (HomeMenu)
        {
            HomeMenu.gameObject.SetActive(false);
        }

        if (EndGameMenu)
        {
            EndGameMenu.gameObject.SetActive(false);
        }

        if (PauseMenu)
        {
            PauseMenu.gameObject.SetActive(false);
        }

        if (CharactersMenu)
        {
            CharactersMenu.gameObject.SetActive(false);
        }

        if (UpgradesMenu)
        {
            UpgradesMenu.gameObject.SetActive(true);
        }

        if (GoalsMenu)
        {
            GoalsMenu.gameObject.SetActive(false);
        }

        if (ChallengeMenu)
        {
            ChallengeMenu.gameObject.SetActive(false);
        }

        if (BackButton)
        {
            BackButton.gameObject.SetActive(true);
        }

        PlaySound(AudioScript.ClickSound);
    }

    /// <summary>
    /// ID copies i so that each lambda captures its own index. A for-loop variable is shared, so
    /// capturing i directly would give every listener the value it has after the loop.
    /// </summary>
    public void SetUpgradeButtons()
    {
        for (int i = 0; i < Level.PowerUP.Length; i++)
        {
            int ID = i;
            if (Level.PowerUP[i].UpgradeButton)
            {
                Level.PowerUP[i].UpgradeButton.onClick.AddListener(() => { UpgradePowerUP(ID); });
            }
        }
    }

    /// <summary>
    /// Builds each row from the saved keys {Name}Level (default 1), {Name}Time (default
    /// DefaultTime) and {Name}Amount (default 0). Spawnable power-ups show level/max and a next
    /// price of level × Price (level 2 with Price 250 shows 500), or Full! at the maximum level.
    /// Consumables show the stored count and the flat Price.
    /// </summary>
    public void RefreshUpgradesInfo()
    {
        string Sec = "( )";

        for (int i = 0; i < Level.PowerUP.Length; i++)
        {
            if (Level.PowerUP[i].LastAllGame)
            {
                Sec = " (whole run)";
            }
            else
            {
                Sec = " (" + PlayerPrefs.GetInt(Level.PowerUP[i].Name + "Time", Level.PowerUP[i].DefaultTime) + " seconds)";
            }

            Level.PowerUP[i].MenuImage.sprite = Level.PowerUP[i].Icon;
            Level.PowerUP[i].UpgradeText.text = Level.PowerUP[i].Name + "(upgrade: " + PlayerPrefs.GetInt(Level.PowerUP[i].Name + "Level", 1) + "/" + Level.PowerUP[i].MaxLevel + "): " + Level.PowerUP[i].Description + Sec;

            if (Level.PowerUP[i].SpawnInGame)
            {
                Level.PowerUP[i].UpgradeText.text = Level.PowerUP[i].Name + "(upgrade: " + PlayerPrefs.GetInt(Level.PowerUP[i].Name + "Level", 1) + "/" + Level.PowerUP[i].MaxLevel + "): " + Level.PowerUP[i].Description + Sec;

                if (PlayerPrefs.GetInt(Level.PowerUP[i].Name + "Level", 1) < Level.PowerUP[i].MaxLevel)
                {
                    Level.PowerUP[i].UpgradeButtonText.text = (PlayerPrefs.GetInt(Level.PowerUP[i].Name + "Level", 1) * Level.PowerUP[i].Price).ToString();
                }
                else
                {
                    Level.PowerUP[i].UpgradeButtonText.text = "Full!";
                }
            }
            else
            {
                Level.PowerUP[i].UpgradeText.text = Level.PowerUP[i].Name + "(single use: " + PlayerPrefs.GetInt(Level.PowerUP[i].Name + "Amount", 0) + "): " + Level.PowerUP[i].Description + Sec;

                Level.PowerUP[i].UpgradeButtonText.text = Level.PowerUP[i].Price.ToString();
            }
        }
    }

    /// <summary>
    /// A spawnable power-up below MaxLevel, with enough coins, goes up one level and its saved
    /// duration grows by TimeToAdd: DefaultTime 10 and TimeToAdd 2 give 12 after the first upgrade.
    /// At MaxLevel nothing happens and no sound plays. A consumable adds one to the stock at the
    /// flat price. The coins deducted use the price worked out before the level rose.
    /// </summary>
    public void UpgradePowerUP(int ID)
    {
        int TempPrice;

        if (Level.PowerUP[ID].SpawnInGame)
        {
            if (PlayerPrefs.GetInt(Level.PowerUP[ID].Name + "Level", 1) < Level.PowerUP[ID].MaxLevel)
            {
                TempPrice = (PlayerPrefs.GetInt(Level.PowerUP[ID].Name + "Level", 1)) * (Level.PowerUP[ID].Price);
                if (PlayerPrefs.GetInt("Coins", 0) >= TempPrice)
                {
                    PlayerPrefs.SetInt(Level.PowerUP[ID].Name + "Level", PlayerPrefs.GetInt(Level.PowerUP[ID].Name + "Level", 1) + 1);
                    PlayerPrefs.SetInt(Level.PowerUP[ID].Name + "Time", PlayerPrefs.GetInt(Level.PowerUP[ID].Name + "Time", Level.PowerUP[ID].DefaultTime) + Level.PowerUP[ID].TimeToAdd);
                    PlaySound(AudioScript.UpgradeSound);

                    PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) - TempPrice);
                    SetMenuScore();
                }
                else
                {
                    PlaySound(AudioScript.ErrorSound);
                }
            }
        }
        else
        {
            TempPrice = Level.PowerUP[ID].Price;
            if (PlayerPrefs.GetInt("Coins", 0) >= TempPrice)
            {
                PlayerPrefs.SetInt(Level.PowerUP[ID].Name + "Amount", PlayerPrefs.GetInt(Level.PowerUP[ID].Name + "Amount", 0) + 1);
                PlaySound(AudioScript.UpgradeSound);

                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) - TempPrice);
                SetMenuScore();
            }
            else
            {
                PlaySound(AudioScript.ErrorSound);
            }
        }
    }

    #endregion
    #region Menu->Goals
    /// <summary>
    /// Redraws the mission rows before showing the panel, so their text matches the current mission
    /// set.
    /// </summary>
    public void OpenGoalsMenu()
    {
        MenuID = 4;

        if (HomeMenu)
        {
            HomeMenu.gameObject.SetActive(false);
        }

        if (EndGameMenu)
        {
            EndGameMenu.gameObject.SetActive(false);
        }

        if (PauseMenu)
        {
            PauseMenu.gameObject.SetActive(false);
        }

        if (CharactersMenu)
        {
            CharactersMenu.gameObject.SetActive(false);
        }

        if (UpgradesMenu)
        {
            UpgradesMenu.gameObject.SetActive(false);
        }

        if (GoalsMenu)
        {
            GoalsMenu.gameObject.SetActive(true);
        }

        if (ChallengeMenu)
        {
            ChallengeMenu.gameObject.SetActive(false);
        }

        RefreshMissions();

        if (BackButton)
        {
            BackButton.gameObject.SetActive(true);
        }

        PlaySound(AudioScript.ClickSound);
    }

    /// <summary>
    /// Wires exactly three mission rows, copying the loop index for the same reason as
    /// SetUpgradeButtons.
    /// </summary>
    public void SetMissionsButtons()
    {
        for (int i = 0; i < 3; i++)
        {
            int ID = i;
            if (MissionUI[i].MissionButton)
            {
                MissionUI[i].MissionButton.onClick.AddListener(() => { UnlockMission(ID); });
            }
        }
    }

    /// <summary>
    /// Each goal is described by its first nonzero field in a fixed order, so a goal with several
    /// fields set shows only the first. A goal with none keeps the beat-your-best text. The button
    /// shows Done or Manager.MissionUnlockPrice.
    /// </summary>
    public void RefreshMissions()
    {
        for (int i = 0; i < 3; i++)
        {
            // Manager.MissionID selects the current mission set, which must have at least three
            // goals.
            MissionsManager.GoalVars Goal = Manager.Missions[Manager.MissionID].Goal[i];
            string Description = "Beat your own best score.";

            if (Goal.OneDistance != 0)
                Description = "Score " + Goal.OneDistance + " points in one game.";
            else if (Goal.TotalDistance != 0)
                Description = "Score a total of " + Goal.TotalDistance + " points.";
            else if (Goal.OneCoins != 0)
                Description = "Collect " + Goal.OneCoins + " coins in one game.";
            else if (Goal.TotalCoins != 0)
                Description = "Collect a total of " + Goal.TotalCoins + " coins.";
            else if (Goal.OnePowerUPs != 0)
                Description = "Use " + Goal.OnePowerUPs + " Power-UPs in one game.";
            else if (Goal.TotalPowerUPs != 0)
                Description = "Use a total of " + Goal.TotalPowerUPs + " Power-UPs.";
            else if (Goal.UsePowerUP != 0)
                Description = "Use the " + Goal.PowerUPName + " power-up " + Goal.UsePowerUP + " time(s)";
            else if (Goal.BlankScore != 0)
                Description = "Score " + Goal.BlankScore + " points without collecting coins.";
            else if (Goal.PlayGames != 0)
                Description = "Play a total of " + Goal.PlayGames + " games.";

            MissionUI[i].MissionDescription.text = Description;
            MissionUI[i].MissionButtonText.text = Goal.Unlocked ? "Done" : Manager.MissionUnlockPrice.ToString();
        }

        LevelInfo.text = "Level " + PlayerPrefs.GetInt("Level", 1);
    }

    /// <summary>
    /// Pays Manager.MissionUnlockPrice to mark a goal as done without playing it. For goals counted
    /// across games it also sets the matching Mission* counter to the goal's target. Coins are
    /// checked first and the unlocked state second; both failures play the error sound and cost
    /// nothing.
    /// </summary>
    public void UnlockMission(int ID)
    {
        if (PlayerPrefs.GetInt("Coins", 0) >= Manager.MissionUnlockPrice)
        {
            if (!Manager.Missions[Manager.MissionID].Goal[ID].Unlocked)
            {
                Manager.Missions[Manager.MissionID].Goal[ID].Unlocked = true;

                if (Manager.Missions[Manager.MissionID].Goal[ID].TotalDistance != 0)
                {
                    PlayerPrefs.SetInt("MissionTotalDistance", Manager.Missions[Manager.MissionID].Goal[ID].TotalDistance);
                }

                if (Manager.Missions[Manager.MissionID].Goal[ID].TotalCoins != 0)
                {
                    PlayerPrefs.SetInt("MissionTotalCoins", Manager.Missions[Manager.MissionID].Goal[ID].TotalCoins);
                }

                if (Manager.Missions[Manager.MissionID].Goal[ID].TotalPowerUPs != 0)
                {
                    PlayerPrefs.SetInt("MissionTotalPowerUPs", Manager.Missions[Manager.MissionID].Goal[ID].TotalPowerUPs);
                }

                if (Manager.Missions[Manager.MissionID].Goal[ID].UsePowerUP != 0)
                {
                    PlayerPrefs.SetInt("MissionUse" + Manager.Missions[Manager.MissionID].Goal[ID].PowerUPName, Manager.Missions[Manager.MissionID].Goal[ID].UsePowerUP);
                }

                if (Manager.Missions[Manager.MissionID].Goal[ID].BlankScore != 0)
                {
                    PlayerPrefs.SetInt("MissionBlankScore", Manager.Missions[Manager.MissionID].Goal[ID].BlankScore);
                }

                if (Manager.Missions[Manager.MissionID].Goal[ID].PlayGames != 0)
                {
                    PlayerPrefs.SetInt("MissionPlayGames", Manager.Missions[Manager.MissionID].Goal[ID].PlayGames);
                }

                // Saved as Mission{ID+1}Goal{MissionID}, so the second row of mission set 3 is
                // stored as Mission2Goal3.
                PlayerPrefs.SetInt("Mission" + (ID + 1) + "Goal" + Manager.MissionID, 1);
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) - Manager.MissionUnlockPrice);
                // During a run the menu score is not redrawn.
                if (!Controller.IsRunning)
                {
                    SetMenuScore();
                }

                PlaySound(AudioScript.ClickSound);
                RefreshMissions();
            }
            else
            {
                PlaySound(AudioScript.ErrorSound);
            }
        }
        else
        {
            PlaySound(AudioScript.ErrorSound);
        }
    }
    #endregion
    #region Menu->Challenge
    /// <summary>
    /// MenuID 5 makes Update keep the timer text current; the status line and item icons come from
    /// RefreshDailyChallengeUI.
    /// </summary>
    public void OpenDailyChallengeMenu()
    {
        MenuID = 5;

        if (HomeMenu)
        {
            HomeMenu.gameObject.SetActive(false);
        }

        if (EndGameMenu)
        {
            EndGameMenu.gameObject.SetActive(false);
        }

        if (PauseMenu)
        {
            PauseMenu.gameObject.SetActive(false);
        }

        if (CharactersMenu)
        {
            CharactersMenu.gameObject.SetActive(false);
        }

        if (UpgradesMenu)
        {
            UpgradesMenu.gameObject.SetActive(false);
        }

        if (GoalsMenu)
        {
            GoalsMenu.gameObject.SetActive(false);
        }

        if (ChallengeMenu)
        {
            ChallengeMenu.gameObject.SetActive(true);
        }

        if (BackButton)
        {
            BackButton.gameObject.SetActive(true);
        }

        PlaySound(AudioScript.ClickSound);
    }

    /// <summary>
    /// The first ChallengeItems icons are drawn opaque and the rest at half alpha: 2 items gives
    /// alpha 1, 1 and 0.5. A count above 3 shows the all-found message but leaves the icons as they
    /// were.
    /// </summary>
    public void RefreshDailyChallengeUI()
    {
        string msg = "";

        if (PlayerPrefs.GetInt("ChallengeItems", 0) >= 3)
        {
            msg = " - All daily items found!";
        }
        else
        {
            msg = " - Collect daily items!";
        }

        ChallengeStatusText.text = "Day " + PlayerPrefs.GetInt("ChallengeDay", 1) + ": " + PlayerPrefs.GetInt("ChallengeItems", 0) + "/3" + msg;

        if (PlayerPrefs.GetInt("ChallengeItems", 0) == 0)
        {
            ChallengeItem1UI.color = new Color(ChallengeItem1UI.color.r, ChallengeItem1UI.color.g, ChallengeItem1UI.color.b, 0.5f);
            ChallengeItem2UI.color = new Color(ChallengeItem2UI.color.r, ChallengeItem2UI.color.g, ChallengeItem2UI.color.b, 0.5f);
            ChallengeItem3UI.color = new Color(ChallengeItem3UI.color.r, ChallengeItem3UI.color.g, ChallengeItem3UI.color.b, 0.5f);
        }

        if (PlayerPrefs.GetInt("ChallengeItems", 0) == 1)
        {
            ChallengeItem1UI.color = new Color(ChallengeItem1UI.color.r, ChallengeItem1UI.color.g, ChallengeItem1UI.color.b, 1f);
            ChallengeItem2UI.color = new Color(ChallengeItem2UI.color.r, ChallengeItem2UI.color.g, ChallengeItem2UI.color.b, 0.5f);
            ChallengeItem3UI.color = new Color(ChallengeItem3UI.color.r, ChallengeItem3UI.color.g, ChallengeItem3UI.color.b, 0.5f);
        }
        if (PlayerPrefs.GetInt("ChallengeItems", 0) == 2)
        {
            ChallengeItem1UI.color = new Color(ChallengeItem1UI.color.r, ChallengeItem1UI.color.g, ChallengeItem1UI.color.b, 1f);
            ChallengeItem2UI.color = new Color(ChallengeItem2UI.color.r, ChallengeItem2UI.color.g, ChallengeItem2UI.color.b, 1f);
            ChallengeItem3UI.color = new Color(ChallengeItem3UI.color.r, ChallengeItem3UI.color.g, ChallengeItem3UI.color.b, 0.5f);
        }
        if (PlayerPrefs.GetInt("ChallengeItems", 0) == 3)
        {
            ChallengeItem1UI.color = new Color(ChallengeItem1UI.color.r, ChallengeItem1UI.color.g, ChallengeItem1UI.color.b, 1f);
            ChallengeItem2UI.color = new Color(ChallengeItem2UI.color.r, ChallengeItem2UI.color.g, ChallengeItem2UI.color.b, 1f);
            ChallengeItem3UI.color = new Color(ChallengeItem3UI.color.r, ChallengeItem3UI.color.g, ChallengeItem3UI.color.b, 1f);
        }
    }
    #endregion
    #region Challenge->Game
    /// <summary>
    /// Starts a run from the menu. It reactivates the equipped character, takes its PlayerMovement
    /// as Controller, and resets the HUD and consumable state before StartGame enables and places
    /// the character. The coin, score and pause views stay hidden until OpenGameMenu shows them.
    /// </summary>
    public void Play()
    {
        LoadPlayers();
        Controller = Player.GetComponent<PlayerMovement>();

        ScoreCoinsObject.SetActive(true);
        Level.LoadCharacter();

        Controller.CountDown = CountDownTimer;

        CountDownText.gameObject.SetActive(true);

        if (AudioScript.CountDownSound)
        {
            PlaySound(AudioScript.CountDownSound);
        }
        MainMenu = false;
        MenuID = 0;

        if (HomeMenu)
        {
            HomeMenu.gameObject.SetActive(false);
        }

        if (EndGameMenu)
        {
            EndGameMenu.gameObject.SetActive(false);
        }

        if (PauseMenu)
        {
            PauseMenu.gameObject.SetActive(false);
        }

        if (CharactersMenu)
        {
            CharactersMenu.gameObject.SetActive(false);
        }

        if (UpgradesMenu)
        {
            UpgradesMenu.gameObject.SetActive(false);
        }

        if (GoalsMenu)
        {
            GoalsMenu.gameObject.SetActive(false);
        }

        if (ChallengeMenu)
        {
            ChallengeMenu.gameObject.SetActive(false);
        }

        if (PauseButton)
        {
            PauseButton.gameObject.SetActive(false);
        }

        CoinsInfo[0].text = "0";
        CoinsInfo[1].text = "0";

        CoinsInfo[0].gameObject.SetActive(false);
        CoinsInfo[1].gameObject.SetActive(false);
        ScoreInfo.gameObject.SetActive(false);
        BackButton.gameObject.SetActive(false);

        SoundImage.transform.parent.gameObject.SetActive(false);
        MusicImage.transform.parent.gameObject.SetActive(false);

        // Consumable buttons are parked above the screen with fresh display timers, as in Start's
        // AutoPlay branch.
        for (int i = 0; i < Level.UnSpawnablePowerUP.Length; i++)
        {
            Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonY = Screen.height + Size;
            Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonTimer = Level.PowerUP[Level.UnSpawnablePowerUP[i]].ButtonDisplayTime;
        }

        Controller.enabled = true;

        // Cleared before LoadConsPowerUPs, which sets it again only if some consumable has stock.
        ShowingConsPowerUPs = false;
        LoadConsPowerUPs();

        StartGame();
    }

    /// <summary>
    /// Shows one button for each consumable the player owns and has not used this run. ID copies
    /// the slot index, not the power-up index, for the listener; UseConsPowerUP maps it back.
    /// </summary>
    public void LoadConsPowerUPs()
    {
        for (int i = 0; i < Level.UnSpawnablePowerUP.Length; i++)
        {
            int PowerUPID = Level.UnSpawnablePowerUP[i];
            if (PlayerPrefs.GetInt(Level.PowerUP[PowerUPID].Name + "Amount", 0) > 0 && !Level.PowerUP[PowerUPID].Used)
            {
                int ID = i;
                if (ConsPowerUPsUI[i].ConsPowerUPButton)
                {
                    ConsPowerUPsUI[i].ConsPowerUPButton.gameObject.SetActive(true);
                    ConsPowerUPsUI[i].ConsPowerUPImage.sprite = Level.PowerUP[PowerUPID].Icon;
                    ConsPowerUPsUI[i].ConsPowerUPButton.onClick.AddListener(() => { UseConsPowerUP(ID); });
                }

                ShowingConsPowerUPs = true;
            }
        }
    }

    /// <summary>
    /// Maps the slot back to its power-up index and adds one to the total and per-power-up mission
    /// counters. It then takes one from the saved stock, enables the effect, and marks the power-up
    /// Used so LoadConsPowerUPs will not offer it again.
    /// </summary>
    public void UseConsPowerUP(int ID)
    {
        int PowerUPID = Level.UnSpawnablePowerUP[ID];
        PlayerPrefs.SetInt("MissionTotalPowerUPs", PlayerPrefs.GetInt("MissionTotalPowerUPs", 0) + 1);
        PlayerPrefs.SetInt("TotalPowerUPs", PlayerPrefs.GetInt("TotalPowerUPs", 0) + 1);
        PlayerPrefs.SetInt("MissionUse" + Level.PowerUP[PowerUPID].Name, PlayerPrefs.GetInt("MissionUse" + Level.PowerUP[PowerUPID].Name, 0) + 1);
        PlayerPrefs.SetInt(Level.PowerUP[PowerUPID].Name + "Amount", PlayerPrefs.GetInt(Level.PowerUP[PowerUPID].Name + "Amount", 0) - 1);
        Level.EnablePowerUP(PowerUPID);
        Level.PowerUP[PowerUPID].Used = true;
        PlaySound(AudioScript.PowerUPSound);
        ConsPowerUPsUI[ID].ConsPowerUPButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every slot that has a button, whatever its stock.
    /// </summary>
    public void HideConsPowerUP()
    {
        for (int i = 0; i < ConsPowerUPsUI.Length; i++)
        {
            if (ConsPowerUPsUI[i].ConsPowerUPButton)
            {
                ConsPowerUPsUI[i].ConsPowerUPButton.gameObject.SetActive(false);
            }
        }
    }
    #endregion
    #region GameObjects
    /// <summary>
    /// Brings back the in-run HUD that Play hid during the countdown.
    /// </summary>
    public void OpenGameMenu()
    {
        if (PauseButton)
        {
            PauseButton.gameObject.SetActive(true);
        }

        CoinsInfo[0].gameObject.SetActive(true);
        CoinsInfo[1].gameObject.SetActive(true);
        ScoreInfo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the revive offer priced at TimesToRevive × RevivePrice, so after one revive with the
    /// default price it reads 2 × 100 = 200.
    /// </summary>
    public void OpenLoosingMenu()
    {
        if (LoosingMenu)
        {
            LoosingMenu.gameObject.SetActive(true);
        }

        if (PauseButton)
        {
            PauseButton.gameObject.SetActive(false);
        }

        CoinsInfo[0].gameObject.SetActive(false);
        CoinsInfo[1].gameObject.SetActive(false);
        ScoreInfo.gameObject.SetActive(false);

        int Price = Controller.TimesToRevive * RevivePrice;

        if (ReviveInfo)
        {
            ReviveInfo.text = Price.ToString();
        }

        if (MissionNotification)
        {
            MissionNotification.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only while the player is dying and can pay; with too few coins nothing happens and no
    /// sound plays. It restores physics for RunAndJump, the collider, the sprite and the idle
    /// animation, clears obstacles, and starts the short countdown. TimesToRevive then doubles,
    /// raising the next price.
    /// </summary>
    public void Revive()
    {
        if (Controller.IsLoosing)
        {
            int Price = Controller.TimesToRevive * RevivePrice;

            if (PlayerPrefs.GetInt("Coins", 0) >= Price)
            {
                if (Controller.GameControl == PlayerMovement.GameControls.RunAndJump)
                {
                    Controller.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                }

                Controller.Reviving = true;

                if (Controller.Animate)
                {
                    Controller.animator.SetBool("Dead", false);
                    Controller.animator.SetBool("Idle", true);
                    Controller.animator.SetBool("GoingUP", false);
                    Controller.animator.SetBool("GoingDown", false);
                }

                Controller.gameObject.GetComponent<Collider2D>().isTrigger = false;
                Controller.gameObject.GetComponent<SpriteRenderer>().enabled = true;

                // The next wave is placed one WaveSpace past the camera's current x, so new
                // obstacles begin ahead of the view.
                Level.LastX = Camera.main.transform.position.x + Level.WaveSpace;

                Controller.DestroyObstacles();

                Controller.IsLoosing = false;
                Controller.IsRunning = false;
                Controller.CountDown = ReviveCountDownTimer;
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) - Price);
                Controller.TimesToRevive *= 2;

                if (LoosingMenu)
                {
                    LoosingMenu.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Ends the run. The coin count becomes the high score if it beats the saved one. The obstacle
    /// sound plays only when no high-score, level-up or challenge announcement is due. The run is
    /// marked lost, MissionBlankScore is reset, and PlayerPrefs is saved to disk before the end
    /// screen opens.
    /// </summary>
    public void SkipRevive()
    {
        if (Controller.IsLoosing)
        {
            Controller.DestroyObstacles();
            if (PlayerPrefs.GetInt("HighScore", 0) < Controller.Coins)
            {
                PlayerPrefs.SetInt("HighScore", Controller.Coins);
                Controller.NewHighScore = true;
                Controller.AnnounceScore = true;
            }
            if (!Controller.NewHighScore && !Controller.LevelingUP && !Controller.ChallengeFinished)
            {
                PlaySound(AudioScript.ObstacleSound);
            }
            Controller.LoosingCountDown = -1;

            Controller.IsLoosing = false;
            Controller.IsRunning = false;
            Controller.Lost = true;

            MenuID = 1;

            PlayerPrefs.SetInt("MissionBlankScore", 0);
            PlayerPrefs.Save();
            OpenEndGameMenu();
        }
    }

    /// <summary>
    /// Clears the wave pool, then shows the success or failed panel depending on
    /// Controller.ChallengeFinished. On success it also sets Global.bSuccessMiniGame and saves
    /// bSuccessMiniGame = 1, and plays the high-score sound if one is set.
    /// </summary>
    public void OpenEndGameMenu()
    {
        if (MissionNotification)
        {
            MissionNotification.gameObject.SetActive(false);
        }

        if (LoosingMenu)
        {
            LoosingMenu.gameObject.SetActive(false);
        }

        if (PauseButton)
        {
            PauseButton.gameObject.SetActive(false);
        }

        if (EndGameMenu)
        {
            EndGameMenu.gameObject.SetActive(true);
        }
        Level.ClearWavePool();

        if (Controller.ChallengeFinished)
        {
            EndSuccessMenu.SetActive(true);
            EndFailedMenu.SetActive(false);
            Global.bSuccessMiniGame = true;
            PlayerPrefs.SetInt("bSuccessMiniGame", 1);
            if (AudioScript.HighScoreSound)
            {
                PlaySound(AudioScript.HighScoreSound);
            }
        }
        else
        {
            EndSuccessMenu.SetActive(false);
            EndFailedMenu.SetActive(true);
        }

        RefreshMissions();
        SetMenuScore();
    }

    /// <summary>
    /// Sets Global.bFromGameScene before loading the ARScene scene; OnBtnYes does the same.
    /// </summary>
    public void QuitApplication()
    {
        Global.bFromGameScene = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("ARScene");
    }

    /// <summary>
    /// Shows Global.giftcode in the gift panel and hides the second coin and high-score texts,
    /// which OnGiftWndClose restores.
    /// </summary>
    public void OnGiftWnd()
    {
        GiftWnd.SetActive(true);

        CoinsInfo[1].gameObject.SetActive(false);
        HighScore[1].gameObject.SetActive(false);
        goTextGift.text = Global.giftcode;
    }

    public void OnGiftWndClose()
    {
        GiftWnd.SetActive(false);
        
        CoinsInfo[1].gameObject.SetActive(true);
        HighScore[1].gameObject.SetActive(true);
    }

    /// <summary>
    /// Copies Global.giftcode through UniClipboard; GotoWechat does the same.
    /// </summary>
    public void OnCopy()
    {
        UniClipboard.SetText(Global.giftcode);
    }

    public void OnBtnYes()
    {
        Global.bFromGameScene = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("ARScene");
    }

    public void OnbtnNo()
    {
        exitWnd.SetActive(false);
    }

    public void GotoWechat()
    {
        UniClipboard.SetText(Global.giftcode);
    }

    /// <summary>
    /// Sets IsPaused and puts the animator in idle. Update hides the consumable bar on the next
    /// frame because IsPaused is now true.
    /// </summary>
    public void Pause()
    {
        Controller.IsPaused = true;

        if (Controller.Animate)
        {
            Controller.animator.SetBool("Idle", true);
            Controller.animator.SetBool("GoingUP", false);
            Controller.animator.SetBool("GoingDown", false);
        }
        PauseButton.gameObject.SetActive(false);
        PauseMenu.gameObject.SetActive(true);

        if (MissionNotification)
        {
            MissionNotification.gameObject.SetActive(false);
        }

        PlaySound(AudioScript.ClickSound);
    }

    /// <summary>
    /// Hides the sound and music toggles again, because they are meant to appear only in the menus.
    /// </summary>
    public void ResumeGame()
    {
        Controller.IsPaused = false;
        PauseMenu.gameObject.SetActive(false);
        PauseButton.gameObject.SetActive(true);
        SoundImage.transform.parent.gameObject.SetActive(false);
        MusicImage.transform.parent.gameObject.SetActive(false);
    }

    public void ExitGameWnd()
    {
        PlaySound(AudioScript.ClickSound);
        exitWnd.SetActive(true);
    }

    /// <summary>
    /// AutoPlay = 1 makes Start in the reloaded scene begin a run at once.
    /// </summary>
    public void RestartGame()
    {
        PlayerPrefs.SetInt("AutoPlay", 1);
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Reloads the scene without setting AutoPlay, so Start opens the main menu.
    /// </summary>
    public void BackToMainMenu()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    #endregion

    /// <summary>
    /// Depends on AudioManager's own IsSoundON, not this class's flag. PlayOneShot plays the clip
    /// on top of the music without replacing the source's clip.
    /// </summary>
    private void PlaySound(AudioClip Sound)
    {
        if (AudioScript.IsSoundON)
        {
            AudioScript.gameObject.GetComponent<AudioSource>().PlayOneShot(Sound);
        }
    }
}
