/*
 * A shield pickup: when the object tagged PlayerCollision stays in its trigger, it hides itself
 * and calls EatProtection.
 */
using UnityEngine;

public class MxProtection : MonoBehaviour {

	GameObject m_gameObject;
	MxPlayerController m_playerController;
	
	void Awake () {
		m_gameObject = gameObject;
		
		m_playerController = GameObject.Find("Character").transform.GetComponent<MxPlayerController>();
	}	
	
	void OnTriggerStay (Collider p_other)
	{
		if (p_other.gameObject.tag == "PlayerCollision")
		{
			m_gameObject.SetActive(false);
			
			m_playerController.EatProtection();
		}
	}
}
