/*
 * Runs the player's physics and input. A collision only sets a flag and a bounce type, and the
 * next Update applies the jump. Update then turns the collider off while the body rises and back
 * on while it falls, and steers with low-pass-filtered tilt plus the keyboard axis, wrapping at
 * the side edges. The public pickup methods change gravity, flight, fruit combo and shield, and
 * end them with Invoke timers. InitGame needs the objects found in Awake and undoes all of this
 * for a new round.
 */
using UnityEngine;

public class MxPlayerController : MonoBehaviour
{
	public Material m_dragon1;
	public Material m_dragon2;

	MxGameManager m_gameManager;
	Transform m_transform;
	GameObject m_gameObject;
	Rigidbody m_rigidBody;
	Collider m_collider;
	exSpriteAnimation m_bodyAnimation;
	GameObject m_protectionEffect;
	exSprite m_protectionEffectSprite;

	/// <summary>
	/// Past ±401 the player is placed at ∓400, just inside the opposite limit, so it does not wrap
	/// straight back.
	/// </summary>
	float m_transferLimit = 401;
	float m_transferPoint = 400;
	float m_movementSpeed = 850;
	/// <summary>
	/// Indexed by bounce type % 3 and scaled by the aspect ratio in Start.
	/// </summary>
	float[] m_jumpForce;
	
	/// <summary>
	/// Set in OnCollisionEnter and consumed by the next Update.
	/// </summary>
	bool m_isCollide = false;
	/// <summary>
	/// A bounce in the same frame clears this, so landing wins over a lethal hit.
	/// </summary>
	bool m_isTriggerDead = false;
	[HideInInspector]
	public bool isDead = false;

	/// <summary>
	/// Platform type, or 0 for a bird; % 3 picks the jump force and sound.
	/// </summary>
	int m_collideType;
	/// <summary>
	/// Acorns held, 0 to 2; the third one starts a flight and resets it.
	/// </summary>
	int m_playerSize;
	int m_fruitCombo;

	Vector3 m_playerDefaultPosition;

	ParticleSystem m_smokeParticle;

	MxGameUI m_gameUI;

	/// <summary>
	/// Extra depth below the platform limit before a fall ends the game, e.g. aspect 1.5 gives 300.
	/// </summary>
	int m_playerExtendLimit;

	float m_accelerometerUpdateInterval = 1.0f / 60.0f;
	// The greater the value of LowPassKernelWidthInSeconds, the slower the filtered value will converge towards current input sample (and vice versa).
	
	float m_lowPassKernelWidthInSeconds = 0.02f;
	/// <summary>
	/// 0.8333, the weight of the new sample in each Lerp step.
	/// </summary>
	float m_lowPassFilterFactor = (1.0f / 60.0f) / 0.02f;
	
	Vector3 m_lowPassValue = Vector3.zero;
	
	GameObject Castle;
	
	public GameObject Light;
	
	/// <summary>
	/// Set on touching the Castle; makes Update drift right at 200 units per second.
	/// </summary>
	bool isfinish;
	
	/// <summary>
	/// Objects are found by absolute scene path, so a renamed object makes these lines throw.
	/// </summary>
	void Awake ()
	{
		m_gameObject = gameObject;
		m_transform = transform;
		m_rigidBody = GetComponent<Rigidbody>();
		m_collider = GetComponent<Collider>();
		
		m_isCollide = false;
		isDead = false;
		isfinish = false;
		
		m_protectionEffect = m_transform.Find("/Character/ProtectionEffect").gameObject;
		m_protectionEffectSprite = m_protectionEffect.GetComponent<exSprite>();
		
		m_bodyAnimation = m_transform.Find("/Character/Body").GetComponent<exSpriteAnimation>();
		
		
		m_gameUI = GameObject.Find("/MainScript").GetComponent<MxGameUI>();
		
		m_smokeParticle = GameObject.Find("/Character/SmokeParticle").GetComponent<ParticleSystem>();
		
		Castle = GameObject.Find("Castle");
		
	}


	void Start ()
	{
		m_jumpForce = new float[] { 330, 245, 525};
		
		for (int i = 0; i < m_jumpForce.Length; i++)
		{
			m_jumpForce[i] *= MxGlobalVar.aspectRatio;
		}
		
		m_playerDefaultPosition = m_transform.position;
		// A restart places the player at this scaled height, not at the editor position.
		m_playerDefaultPosition.y *= MxGlobalVar.aspectRatio;
		
		m_playerExtendLimit = (int)Mathf.Round(MxGlobalVar.aspectRatio * 200);
		
		// m_gameManager is found only after this call, which never uses it.
		InitGame();
		
		m_gameManager = GameObject.Find("MainScript").GetComponent<MxGameManager>();
	}
	
	/// <summary>
	/// Pending Invokes are cancelled so timers from the last round cannot fire into the new one.
	/// </summary>
	public void InitGame ()
	{
		isfinish = false;
		
		// Seeds the filter with the current reading so the first frame does not start from zero.
		m_lowPassValue = Input.acceleration;

		m_playerSize = 0;
		m_gameUI.UpdateDisplayAcorn(m_playerSize);
		
		// Clears the x value that PlayerDead sets.
		Quaternion temp = m_transform.localRotation;
		temp.x = 0;
		m_transform.localRotation = temp;
		
		MxGlobalVar.isFlying = false;
		MxGlobalVar.isProtected = false;
		
		m_isCollide = false;
		m_isTriggerDead = false;
		isDead = false;
		
		m_collider.enabled = true;
		
		m_rigidBody.velocity = Vector3.zero;
		
		m_transform.position = m_playerDefaultPosition;
		
		m_bodyAnimation.Stop();
		
		m_fruitCombo = 0;
		CancelInvoke("ClearFruitComboFast");
		CancelInvoke("ClearFruitCombo");
		CancelInvoke("FinishFly");
		CancelInvoke("FinishProtect");
		
		// Falls and finishes deactivate the object, so it is reactivated here.
		m_gameObject.SetActive(true);
		m_protectionEffect.SetActive(false);
		
		Physics.gravity = new Vector3(0, -750 * MxGlobalVar.aspectRatio, 0);
		Global.tempGravity = Physics.gravity;
		
		m_smokeParticle.Stop();
	}
	
	/// <summary>
	/// Exponential smoothing: from 0 with input 0.6 it gives 0.5. Z is dropped.
	/// </summary>
	public Vector3 LowPassFilterAccelerometer() {
		
		m_lowPassValue = new Vector3(	Mathf.Lerp(m_lowPassValue.x, Input.acceleration.x, m_lowPassFilterFactor), 
										Mathf.Lerp(m_lowPassValue.y, Input.acceleration.y, m_lowPassFilterFactor), 
										0.0f
									);
		return m_lowPassValue;
	}

	void Update ()
	{
		// Once the castle falls below -200 it is moved back up to 1500.
		if(m_gameManager.m_castle.transform.localPosition.y < -200)
		{
			Vector3 p = m_gameManager.m_castle.transform.localPosition;
			p.y = 1500;
			m_gameManager.m_castle.transform.localPosition = p;
		}
		if(MxGlobalVar.currentScore >= 100000)
		{
			m_gameObject.SetActive(false);
			m_gameUI.MissionCleaar();
		}
		// When the fall follows PlayerDead, that method already played the sound, so it is not
		// repeated.
		if (m_transform.position.y < (-MxGlobalVar.platformLimit - m_playerExtendLimit))
		{
			if (!isDead)
			{
				MxAudioManager.PlaySound("gameOver");
			}

			isDead = true;
			m_gameObject.SetActive(false);
			m_gameUI.GameOver();
		}
		
		if (!isDead)
		{
			if (m_isCollide)
			{
				m_isTriggerDead = false;
				m_isCollide = false;
				
				// Zeroing the speed first makes every bounce reach the same height, however fast
				// the player fell.
				m_rigidBody.velocity = Vector3.zero;
				m_rigidBody.AddForce(Vector3.up * m_jumpForce[m_collideType%3]);
				
				
				m_collider.enabled = false;
				
			}
			else if (m_isTriggerDead)
			{
				PlayerDead();
				return;
			}
			
			
			if (m_transform.position.x < -m_transferLimit)
			{
				Vector3 tempPosition = m_transform.position;
				tempPosition.x = m_transferPoint;
				m_transform.position = tempPosition;
			}
			else if (m_transform.position.x > m_transferLimit)
			{
				Vector3 tempPosition = m_transform.position;
				tempPosition.x = -m_transferPoint;
				m_transform.position = tempPosition;
			}

			
			// Removes all sideways physics speed, so horizontal motion comes only from Translate.
			m_rigidBody.velocity = Vector3.up * m_rigidBody.velocity.y;
			
			if (m_rigidBody.velocity.y < 0 && !m_collider.enabled)
			{
				m_bodyAnimation.transform.GetComponent<MeshRenderer>().material = m_dragon1; 
				m_collider.enabled = true;
			}
			else if (m_rigidBody.velocity.y > 0 && m_collider.enabled)
			{
				m_collider.enabled = false;
			}
			
			// Tilt moves 2.5 times faster than the keys: tilt 0.4 at 60 fps moves about 14.2 units
			// per frame.
			m_transform.Translate(LowPassFilterAccelerometer().x * Time.deltaTime*m_movementSpeed * 2.5f , 0, 0);
			m_transform.Translate(Input.GetAxis("Horizontal") * Time.deltaTime * m_movementSpeed, 0, 0);
			
			if(isfinish)
			{
				m_transform.Translate(Time.deltaTime * 200, 0, 0);
				
			}

		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.name == "GateIn")
		{
			m_gameObject.SetActive(false);
			Light.SetActive(true);
			Castle.GetComponent<Animator>().SetTrigger("Close");		
			
			MxAudioManager.PlaySound("gameClear");

			m_gameUI.MissionCleaar();
		}
	}

	/// <summary>
	/// Only fires while the collider is on, that is while the player is falling.
	/// </summary>
	void OnCollisionEnter (Collision collision)
	{
		
		
		foreach (ContactPoint contact in collision.contacts)
		{			
			
			if(contact.otherCollider.tag == "Castle")
			{
				isfinish = true;
				
			}
			
			else if (contact.otherCollider.tag == "Platform")
			{
				m_bodyAnimation.GetComponent<MeshRenderer>().material = m_dragon2;
	
				MxPlatform contactPlatform = contact.otherCollider.GetComponent<MxPlatform>(); 

				m_collideType = contactPlatform.type;
				
				
				// Only types 1 and 2 react to being touched.
				if (m_collideType == 1 || m_collideType == 2)
				{
					contactPlatform.Contacted();
				}
				
				m_isCollide = true;
				PlayBounce();

				// Type 4 plays "platform1".
				MxAudioManager.PlaySound("platform" + (m_collideType % 3));
			}
			else if (contact.otherCollider.tag == "Bird")
			{
				MxBird contactBird = contact.otherCollider.GetComponent<MxBird>(); 
				
				contactBird.Contacted();

				// A bird bounce uses the base force of 330.
				m_collideType = 0;
				m_isCollide = true;
				PlayBounce();

				MxAudioManager.PlaySound("bird");

			}
		}
	}
	
	public void PlayBounce ()
	{
		m_bodyAnimation.PlayDefault();
	}
	
	/// <summary>
	/// Ignored while flying. Gravity grows by 150 per acorn held: -900 with one and -1050 with two,
	/// times the aspect ratio. It returns to -750 at launch.
	/// </summary>
	public void EatAcorn ()
	{
		if (!MxGlobalVar.isFlying)
		{
			m_playerSize++;
		
			m_gameUI.UpdateDisplayAcorn(m_playerSize);

			
			if(m_playerSize>=3)
			{

					m_bodyAnimation.transform.GetComponent<MeshRenderer>().material = m_dragon2; 

				m_playerSize = 0;	
					
				// Drops any pending bounce so it cannot override the launch.
				m_isCollide = false;
				
				MxGlobalVar.isFlying = true;
				
				m_rigidBody.velocity = Vector3.zero;
				m_rigidBody.AddForce(Vector3.up *  2030 * MxGlobalVar.aspectRatio);
				
				m_collider.enabled = false;
				
				Invoke("FinishFly", 4.2f);
				
				m_smokeParticle.Play();

				MxAudioManager.PlaySound("specialJump");
			
		
			}
			
			Physics.gravity = new Vector3(0, (-750 - m_playerSize*150) * MxGlobalVar.aspectRatio, 0);
			Global.tempGravity = Physics.gravity;
			
			MxAudioManager.PlaySound("acorn");
		}
	}
	
	public void EatFruit ()
	{
		// The count runs from 1 to 7 and also names the sound. Every fruit restarts both timers:
		// at 7 the combo resets after 0.5 s without fruit, otherwise after 1.3 s.
		m_fruitCombo = Mathf.Clamp(m_fruitCombo + 1, 1, 7);
		
		CancelInvoke("ClearFruitComboFast");
		Invoke("ClearFruitComboFast", 0.5f);
		
		CancelInvoke("ClearFruitCombo");
		Invoke("ClearFruitCombo", 1.3f);
		
		
		m_bodyAnimation.transform.GetComponent<MeshRenderer>().material = m_dragon2; 

		MxAudioManager.PlaySound("fruit" + m_fruitCombo);
		
		if (!MxGlobalVar.isFlying)
		{
			m_rigidBody.velocity = Vector3.zero;
			m_rigidBody.AddForce(Vector3.up * m_jumpForce[0]);
			m_collider.enabled = false;
		}
	}

	public void ClearFruitComboFast ()
	{
		if (m_fruitCombo >= 7)
		{
			m_fruitCombo = 0;
		}
	}
	
	public void ClearFruitCombo ()
	{
		m_fruitCombo = 0;
	}
	
	/// <summary>
	/// The shield lasts 5 s and blinks from 3 s. Picking another one up restores full alpha, stops
	/// the blink and restarts both timers.
	/// </summary>
	public void EatProtection ()
	{
		MxGlobalVar.isProtected = true;
		
		m_protectionEffect.GetComponent<Animation>().Stop();
		
		m_protectionEffect.SetActive(true);
		Color tempColor = m_protectionEffectSprite.color;
		tempColor.a = 1;
		m_protectionEffectSprite.color = tempColor;

		CancelInvoke("BlinkProtect");
		Invoke("BlinkProtect", 3);
		
		CancelInvoke("FinishProtect");
		Invoke("FinishProtect", 5);

		MxAudioManager.PlaySound("protection");
	}
	
	public void BlinkProtect ()
	{
		m_protectionEffect.GetComponent<Animation>().Play();
	}
	
	public void FinishProtect ()
	{
		MxGlobalVar.isProtected = false;
		
		m_protectionEffect.SetActive(false);
	}

	/// <summary>
	/// Gravity is not touched here because EatAcorn already reset it at launch.
	/// </summary>
	public void FinishFly ()
	{
		m_gameUI.UpdateDisplayAcorn(m_playerSize);
		MxGlobalVar.isFlying = false;
	}

	/// <summary>
	/// Death only happens in the next Update, and only if no bounce arrives in that frame.
	/// </summary>
	public void TriggerContact ()
	{
		m_isTriggerDead = true;
	}
	
	/// <summary>
	/// With the collider off the player drops through everything after a small hop, until the fall
	/// check in Update ends the game.
	/// </summary>
	public void PlayerDead ()
	{
		isDead = true;
		
		m_collider.enabled = false;
		
		Quaternion temp = m_transform.localRotation;
		temp.x = 180;
		m_transform.localRotation = temp;
		
		
		m_rigidBody.velocity = new Vector3(0, 260 * MxGlobalVar.aspectRatio, 0);

		MxAudioManager.PlaySound("gameOver");
	}
}
