/*
 * Builds an endless side-scrolling level and runs the power-up, speed and key-and-door systems
 * around it. LastX marks where the next wave goes and drifts left with the current speed. When it
 * comes within WaveSpace of the player, Update picks a wave prefab, reuses or adds a pooled
 * instance there, and may drop a pending power-up or daily item on one of its spawn points. A
 * once-per-second tick raises the speed in steps, and EnablePowerUP and the per-frame timers
 * switch effect flags on and off. Awake needs a UIManager in the scene and fills Players before
 * LoadCharacter picks one. LoadWavePool must run before a wave is placed, because Awake leaves
 * WavePool empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class LevelManager : MonoBehaviour {
    /// <summary>
    /// Bounds of the random score gap between daily items; UnityEngine.Random.Range on ints
    /// excludes the max, so 100 and 300 give a first threshold from 100 to 299.
    /// </summary>
    public int ItemMinScore;
    public int ItemMaxScore;
    public GameObject DailyItem;
    [HideInInspector]
    public int ItemScore;
    [HideInInspector]
    public bool CreateDailyItem;
    
    [HideInInspector]
    public GameObject[] Players;
    [HideInInspector]
    public GameObject Player;

    /// <summary>
    /// Placed at Controller.MaxY in Awake, only in the RunAndJump control mode.
    /// </summary>
    public GameObject UpLimit;
    [HideInInspector]
    public float LastX;

    [System.Serializable]
    public class WaveVars
    {
        public string Name;
        public GameObject Obj;
    }

    /// <summary>
    /// Runtime instances of one wave prefab; WavePool[i] matches Wave[i] and grows whenever every
    /// instance is busy.
    /// </summary>
    public class WavePoolVars
    {
        public GameObject[] Obj;
    }

    public float StartSpace = 10;
    public float WaveSpace = 20;
    public WaveVars[] Wave;
    [HideInInspector]
    public WaveVars[] MainWaves;
    /// <summary>
    /// -1 means no wave placed yet, which forces index 0 for the first wave.
    /// </summary>
    private int LastWave = -1;
    public WavePoolVars[] WavePool;

    public GameObject Rocket;
    public GameObject RocketAlert;
    [HideInInspector]
    public float RocketTimer;
    public float RocketReload;
    public int RocketChance;

    [System.Serializable]
    public class PowerUPVars
    {
        public string Name;
        public GameObject Obj;
        /// <summary>
        /// Together with SpawnInGame and PurchaseAndSpawnInGame, this sorts the entry in Awake:
        /// SpawnInGame into SpawnablePowerUP, otherwise PurchaseAndSpawnInGame into
        /// SpawnablePowerUP2, otherwise UnSpawnablePowerUP, whose button slides on screen.
        /// </summary>
        public bool ShowOnStartOnly;
        public bool SpawnInGame = true;
        public bool PurchaseAndSpawnInGame;
        public Sprite Icon;
        public string Description;
        public int ButtonDisplayTime = 4;

        public int Price = 1000;
        public int MaxLevel = 4;
        /// <summary>
        /// Fallback seconds when the "&lt;Name&gt;Time" PlayerPrefs key is absent; ignored when
        /// LastAllGame is set.
        /// </summary>
        public int DefaultTime = 4;
        public int TimeToAdd = 1;
        /// <summary>
        /// When true, EnablePowerUP sets Timer to 9999 seconds.
        /// </summary>
        public bool LastAllGame = true;

        public bool Speed;
        public int SpeedMultiplier;
        public bool OneHitProtection;
        public bool FullProtection;
        public bool CoinMagnet;

        public bool DoubleCoins;
        public int CoinMultiplier;

        [HideInInspector]
        public float Timer;
        [HideInInspector]
        public bool Active;

        //INAPP
        public Image MenuImage;
        public Text UpgradeText;
        [SerializeField]
        public Button UpgradeButton;
        public Text UpgradeButtonText;

        //Button stuff
        [HideInInspector]
        public float ButtonY;
        [HideInInspector]
        public float ButtonTimer;

        [HideInInspector]
        public bool Used;
    }

    public PowerUPVars[] PowerUP;

    /// <summary>
    /// Seconds of running play between power-up spawn rolls.
    /// </summary>
    public float PowerUPReload = 10;
    /// <summary>
    /// Exclusive upper bound of the spawn roll; only rolls below the list length spawn, so a bound
    /// of 10 with 3 spawnable entries hits 3 rolls in 10.
    /// </summary>
    public int PowerUPChance = 10;
    [HideInInspector]
    public int PowerUPID = -1;

    [HideInInspector]
    public int[] SpawnablePowerUP;
    [HideInInspector]
    public int[] SpawnablePowerUP2;
    [HideInInspector]
    public int[] SpawnablePowerUP2Count;
    [HideInInspector]
    public int[] UnSpawnablePowerUP;

    public float BoostSpeed = 50;

    //PowerUp bool
    [HideInInspector]
    public bool SpeedON;
    [HideInInspector]
    public float NormalSpeed;

    [HideInInspector]
    public bool FullProtectionON;
    [HideInInspector]
    public bool OneHitProtectionON;

    [HideInInspector]
    public bool CoinMagnetON;
    [HideInInspector]
    public bool DoubleCoinsON;
    [HideInInspector]
    public int CoinMultiplier;

    [HideInInspector]
    public float PowerUPTimer;
    [HideInInspector]
    public GameObject[] PowerUPs;
    [HideInInspector]
    public bool CreatePowerUP;
    [HideInInspector]
    public bool NeededPowerUP;

    [System.Serializable]
    public class SpeedVars
    {
        public bool Changeable;
        [HideInInspector]
        public bool Change;
        [HideInInspector]
        public float CountDown;
        [HideInInspector]
        public float CurrentValue;

        public float ChangeValue;
        public float Default = 1;
        public float Max = 5;
        /// <summary>
        /// Seconds of unpaused running between speed steps, counted by SecondUpdate.
        /// </summary>
        public int ChangeEvery = 30;
    }

    public SpeedVars Speed;
    [HideInInspector]
    public float LastSpeed;
    [HideInInspector]
    public float PlayerSpeed;
    [HideInInspector]
    public PlayerMovement Controller;
    [HideInInspector]
    public UIManager MainMenu;

    /// <summary>
    /// Order matters: Players is filled before LoadCharacter, and Controller is set before LastX,
    /// the speed and UpLimit are set up.
    /// </summary>
    void Awake()
    {
        WavePool = new WavePoolVars[0];
        MainWaves = Wave;

        MainMenu = FindObjectOfType(typeof(UIManager)) as UIManager;

        if (MainMenu.Players.Length > 0)
        {
            Players = new GameObject[MainMenu.Players.Length];
            for (int i = 0; i < MainMenu.Players.Length; i++)
            {
                Players[i] = MainMenu.Players[i].Obj;
            }
        }

        LoadCharacter();

        for (int i = 0; i < PowerUP.Length; i++)
        {
            if (PowerUP[i].SpawnInGame)
            {
                // Tags the prefab's LevelObj with its index into PowerUP so a pickup knows which
                // power-up it is.
                PowerUP[i].Obj.GetComponent<LevelObj>().PowerUPID = i;

                List<int> SpawnablePowerUPTempArray = new List<int>(SpawnablePowerUP);
                SpawnablePowerUPTempArray.Add(i);
                SpawnablePowerUP = SpawnablePowerUPTempArray.ToArray();
            }
            else if (PowerUP[i].PurchaseAndSpawnInGame)
            {
                PowerUP[i].Obj.GetComponent<LevelObj>().PowerUPID = i;

                List<int> SpawnablePowerUPTempArray = new List<int>(SpawnablePowerUP2);
                SpawnablePowerUPTempArray.Add(i);
                SpawnablePowerUP2 = SpawnablePowerUPTempArray.ToArray();
            }
            else
            {
                List<int> UnSpawnablePowerUPTempArray = new List<int>(UnSpawnablePowerUP);
                UnSpawnablePowerUPTempArray.Add(i);
                UnSpawnablePowerUP = UnSpawnablePowerUPTempArray.ToArray();

                // Button-only power-ups start just above the top edge so Update can slide them in.
                PowerUP[i].ButtonY = Screen.height + MainMenu.Size;
            }
        }

        Speed.CurrentValue = Speed.Default;
        Speed.CountDown = Speed.ChangeEvery;

        LastSpeed = Speed.CurrentValue;

        // Speed only steps up while both Changeable and Change are set; a speed boost clears
        // Change for its duration.
        if (Speed.Changeable)
            Speed.Change = true;

        // Starts the one-second speed tick right away.
        InvokeRepeating("SecondUpdate", 0f, 1f);

        RocketTimer = RocketReload;
        PowerUPTimer = PowerUPReload;

        ItemScore = UnityEngine.Random.Range(ItemMinScore, ItemMaxScore);

        // The first wave goes StartSpace units to the right of the chosen player.
        LastX = Player.transform.position.x + StartSpace;

        if (UpLimit != null)
            if (Controller.GameControl == PlayerMovement.GameControls.RunAndJump)
            {
                Instantiate(UpLimit, new Vector3(0, Controller.MaxY, 0), Quaternion.identity);
            }

        KeyAttach = false;
    }

    /// <summary>
    /// Destroys every pooled instance and leaves an empty pool.
    /// </summary>
    public void ClearWavePool()
    {
        if (WavePool.Length > 0)
        {
            for (int i = 0; i < WavePool.Length; i++)
            {
                if (WavePool[i].Obj.Length > 0)
                    foreach (GameObject g in WavePool[i].Obj)
                    {
                        Destroy(g);
                    }
            }
        }

        WavePool = new WavePoolVars[0];
    }

    /// <summary>
    /// Rebuilds the pool with one inactive instance per wave prefab, each at its prefab's own
    /// position.
    /// </summary>
    public void LoadWavePool()
    {
        ClearWavePool();

        WavePool = new WavePoolVars[Wave.Length];

        for (int i = 0; i < WavePool.Length; i++)
        {
            WavePool[i] = new WavePoolVars();

            WavePool[i].Obj = new GameObject[1];
            WavePool[i].Obj[0] = (GameObject)Instantiate(Wave[i].Obj, Wave[i].Obj.transform.position, Quaternion.identity);
            WavePool[i].Obj[0].SetActive(false);
        }
    }

    public void LoadCharacter()
    {
        // Picks the player from the "PlayerID" PlayerPrefs key, default 0, which must be a valid
        // index into Players.
        Player = Players[PlayerPrefs.GetInt("PlayerID", 0)];
        Controller = Player.GetComponent<PlayerMovement>();
    }

    /// <summary>
    /// With Default 1, ChangeValue 0.5, Max 2 and ChangeEvery 30, speed goes to 1.5 after 30
    /// running seconds and to 2 after 60, then stops; with ChangeValue 0.7 it goes 1.7, then is
    /// clamped to 2 and the countdown stays at 0.
    /// </summary>
    void SecondUpdate()
    {
        if (Speed.CountDown > 0 && Controller.IsRunning && !Controller.IsPaused && !Controller.IsLoosing)
            Speed.CountDown -= 1;

        // The countdown holds at 0 while Change is off, so the next step comes on the first tick
        // after a boost ends.
        if (Speed.CountDown <= 0)
        {
            Speed.CountDown = 0;
            if (Speed.Change && Speed.Changeable && Speed.CurrentValue < Speed.Max)
            {
                if (Speed.CurrentValue + Speed.ChangeValue > Speed.Max)
                {
                    Speed.CurrentValue = Speed.Max;
                }
                else
                {
                    Speed.CurrentValue += Speed.ChangeValue;
                    Speed.CountDown = Speed.ChangeEvery;
                }
            }
        }
    }

    //Manage Power Ups tags
    void Update()
    {
        // Refreshed from the speed every frame, so a value set elsewhere lasts only until the next
        // frame.
        LastSpeed = Speed.CurrentValue;

        if (!Controller.IsPaused && !Controller.IsLoosing && Controller.IsRunning)
            LastX -= Time.deltaTime * LastSpeed;

        //Button stuff
        if (!Controller.IsPaused && !Controller.IsLoosing && Controller.IsRunning && !CreatePowerUP)
        {
            for (int i = 0; i < UnSpawnablePowerUP.Length; i++)
            {
                if (PowerUP[UnSpawnablePowerUP[i]].ButtonTimer > 0)
                    PowerUP[UnSpawnablePowerUP[i]].ButtonTimer -= Time.deltaTime;
                if (PowerUP[UnSpawnablePowerUP[i]].ButtonTimer < 0)
                    PowerUP[UnSpawnablePowerUP[i]].ButtonTimer = 0;

                // Start-only buttons slide in while ButtonTimer is positive and slide back out
                // once it reaches 0; other buttons slide in and stay.
                if (PowerUP[UnSpawnablePowerUP[i]].ShowOnStartOnly)
                {
                    if (PowerUP[UnSpawnablePowerUP[i]].ButtonTimer > 0 && PowerUP[UnSpawnablePowerUP[i]].ButtonY > Screen.height - MainMenu.Size)
                    {
                        PowerUP[UnSpawnablePowerUP[i]].ButtonY-= (MainMenu.Size / 20);
                        if (PowerUP[UnSpawnablePowerUP[i]].ButtonY <= Screen.height - MainMenu.Size)
                        {
                            PowerUP[UnSpawnablePowerUP[i]].ButtonY = Screen.height - MainMenu.Size;
                        }
                    }

                    if (PowerUP[UnSpawnablePowerUP[i]].ButtonTimer == 0 && Controller.IsRunning)
                    {
                        PowerUP[UnSpawnablePowerUP[i]].ButtonY += (MainMenu.Size / 20);
                        if (PowerUP[UnSpawnablePowerUP[i]].ButtonY >= Screen.height + MainMenu.Size)
                        {
                            PowerUP[UnSpawnablePowerUP[i]].ButtonY = Screen.height + MainMenu.Size;
                        }
                    }
                }
                else
                {
                    if (PowerUP[UnSpawnablePowerUP[i]].ButtonY > Screen.height - MainMenu.Size)
                    {
                        PowerUP[UnSpawnablePowerUP[i]].ButtonY -= (MainMenu.Size / 20);
                        if (PowerUP[UnSpawnablePowerUP[i]].ButtonY <= Screen.height - MainMenu.Size)
                        {
                            PowerUP[UnSpawnablePowerUP[i]].ButtonY = Screen.height - MainMenu.Size;
                        }
                    }
                }
            }
        }

        if (PowerUPTimer > 0 && !Controller.IsPaused && !Controller.IsLoosing && Controller.IsRunning && !CreatePowerUP)
            PowerUPTimer -= Time.deltaTime;

        // The daily item comes before the timer roll and resets the timer, but only while no speed
        // boost is on and the "ChallengeItems" PlayerPrefs count is below 3.
        if(Controller.Score >= ItemScore && !SpeedON && PlayerPrefs.GetInt("ChallengeItems", 0) < 3)
        {
            PowerUPTimer = PowerUPReload;

            CreatePowerUP = true;
            CreateDailyItem = true;

            // The next threshold is measured from the old one: 200 with bounds 100 and 300 gives
            // 300 to 499.
            ItemScore = UnityEngine.Random.Range(ItemScore + ItemMinScore, ItemScore + ItemMaxScore);
        }
        else if (PowerUPTimer < 0)
        {
            PowerUPTimer = PowerUPReload;
            int PowerUPSpawnChance = UnityEngine.Random.Range(0, PowerUPChance);
            // A roll of 1 draws from the free spawnable group and 0 from the purchased group; both
            // tests reuse the same chance roll.
            int PowerUPSpawnType = UnityEngine.Random.Range(0, 2);

            if (PowerUPSpawnChance < SpawnablePowerUP.Length && PowerUPSpawnType != 0)
            {
                // Half the time, until used once, the index stored under "NeededPowerUP" is
                // spawned instead of the rolled one.
                if (UnityEngine.Random.Range(0, 2) == 0 && PlayerPrefs.GetInt("NeededPowerUP", -1) != -1 && !NeededPowerUP)
                {
                    CreatePowerUP = true;
                    PowerUPID = PlayerPrefs.GetInt("NeededPowerUP", -1);
                    NeededPowerUP = true;
                }
                else
                {
                    CreatePowerUP = true;
                    PowerUPID = SpawnablePowerUP[PowerUPSpawnChance];
                }
            }
            if (PowerUPSpawnChance < SpawnablePowerUP2.Length && PowerUPSpawnType == 0)
            {
                if (UnityEngine.Random.Range(0, 2) == 0 && PlayerPrefs.GetInt("NeededPowerUP", -1) != -1 && !NeededPowerUP)
                {
                    CreatePowerUP = true;
                    PowerUPID = PlayerPrefs.GetInt("NeededPowerUP", -1);
                    NeededPowerUP = true;
                }
                else if (PlayerPrefs.GetInt(PowerUP[SpawnablePowerUP2[PowerUPSpawnChance]].Name + "Amount", 0) > 0)
                {
                    CreatePowerUP = true;
                    PowerUPID = SpawnablePowerUP2[PowerUPSpawnChance];
                    PlayerPrefs.SetInt(PowerUP[SpawnablePowerUP2[PowerUPSpawnChance]].Name + "Amount", PlayerPrefs.GetInt(PowerUP[SpawnablePowerUP2[PowerUPSpawnChance]].Name + "Amount", 0) - 1);
                }    
            }
        }

        for (int i = 0; i < PowerUP.Length; i++)
        {
            if (PowerUP[i].Timer > 0 && !Controller.IsPaused)
            {
                PowerUP[i].Timer -= Time.deltaTime;
            }
            else if (PowerUP[i].Timer < 0 && !Controller.IsPaused)
            {
                PowerUP[i].Timer = 0;
                PowerUP[i].Active = false;

                // When an effect ends, the flags EnablePowerUP set are cleared and, unless the
                // player is going down, losing, lost or paused, Controller.Protection is set to 3.
                if (PowerUP[i].Speed)
                {
                    SpeedON = false;

                    Speed.CurrentValue = NormalSpeed;
                    LastSpeed = Speed.CurrentValue;
                    Speed.Change = true;

                    if (Controller.HeadStartFlame != null)
                        Controller.HeadStartFlame.active = false;

                    if (!Controller.GoingDown && !Controller.IsPaused && !Controller.IsLoosing && !Controller.Lost)
                        Controller.Protection = 3;
                }
                if (PowerUP[i].OneHitProtection)
                {
                    if (Controller.Bubble != null)
                        Controller.Bubble.active = false;
                    OneHitProtectionON = false;

                    if (!Controller.GoingDown && !Controller.IsPaused && !Controller.IsLoosing && !Controller.Lost)
                        Controller.Protection = 3;
                }
                if (PowerUP[i].FullProtection)
                {
                    if (Controller.Bubble != null)
                        Controller.Bubble.active = false;
                    FullProtectionON = false;

                    if (!Controller.GoingDown && !Controller.IsPaused && !Controller.IsLoosing && !Controller.Lost)
                        Controller.Protection = 3;
                }
                if (PowerUP[i].CoinMagnet)
                {
                    CoinMagnetON = false;
                }
                if (PowerUP[i].DoubleCoins)
                {
                    DoubleCoinsON = false;
                    CoinMultiplier = 0;
                }
            }
        }

        // Counts down only during unpaused running and is rearmed to RocketReload once it passes
        // zero.
        if (RocketTimer > 0 && !Controller.IsPaused && !Controller.IsLoosing && Controller.IsRunning)
            RocketTimer -= Time.deltaTime;

        if (RocketTimer < 0 && !Controller.IsPaused && !Controller.IsLoosing && Controller.IsRunning)
        {
            RocketTimer = RocketReload;
            int RocketSpawnChance = UnityEngine.Random.Range(0, RocketChance);
            if (RocketSpawnChance == 0)
            {
            }
        }

        // A new wave is placed once the scrolling LastX comes within WaveSpace of the player.
        if (LastX < Player.transform.position.x + WaveSpace && Controller.IsRunning)
        {
            // The request is read before this placement so the spawn points of this wave can take
            // it.
            bool CanCreatePowerUP = CreatePowerUP;

            LastSpeed = Speed.CurrentValue;

            int ID = 0;
            float MaxDist = 0;
            float MaxBackDist = 0;

            // Never repeats the last wave when there are several: with 5 waves and LastWave 2, it
            // picks 3 or 4 half the time, otherwise 0 or 1.
            if (Wave.Length == 1 || LastWave == -1)
            {
                ID = 0;
            }
            else if (LastWave == 0)
            {
                ID = UnityEngine.Random.Range(1, Wave.Length);
            }
            else if (LastWave == Wave.Length - 1)
            {
                ID = UnityEngine.Random.Range(0, Wave.Length - 1);
            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    ID = (UnityEngine.Random.Range(LastWave + 1, Wave.Length));
                }
                else
                {
                    ID = UnityEngine.Random.Range(0, LastWave);
                }
            }
            LastWave = ID;

            GameObject SelectedObj = null;
            int SelectedPool = 0;
            bool Selected = false;

            for (int i = 0; i < WavePool[ID].Obj.Length; i++)
            {
                if (!Selected)
                {
                    // An instance that is still active but whose children are all inactive is
                    // switched off so it can be reused.
                    if (WavePool[ID].Obj[i].gameObject.active && WavePool[ID].Obj[i].gameObject.GetComponent<WaveSettings>().AreAllChildrenObjsInActive())
                    {
                        WavePool[ID].Obj[i].gameObject.SetActive(false);
                    }
                    if (!WavePool[ID].Obj[i].gameObject.active)
                    {
                        SelectedPool = i;
                        Selected = true;

                        SelectedObj = WavePool[ID].Obj[SelectedPool];
                        SelectedObj.transform.position = new Vector3(LastX, Wave[ID].Obj.GetComponent<WaveSettings>().PosY, 0);

                        SelectedObj.SetActive(true);

                        // Reused instances put LevelObj and PowerUPSpawn children back at their
                        // stored DefaultPosition.
                        Transform[] children = SelectedObj.GetComponentsInChildren<Transform>(true);
                        foreach (Transform child in children)
                        {
                            if (child.gameObject.GetComponent<LevelObj>() != null)
                            {
                                child.transform.position = child.gameObject.GetComponent<LevelObj>().DefaultPosition;
                            }
                            if (child.gameObject.GetComponent<PowerUPSpawn>() != null)
                            {
                                child.transform.position = child.gameObject.GetComponent<PowerUPSpawn>().DefaultPosition;

                                List<GameObject> TempPowerUPs = new List<GameObject>(PowerUPs);
                                TempPowerUPs.Add(child.gameObject);
                                PowerUPs = TempPowerUPs.ToArray();
                            }
                        }
                    }
                }
            }

            //No enabled, then instantiate 
            if (!Selected)
            {
                // No free instance, so a new one is added to this wave's pool.
                SelectedPool = WavePool[ID].Obj.Length;
                SelectedObj = (GameObject)Instantiate(Wave[ID].Obj, Wave[ID].Obj.transform.position, Quaternion.identity);

                List<GameObject> TempPool = new List<GameObject>(WavePool[ID].Obj);
                TempPool.Add(SelectedObj);
                WavePool[ID].Obj = TempPool.ToArray();

                SelectedObj.SetActive(true);
                SelectedObj.transform.position = new Vector3(LastX, Wave[ID].Obj.GetComponent<WaveSettings>().PosY, 0);
            }

            Transform[] children1 = SelectedObj.GetComponentsInChildren<Transform>(true);
            SelectedObj.gameObject.SetActive(true);

            foreach (Transform child in children1)
            {
                // Every child, renderer and collider is turned back on, since pickups and hits may
                // have switched them off.
                child.gameObject.SetActive(true);

                if (child.gameObject.GetComponent<SpriteRenderer>() != null)
                    child.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                if (child.gameObject.GetComponent<Collider2D>() != null)
                    child.gameObject.GetComponent<Collider2D>().enabled = true;

                // Keeps the x of the last child visited that lies left of LastX; with LastX 50 and
                // that child at 46, LastX becomes 54 and the wave shifts right by 4.
                if (child.position.x < LastX)
                {
                    MaxBackDist = child.position.x;
                }
            }
            if (MaxBackDist != 0)
            {
                LastX = LastX + (LastX - MaxBackDist);
                SelectedObj.transform.position = new Vector3(LastX, SelectedObj.transform.position.y, SelectedObj.transform.position.z);
            }

            // MaxDist becomes the largest x of LevelObj or PowerUPSpawn children; it starts at 0,
            // so a wave lying wholly left of 0 leaves it at 0.
            foreach (Transform child in children1)
            {
                if (child.gameObject.GetComponent<LevelObj>() != null)
                {
                    if (child.position.x > MaxDist)
                        MaxDist = child.position.x;
                }
                else if (child.gameObject.GetComponent<PowerUPSpawn>() != null)
                {
                    if (child.position.x > MaxDist)
                        MaxDist = child.position.x;
                    List<GameObject> TempPowerUPs = new List<GameObject>(PowerUPs);
                    TempPowerUPs.Add(child.gameObject);
                    PowerUPs = TempPowerUPs.ToArray();
                }
            }

            // The power-up or daily item is placed at a random spawn point of this wave.
            if (CanCreatePowerUP && PowerUPs.Length > 0)
            {
                int ChancetoSpawnPowerUP = UnityEngine.Random.Range(0, PowerUPs.Length);
                GameObject CreatedPowerUP = null;

                if (!CreateDailyItem)
                {
                    // An entry with no prefab drops the request without spawning anything.
                    if (PowerUP[PowerUPID].Obj != null)
                    {
                        CreatedPowerUP = (GameObject)Instantiate(PowerUP[PowerUPID].Obj, PowerUPs[ChancetoSpawnPowerUP].transform.position, Quaternion.identity);

                        CreatePowerUP = false;
                        CreatedPowerUP.gameObject.GetComponent<LevelObj>().PowerUPID = PowerUPID;
                    }
                    else
                    {
                        CreatePowerUP = false;
                    }
                }
                else
                {
                    CreatedPowerUP = (GameObject)Instantiate(DailyItem, PowerUPs[ChancetoSpawnPowerUP].transform.position, Quaternion.identity);

                    CreateDailyItem = false;
                    CreatePowerUP = false;
                }
            }
            
            // Spawn points are hidden after the roll whether or not anything was placed.
            foreach(GameObject PBox in PowerUPs)
            {
                PBox.gameObject.SetActive(false);
            }

            PowerUPs = new GameObject[0];

            PlayerMovement CoinController = FindObjectOfType<PlayerMovement>();

            // The 15, 30 and 45 coin markers each appear once per level, at the far edge of this
            // wave, at y -8.4 and z -5.
            if(CoinController.Coins>= 15 && !bShowper25)
            {
                bShowper25 = true;

                GameObject per25Tmp;

                per25Tmp = (GameObject)Instantiate(per25, per25.transform.position, Quaternion.identity);
                per25Tmp.transform.position = new Vector3(MaxDist, -8.4f, -5);
            }

            if (CoinController.Coins >= 30 && !bShowper50)
            {
                bShowper50 = true;

                GameObject per50Tmp;

                per50Tmp = (GameObject)Instantiate(per50, per50.transform.position, Quaternion.identity);
                per50Tmp.transform.position = new Vector3(MaxDist, -8.4f, -5);
            }

            if (CoinController.Coins >= 45 && !bShowper75)
            {
                bShowper75 = true;

                GameObject per75Tmp;

                per75Tmp = (GameObject)Instantiate(per75, per75.transform.position, Quaternion.identity);
                per75Tmp.transform.position = new Vector3(MaxDist, -8.4f, -5);
            }

            //Key Object           
            
            if (KeyObj != null)
                if (KeyObj.transform.position.x < -20 && !KeyAttach)
                {
                    // A key that drifts past x = -20 without being attached is destroyed, ends the
                    // objective and adds 50 to Controller.targetCoins.
                    isKey = false;
                    Condition = false;
                    Controller.targetCoins += 50;
                    Destroy(KeyObj);

                }

            // With Condition set, the first step spawns a key; once KeyAttach is set, a door is
            // placed once instead.
            if (Condition)
            {
                if (Controller.IsRunning)
                {
                    if (KeyAttach)
                    {   
                        Debug.Log("GameEnd");
                        if (DoorObject != null && !isDoor)
                        {
                            Debug.Log("Door Generated!!!, x=" + MaxDist + 40);

                            GameObject DoorTmp;
                            

                            DoorTmp = (GameObject)Instantiate(DoorObject, DoorObject.transform.position, Quaternion.identity);
                            DoorTmp.SetActive(true);


                            // Finds the first active object named "Light" in the scene and hides
                            // it.
                            Doorlight = GameObject.Find("Light");
                            Doorlight.SetActive(false);

                            DoorTmp.transform.position = new Vector3(MaxDist - 35, DoorObject.transform.position.y, 0);

                            // Fixes the scroll speed at 10 and hides every pooled wave so the door
                            // stands alone.
                            Speed.CurrentValue = 10;

                            if (WavePool.Length > 0)
                            {
                                for (int i = 0; i < WavePool.Length; i++)
                                {
                                    if (WavePool[i].Obj.Length > 0)
                                        foreach (GameObject g in WavePool[i].Obj)
                                        {
                                            g.SetActive(false);
                                        }
                                }
                            }
                            isDoor = true;

                        }
                    }
                    else if (KeyObject != null && !isKey)
                    {
                        Debug.Log("KeyObject Generated!!!, x=" + MaxDist + 20);

                        KeyObj = (GameObject)Instantiate(KeyObject, KeyObject.transform.position, Quaternion.identity);
                        KeyObj.SetActive(true);

                        // The key goes 20 units past the far edge of the wave just placed.
                        KeyObj.transform.position = new Vector3(MaxDist + 20, KeyObject.transform.position.y, 0);

                        isKey = true;

                    }
                }
            }

            // The next wave starts WaveSpace units past the far edge of this one.
            LastX = MaxDist + WaveSpace;
        }

    }

    //Used for inapps with required powerups
    public int GetPowerUPID(string Name)
    {
        // Returns the first index whose Name matches, or -1 if none does.
        for (int a = 0; a < PowerUP.Length; a++)
        {
            if(Name == PowerUP[a].Name)
            {
                return a;
            }
        }
        return -1;
    }

    //Reset Missions
    public void ResetPowerUPMissions()
    {
        // Sets each power-up's "MissionUse<Name>" PlayerPrefs counter to 0.
        for (int a = 0; a < PowerUP.Length; a++)
        {
            PlayerPrefs.SetInt("MissionUse" + PowerUP[a].Name, 0);
        }
    }

    //Enable PowerUp Speed Etc
    public void EnablePowerUP(int ID)
    {
        // Several effect flags on one entry all apply; each is undone by Update when Timer goes
        // below zero.
        if (PowerUP[ID].Speed)
        {
            // Saved only on the first boost, so overlapping boosts still restore the pre-boost
            // speed; speed 2 with multiplier 3 becomes 6 and NormalSpeed stays 2.
            if(!SpeedON)
                NormalSpeed = Speed.CurrentValue;

            SpeedON = true;

            Speed.Change = false;
            Speed.CurrentValue = Speed.CurrentValue * PowerUP[ID].SpeedMultiplier;
            // Update replaces LastSpeed with Speed.CurrentValue at the start of the next frame.
            LastSpeed = Speed.CurrentValue * PowerUP[ID].SpeedMultiplier;

            // Sets Protection to 0 and turns the player's sprite back on.
            Controller.Protection = 0; Controller.gameObject.GetComponent<SpriteRenderer>().enabled = true;

            if (Controller.HeadStartFlame != null)
                Controller.HeadStartFlame.active = true;
        }
        if (PowerUP[ID].OneHitProtection)
        {
            OneHitProtectionON = true;
            Controller.Protection = 0; Controller.gameObject.GetComponent<SpriteRenderer>().enabled = true;

            // The bubble is only shown when no speed boost is on.
            if (Controller.Bubble != null && !SpeedON)
                Controller.Bubble.active = true;
        }
        if (PowerUP[ID].FullProtection)
        {
            FullProtectionON = true;
            Controller.Protection = 0; Controller.gameObject.GetComponent<SpriteRenderer>().enabled = true;

            if (Controller.Bubble != null && !SpeedON)
                Controller.Bubble.active = true;
        }
        if (PowerUP[ID].CoinMagnet)
        {
            CoinMagnetON = true;
        }
        if (PowerUP[ID].DoubleCoins)
        {
            DoubleCoinsON = true;
            CoinMultiplier = PowerUP[ID].CoinMultiplier;
        }
        // Duration comes from the "<Name>Time" PlayerPrefs key, defaulting to DefaultTime seconds.
        if (!PowerUP[ID].LastAllGame)
        {
            PowerUP[ID].Timer = PlayerPrefs.GetInt(PowerUP[ID].Name + "Time", PowerUP[ID].DefaultTime);
        }
        else
        {
            PowerUP[ID].Timer = 9999;
        }

        PowerUP[ID].Active = true;
    }

    /// <summary>
    /// Set when a key or a door has been placed, so each is placed only once.
    /// </summary>
    bool isKey;
    bool isDoor;
    public float KeyAppearTime;
    public GameObject KeyObject;
    public GameObject DoorObject;

    /// <summary>
    /// Turns on the key-and-door objective that runs during wave placement.
    /// </summary>
    public bool Condition;

    public GameObject Doorlight;

    public GameObject per25;
    public GameObject per50;
    public GameObject per75;

    /// <summary>
    /// Set once each coin marker has been placed.
    /// </summary>
    bool bShowper25 = false;
    bool bShowper50 = false;
    bool bShowper75 = false;

    /// <summary>
    /// Reset to false in Awake; while false, a key past x = -20 is destroyed.
    /// </summary>
    public bool KeyAttach = false;
    /// <summary>
    /// The key instance currently in the level, if any.
    /// </summary>
    GameObject KeyObj;
}
