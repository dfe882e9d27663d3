/*
 * Runs an endless upward climb by recycling fixed pools of platforms, fruits, acorns, birds and
 * protections, which Awake instantiates once and which are later only toggled active or inactive.
 * Each frame, Update keeps calling generateLevel to place pieces step by step above
 * m_platformCurrentHeight until that height passes MxGlobalVar.platformLimit. When the player
 * rises past m_playerMaxHeight, or falls in FixedUpdate, adjustHeight shifts the player, every
 * active piece, the castle and the background by the same amount, and deactivates pieces that drop
 * below -platformLimit. Spawn odds ramp with elapsed play time through linearEasing, and several
 * gates read the shared MxGlobalVar.totalPlatform counter. Awake must build the pools before Start
 * calls InitGame, which loops over them.
 */
using UnityEngine;

public class MxGameManager : MonoBehaviour
{
	private GameObject []m_platforms;
	/// <summary>
	/// Parallel to m_platforms by index, so SetType can be called without a GetComponent lookup for
	/// each spawn.
	/// </summary>
	private MxPlatform []m_platformsComponent;
	private GameObject m_platformPrefab;

	private GameObject []m_acorns;
	private GameObject m_acornPrefab;

	private GameObject []m_fruits;
	private MxFruit []m_fruitsComponent;
	private GameObject m_fruitPrefab;
	/// <summary>
	/// Value of MxGlobalVar.totalPlatform at which the next fruit run may spawn; it starts at 35
	/// and is then moved 50 past the count at each run.
	/// </summary>
	private int m_fruitGenerateGap;
	private int m_fruitGenerateCount;

	private GameObject []m_birds;
	private GameObject m_birdPrefab;

	private GameObject []m_protections;
	private GameObject m_protectionPrefab;

	private Transform m_playerTransform;
	private MxPlayerController m_playerController;

	/// <summary>
	/// Highest player y before the world scrolls instead; Awake scales it by aspect ratio, e.g. 50
	/// * 1.778 = 88.9.
	/// </summary>
	private float m_playerMaxHeight = 50;

	/// <summary>
	/// Y of the last placed piece; generators add a step to it, and adjustHeight subtracts each
	/// scroll so it stays in the same space as the pieces.
	/// </summary>
	float m_platformCurrentHeight;

	private MxMoveBackground m_bgLoopComponent;

	/// <summary>
	/// Seconds of unpaused, alive play; it is the t argument of every linearEasing call.
	/// </summary>
	private float m_currentTime;

	/// <summary>
	/// Each pair is (chance at time 0, chance after 240 s) for platform types 1, 2 and 3; type 0
	/// takes whatever probability is left.
	/// </summary>
	private Vector2[] m_platformsChance =
	{
		new Vector2(0.1f, 0.47f),
		new Vector2(0.2f, 0.01f),
		new Vector2(0.1f, 0.5f),
	};
	/// <summary>
	/// Acorn, bird and protection odds use the same (start, end) form; acorn and protection odds
	/// fall over time, bird odds rise.
	/// </summary>
	private Vector2 m_acornChance = new Vector2(0.1f, 0.01f);
	private Vector2 m_birdChance = new Vector2(0.001f, 0.25f);
	private Vector2 m_protectionChance = new Vector2(1, 0.25f);
	private MxGameUI m_gameUI;

	public GameObject m_castle;
	private Transform m_castleTransform;
	/// <summary>
	/// False until the first fruit run of a game; generateFruit reads it to pick the run's pattern.
	/// </summary>
	private bool showKey = false;

	public void Awake()
	{
		m_playerTransform = GameObject.FindWithTag("Player").transform;
		m_playerController = (MxPlayerController)GameObject.FindWithTag("Player").GetComponent(typeof(MxPlayerController));
		m_platformPrefab = Resources.Load<GameObject>("Prefabs/Platform");
		cachePlatforms(30);
		m_acornPrefab = Resources.Load<GameObject>("Prefabs/Acorn");
		cacheAcorns(0);
		m_fruitPrefab = Resources.Load<GameObject>("Prefabs/Fruit");
		cacheFruits(40);
		m_birdPrefab = Resources.Load<GameObject>("Prefabs/Bird");
		cacheBirds(3);
		m_protectionPrefab = Resources.Load<GameObject>("Prefabs/Protection");
		cacheProtections(1);
		m_gameUI = (MxGameUI)GameObject.Find("/MainScript").GetComponent(typeof(MxGameUI));
		m_bgLoopComponent = (MxMoveBackground)GameObject.FindWithTag("Backgroundloop").GetComponent(typeof(MxMoveBackground));

		// Height over width rounded to three decimals, e.g. 1920 / 1080 = 1.7777 gives 1778 *
		// 0.001 = 1.778.
		MxGlobalVar.aspectRatio = Mathf.Round(Screen.height * 1f / Screen.width * 1000) * 0.001f;
		// Scales 883 by the ratio: 1.778 gives 883, while 2.0 gives round(993.25) = 993.
		MxGlobalVar.platformLimit = Mathf.Round(MxGlobalVar.aspectRatio / 1.778f * 883);
		m_playerMaxHeight *= MxGlobalVar.aspectRatio;
		m_castleTransform = m_castle.GetComponent<Transform>();

		// The flag lives on MxGlobalVar rather than on this component, so a later manager instance
		// skips reloading the clips once it is set.
		if( MxGlobalVar.isSoundLoad == false )
		{
			MxGlobalVar.isSoundLoad = true;
			MxAudioManager.Load( new string[]
			{
				"bgma",
				"button",
				"gameOver",
				"gameClear",
				"specialJump"
			} );
			MxAudioManager.Load( new string[]
			{
				"platform0",
				"platform1",
				"platform2",
				"acorn",
				"bird",
				"protection"
			} );
			MxAudioManager.Load( new string[]
			{
				"fruit1",
				"fruit2",
				"fruit3",
				"fruit4",
				"fruit5",
				"fruit6",
				"fruit7"
			} );
		}
		MxAudioManager.SetMusicVolume( 0.1f );
	}
    
    public void Start()
    {
		MxAudioManager.PlayMusic( "bgma" );
	    InitGame();
    }

	public void InitGame()
	{
		// Starting generation height, e.g. -300 * 1.778 = -533.4; later pieces stack upward from
		// here.
		m_platformCurrentHeight = -300 * MxGlobalVar.aspectRatio;
		MxGlobalVar.currentScore = 0;
		MxGlobalVar.behindScore = 0;
	    MxGlobalVar.totalPlatform = 0;
	    m_fruitGenerateGap = 35;
	    m_fruitGenerateCount = 0;
	    m_currentTime = 0;
		showKey = false;

		int i = 0;

		// All pools are cleared first so a restart reuses the same objects instead of creating new
		// ones.
		for ( i = 0; i < m_platforms.Length; i++)
		{
			if (m_platforms[i].activeSelf == true)
			{
				m_platforms[i].SetActive(false);
			}
		}

	    for ( i = 0; i < m_fruits.Length; i++)
	    {
		    if (m_fruits[i].activeSelf == true)
		    {
			    m_fruits[i].SetActive(false);
		    }
	    }

	    for ( i = 0; i < m_acorns.Length; i++)
	    {
		    if (m_acorns[i].activeSelf == true)
		    {
			    m_acorns[i].SetActive(false);
		    }
	    }

	    for ( i = 0; i < m_birds.Length; i++)
	    {
		    if (m_birds[i].activeSelf == true)
		    {
			    m_birds[i].SetActive(false);
		    }
	    }

	    for ( i = 0; i < m_protections.Length; i++)
	    {
		    if (m_protections[i].activeSelf == true)
		    {
			    m_protections[i].SetActive(false);
		    }
	    }

		// Each pass takes the first inactive platform; x = j * 130 - 330 gives -330, -200, -70,
		// 60, 190 and 320, all at the starting height, which is not advanced.
		for (int j = 0; j < 6; j++)
		{
		    for (i = 0; i < m_platforms.Length; i++)
		    {
			    if ( m_platforms[ i ].activeSelf == false )
			    {
				    Vector3 position = m_platforms[ i ].transform.position;
				    position.x = j * 130 - 330;
				    m_platforms[ i ].transform.position = position;
				
				    position = m_platforms[ i ].transform.position;
				    
				    position.y = m_platformCurrentHeight;
				    m_platforms[ i ].transform.position = position;

				    m_platformsComponent[ i ].SetType(0);
				    m_platforms[ i ].SetActive(true);
				    break;
			    }
		    }
		}
	}

// I expect from the start, that there are 6 platforms on the screen (far left, far right and 4 between)
// I also require that platform type on the start is 0 so that player can bounce up from it.

	public void Update()
    {
	    if (MxGlobalVar.isPause == false&& m_playerController.isDead == false)
	    {
	    
		    m_currentTime += Time.deltaTime;
		
				// The overshoot is removed from everything and added to the score, so the player
				// stays at the cap, e.g. y 95 against 88.9 shifts by 6.1.
				if (m_playerTransform.position.y > m_playerMaxHeight)
				{
		            float moveFloat = m_playerTransform.position.y - m_playerMaxHeight;
			        adjustHeight( moveFloat  );
				    m_gameUI.UpdateScore(moveFloat);
				}
			
				// Each piece that generateLevel places raises m_platformCurrentHeight by its step,
				// and that rise is what lets this loop end.
				while (MxGlobalVar.platformLimit > m_platformCurrentHeight) {
		       
					generateLevel ();
				}
	        
	    }
    }

	public void FixedUpdate()
	{
		if (MxGlobalVar.isPause == false&& m_playerController.isDead == false)
		{
			// While falling, the world is shifted by a negative amount, e.g. velocity.y -100 gives
			// -1.2 per physics step, which lifts every piece and the player by 1.2; the same
			// negative value goes to UpdateScore.
			if(m_playerTransform.GetComponent<Rigidbody>().velocity.y  < 0 )
				{

					adjustHeight( m_playerTransform.GetComponent<Rigidbody>().velocity.y * 0.012f );
					m_gameUI.UpdateScore( m_playerTransform.GetComponent<Rigidbody>().velocity.y * 0.012f );
				}
		}
	}
    
    /// <summary>
    /// Pooled platforms start inactive at z 10; fruits, acorns and protections use z 9 and birds z
    /// 8.
    /// </summary>
    public void cachePlatforms(int num)
    {
	    m_platforms = new GameObject[num];
	    m_platformsComponent = new MxPlatform[num];
	    int i = 0;
	    
	    for( i = 0; i < num; i++)
	    {
		    m_platforms[i] = Instantiate(m_platformPrefab, new Vector3(0, 0, 10), Quaternion.identity) as GameObject;
		    m_platforms[i].SetActive(false);
		    m_platformsComponent[i] = m_platforms[i].GetComponent<MxPlatform>();
	    }
    }
    
    public void cacheFruits(int num)
    {
	    m_fruits = new GameObject[num];
	    m_fruitsComponent = new MxFruit[num];
	    int i = 0;
	    for( i = 0; i < num; i++)
	    {
		    m_fruits[i] = Instantiate(m_fruitPrefab, new Vector3(0, 0, 9), Quaternion.identity) as GameObject;
		    m_fruits[i].SetActive(false);
		    m_fruitsComponent[i] = m_fruits[i].GetComponent<MxFruit>();
	    }
    }
    
    /// <summary>
    /// A count of zero, as Awake passes, yields an empty array, so the loops over acorns do
    /// nothing.
    /// </summary>
    public void cacheAcorns(int num)
    {
	    m_acorns = new GameObject[num];
	    int i = 0;
	    for( i = 0; i < num; i++)
	    {
		    m_acorns[i] = Instantiate(m_acornPrefab, new Vector3(0, 0, 9), Quaternion.identity) as GameObject;
		    m_acorns[i].SetActive(false);
	    }
    }
    
    public void cacheProtections(int num)
    {
	    m_protections = new GameObject[num];
	    int i = 0;
	    for( i = 0; i < num; i++)
	    {
		    m_protections[i] = Instantiate(m_protectionPrefab, new Vector3(0, 0, 9), Quaternion.identity) as GameObject;
		    m_protections[i].SetActive(false);
	    }
    }
    
    public void cacheBirds(int num)
    {
	    m_birds = new GameObject[num];
	    int i = 0;
	    for( i = 0; i < num; i++)
	    {
		    m_birds[i] = Instantiate(m_birdPrefab, new Vector3(0, 0, 8), Quaternion.identity) as GameObject;
		    m_birds[i].SetActive(false);
	    }
    }

    public int generatePlatformType()
    {
	    //prevent edit
	    if (MxGlobalVar.totalPlatform < 30)
	    {
		    // For the first 30 platforms only types 2 (20%) and 0 (80%) appear.
		    return Random.value < m_platformsChance[1].x ? 2 : 0;
	    }
	    else
	    {
		    float[] chance = new float[3];
		    for (int i = 0; i < chance.Length; ++i) {
			    // Odds are made cumulative: at t = 0 the bounds are 0.1, 0.3, 0.4, so type 0 gets
			    // 60%; from t = 240 they are 0.47, 0.48, 0.98, leaving type 0 2%.
			    chance [i] = linearEasing (m_currentTime, 
				    m_platformsChance [i].x, 
				    m_platformsChance [i].y - m_platformsChance [i].x, 
				    240);
    
			    if (i > 0) {
				    chance [i] += chance [i - 1];
			    }
		    }
    
		    float val = Random.value;
		    return (val < chance [0]) ? 1 : ((val < chance [1]) ? 2 : ((val < chance [2]) ? 3 : 0));
	    }
    }

    public Vector2 generatePosition()
    {
	    // Random.Range(0, 31) gives a column from 0 to 30, so x runs from -330 to 330 in steps of
	    // 22; y is a height step added to m_platformCurrentHeight, not an absolute y.
	    return new Vector2(Random.Range(0, 31) * 22 - 330, 85 * MxGlobalVar.aspectRatio);
    }

    public void generateLevel()
    {
	    //prevent edit
	    Vector2 point = generatePosition();
	    
			// A fruit run takes priority, and || skips the bird when fruit placed; either one
			// replaces the platform and acorn for this call.
			if (generateFruit(point) == true || generateBird(point) == true) {
				return;
			}
			generatePlatform(point);
			generateAcorn(point);
    }
    
    public void generatePlatform(Vector2 _position)
    {
	    int i = 0;
	    for ( i = 0; i < m_platforms.Length; i++)
	    {
		    if ( m_platforms[ i ].activeSelf == false )
		    {
			    // Height advances only when a free slot exists; with every platform active,
			    // nothing is placed.
			    m_platformCurrentHeight += _position.y;
			    Vector3 position = m_platforms[ i ].transform.position;
			    position.x = _position.x;
			    m_platforms[ i ].transform.position = position;
			    position = m_platforms[ i ].transform.position;
			    
			    position.y = m_platformCurrentHeight;
			    m_platforms[ i ].transform.position = position;
			    
			    m_platformsComponent[ i ].SetType( generatePlatformType() );
			    m_platforms[ i ].SetActive(true);
			    break;
		    }
	    }
	    
	    // totalPlatform, which gates the type table, acorns, fruits and birds, only counts while
	    // not flying.
	    if (MxGlobalVar.isFlying == false)
	    {
		    MxGlobalVar.totalPlatform++;
	    }
    }
    
    public void generateAcorn(Vector2 _position)
    {
	    //prevent edit
	    if (MxGlobalVar.isFlying == false && MxGlobalVar.totalPlatform >= 15)
	    {
		  // After 15 platforms, acorn odds fall from 0.1 to 0.01 over 180 s, e.g. 0.055 at t = 90;
		  // the acorn sits 36 * aspect above the current height at the platform's x.
		  if( Random.value < linearEasing(m_currentTime, m_acornChance.x, m_acornChance.y - m_acornChance.x, 180) )
	     {
		    int i = 0;
		    for ( i = 0; i < m_acorns.Length; i++)
		     {
			    if ( m_acorns[ i ].activeSelf == false )
			    {
				    Vector3 position = m_acorns[ i ].transform.position;
				    position.x = _position.x;
				    m_acorns[ i ].transform.position = position;
				
				    position = m_acorns[ i ].transform.position;
				    position.y = m_platformCurrentHeight + 36 * MxGlobalVar.aspectRatio;
				
				    m_acorns[ i ].transform.position = position;
				    m_acorns[ i ].SetActive(true);
				    break;
			    }
		    }
		  }
	    }
    }
    
    public bool generateFruit(Vector2 _position)
    {
	    //prevent edit
	    if (MxGlobalVar.isFlying == false 
	        && MxGlobalVar.totalPlatform >= m_fruitGenerateGap)
	    {
		    // E.g. a run at totalPlatform 35 sets the next gap to 85.
		    m_fruitGenerateGap = MxGlobalVar.totalPlatform + 50;
		    m_fruitGenerateCount++;
		    
		    int i = 0, j = 0;


		    if (m_fruitGenerateCount <= 3)
		    {
			    j = Random.Range(0, 2);
		    }
		    else
		    {
			    j = 2;
		    }
		    // The pattern is taken from showKey: 1 for the first run after InitGame, 2 for each
		    // later run.
		    if( showKey == true )
			    j = 2;
		    else
			    j = 1;

		    showKey = true;
		    Vector3 position;
		    
		    int fruitType = Random.Range(0, 6);		    
		    switch ( j )
		    {
			    case (0) : // linearHorizontal
			    {

				    int linearHorizontalValue = Random.Range(3, 6);
				    
				    for ( i = 0; i < m_fruits.Length; i++)
				    {
					    if (m_fruits[i].activeSelf == false)
					    {

						    if (i >= linearHorizontalValue && i < m_fruits.Length - 3)
						    {
							    // Converts x to its column, (x + 330) / 22, shifts it 5 to 25
							    // columns with wraparound over 31, and converts back; e.g. x -330
							    // plus 10 columns gives -110.
							    _position.x = (((_position.x + 330) / 22 + Random.Range(5, 26)) % 31) * 22 - 330;
							    linearHorizontalValue += Random.Range(3, 6);
						    }

						    m_platformCurrentHeight += _position.y;
						    position = m_fruits[i].transform.position;
						    position.x = _position.x;
						    m_fruits[i].transform.position = position;
				
						    position = m_fruits[i].transform.position;
						    position.y = m_platformCurrentHeight;
						    m_fruits[i].transform.position = position;

						    m_fruitsComponent[i].SetType(fruitType + i);
						    m_fruits[i].SetActive(true);
					    }
				    }
				    break;
			    }
			    case (1) : // linearHorizontal
			    {
				    // Zigzag: each fruit after the first moves 44 sideways and reverses at the
				    // ±330 edges; e.g. x 308 going right clamps to 330, then the next one flips to
				    // 286.
				    bool leftFlag = Random.value > 0.5f;
				    for ( i = 0; i < m_fruits.Length; i++)
				    {
					    if (m_fruits[i].activeSelf == false)
					    {
						    if (i > 0)
						    {
							    if (leftFlag == true && _position.x <= -330)
							    {
								    leftFlag = false;
							    }
							    else if (leftFlag == false && _position.x >= 330)
							    {
								    leftFlag = true;
							    }
							    if (leftFlag == true)
							    {
								    _position.x -= 44;
							    }
							    else
							    {
								    _position.x += 44;
							    }
							    _position.x = Mathf.Clamp(_position.x, -330, 330);
						    }
						    
						    // Each inactive fruit slot is placed one step above the previous, so a
						    // run can use the whole pool of 40.
						    m_platformCurrentHeight += _position.y;
						    position = m_fruits[i].transform.position;
						    position.x = _position.x;
						    m_fruits[i].transform.position = position;
				
						    position = m_fruits[i].transform.position;
						    position.y = m_platformCurrentHeight;
						    m_fruits[i].transform.position = position;

						    m_fruitsComponent[i].SetType(0);
						    m_fruits[i].SetActive(true);
					    }
				    }
				    break;
			    }
			    case (2) : // linear
			    {
				    for ( i = 0; i < m_fruits.Length; i++)
				    {
					    if (m_fruits[i].activeSelf == false)
					    {
						    // The first fruit keeps the generated x; the rest form a column at x
						    // 0, and slot 37 alone gets type 1.
						    if (i > 0)
						    {
							   _position.x = 0;
						    }
						    m_platformCurrentHeight += _position.y;
						    position = m_fruits[i].transform.position;
						    position.x = _position.x;
						    m_fruits[i].transform.position = position;
				
						    position = m_fruits[i].transform.position;
						    position.y = m_platformCurrentHeight;
						    m_fruits[i].transform.position = position;
						    if(i == 37)
							    m_fruitsComponent[i].SetType(1);
						    else
							    m_fruitsComponent[i].SetType(0);
						    m_fruits[i].SetActive(true);
					    }
				    }
				    break;
			    }
		    }
		    
		    // True is returned even if no fruit slot was free, so generateLevel still skips its
		    // platform.
		    return true;
		    
	    }
	    return false;
    }
    
    public bool generateBird(Vector2 _position)
    {
	    //prevent edit
	    if (MxGlobalVar.isFlying == false 
	        && MxGlobalVar.totalPlatform >= 60)
	    {
		    // After 60 platforms, bird odds rise from 0.001 to 0.25 over 240 s.
		    if( Random.value 
		        < 
		        linearEasing(m_currentTime,
			        m_birdChance.x,
			        m_birdChance.y - m_birdChance.x, 
			        240))
		    {
			    int i = 0;
			    int j = 0;
			    for ( i = 0; i < m_birds.Length; i++)
			    {
				    if (m_birds[i].activeSelf == true)
				    {
					    j++;
				    }
			    }
			    // One active bird blocks new ones until 180 platforms, two until 280; the pool of
			    // three caps the total.
			    if (j >= 1 && MxGlobalVar.totalPlatform < 180)
			    {

				    return false;
			    }
			    if (j >= 2 && MxGlobalVar.totalPlatform < 280)
			    {

				    return false;
			    }


			    for ( i = 0; i < m_birds.Length; i++)
			    {
				    if (m_birds[i].activeSelf == false)
				    {
					    // A protection has already placed platforms and raised the height, so the
					    // bird takes a fresh random position.
					    if (generateProtection(_position) == true)
					    {
						    _position = generatePosition();
					    }
					    m_platformCurrentHeight += _position.y;
					    Vector3 position = m_birds[i].transform.position;
					    position.x = _position.x;
					    m_birds[i].transform.position = position;
				
					    position = m_birds[i].transform.position;
					    position.y = m_platformCurrentHeight;
					    m_birds[i].transform.position = position;
					    m_birds[i].SetActive(true);
					    return true;
				    }
			    }
		    }
	    }
	    return false;
    }
    
    public bool generateProtection(Vector2 _position)
    {
	    //prevent edit
		    if( Random.value 
		        < 
		        linearEasing(m_currentTime,
			        m_protectionChance.x,
			        m_protectionChance.y - m_protectionChance.x, 
			        180))
		    {
			    int i = 0;
			    for ( i = 0; i < m_protections.Length; i++)
			    {
				    if (m_protections[i].activeSelf == false)
				    {
					    //platform up & down
					    generatePlatform(_position);
					    

					    Vector3 position = m_protections[i].transform.position;
					    position.x = _position.x;
					    m_protections[i].transform.position = position;
				
					    position = m_protections[i].transform.position;
					    // The protection sits 40 * aspect above the platform just placed, and more
					    // platforms at random x are stacked above it.
					    position.y = m_platformCurrentHeight + 40 * MxGlobalVar.aspectRatio;
					    m_protections[i].transform.position = position;
					    m_protections[i].SetActive(true);
					    for (int j = 0; j < Random.Range(4, 6); j ++)
					    {
						    //platform up & down
						    generatePlatform(generatePosition());
					    }
					    
					    return true;
				    }
			    }		    
		    }
	    return false;
    }
    
    /// <summary>
    /// Positive amounts move everything down (climbing), negative amounts move it up (falling); the
    /// castle and background move too but are never deactivated here.
    /// </summary>
    public void adjustHeight(float adjustNum)
    {
	    m_platformCurrentHeight -= adjustNum;
	    Vector3 position = m_playerTransform.position;
	    position.y = m_playerTransform.position.y - adjustNum;
	    m_playerTransform.position = position;
	    
	    
	    int i =0;
	    for ( i = 0; i < m_platforms.Length; i++)
	    {
		    if( m_platforms[i].activeSelf == true)
		    {
			    position = m_platforms[i].transform.position;
			    position.y = m_platforms[i].transform.position.y - adjustNum;
			    m_platforms[i].transform.position = position;
			    // Pieces below -platformLimit are returned to the pool by deactivating them.
			    if (m_platforms[i].transform.position.y < -MxGlobalVar.platformLimit)
			    {
				    m_platforms[i].SetActive(false);
			    }
		    }
	    }

		position = m_castleTransform.position;
		position.y = m_castleTransform.position.y - adjustNum;
		m_castleTransform.position = position;

	    for ( i = 0; i < m_fruits.Length; i++)
	    {
		    if( m_fruits[i].activeSelf == true)
		    {
			    position = m_fruits[i].transform.position;
			    position.y = m_fruits[i].transform.position.y - adjustNum;
			    m_fruits[i].transform.position = position;
			    if (m_fruits[i].transform.position.y < -MxGlobalVar.platformLimit)
			    {
				    m_fruits[i].SetActive(false);
			    }
		    }
	    }

	    for ( i = 0; i < m_acorns.Length; i++)
	    {
		    if( m_acorns[i].activeSelf == true)
		    {
			    position = m_acorns[i].transform.position;
			    position.y = m_acorns[i].transform.position.y - adjustNum;
			    m_acorns[i].transform.position = position;
			    if (m_acorns[i].transform.position.y < -MxGlobalVar.platformLimit)
			    {
				    m_acorns[i].SetActive(false);
			    }
		    }
	    }

	    for ( i = 0; i < m_birds.Length; i++)
	    {
		    if( m_birds[i].activeSelf == true)
		    {
			    position = m_birds[i].transform.position;
			    position.y = m_birds[i].transform.position.y - adjustNum;
			    m_birds[i].transform.position = position;
			    if (m_birds[i].transform.position.y < -MxGlobalVar.platformLimit)
			    {
				    m_birds[i].SetActive(false);
			    }
		    }
	    }

	    for ( i = 0; i < m_protections.Length; i++)
	    {
		    if( m_protections[i].activeSelf == true)
		    {
			    position = m_protections[i].transform.position;
			    position.y = m_protections[i].transform.position.y - adjustNum;
			    m_protections[i].transform.position = position;
			    if (m_protections[i].transform.position.y < -MxGlobalVar.platformLimit)
			    {
				    m_protections[i].SetActive(false);
			    }
		    }
	    }
	    
	    m_bgLoopComponent.adjustBg(adjustNum);
    }

	/// <summary>
	/// t is elapsed time, b the start value, c the change and d the duration; the result stays at b
	/// + c once t reaches d, e.g. t 120, b 0.1, c 0.37, d 240 gives 0.285.
	/// </summary>
	public float linearEasing(float t, float b, float c, float d)
	{
		return t < d ? c * t / d + b : b + c;
	}

	/// <summary>
	/// Only deactivates pooled pieces; heights, counters and time are reset by InitGame.
	/// </summary>
	public void finishGame()
	{
		print("finishGame");

		int i = 0;
		for ( i = 0; i < m_platforms.Length; i++)
		{
			if (m_platforms[i].activeSelf == true)
			{
				m_platforms[i].SetActive(false);
			}
		}
		
		for ( i = 0; i < m_fruits.Length; i++)
		{
			if (m_fruits[i].activeSelf == true)
			{
				m_fruits[i].SetActive(false);
			}
		}
		
		for ( i = 0; i < m_acorns.Length; i++)
		{
			if (m_acorns[i].activeSelf == true)
			{
				m_acorns[i].SetActive(false);
			}
		}
		
		for ( i = 0; i < m_birds.Length; i++)
		{
			if (m_birds[i].activeSelf == true)
			{
				m_birds[i].SetActive(false);
			}
		}
		
		for ( i = 0; i < m_protections.Length; i++)
		{
			if (m_protections[i].activeSelf == true)
			{
				m_protections[i].SetActive(false);
			}
		}
	}
	
	
}
