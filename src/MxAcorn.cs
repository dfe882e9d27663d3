/*
 * Acorn pickup: when a collider tagged PlayerCollision overlaps it, the acorn deactivates itself
 * and calls EatAcorn on the MxPlayerController of the Character object.
 */
using UnityEngine;

public class MxAcorn : MonoBehaviour
{
    private GameObject m_gameObject;
    private MxPlayerController m_playerController;

    public void Awake()
    {
        this.m_gameObject = this.gameObject;
        this.m_playerController = GameObject.Find("Character").transform.GetComponent<MxPlayerController>();
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "PlayerCollision")
        {
            // Deactivating first ends further OnTriggerStay calls for this acorn.
            this.m_gameObject.SetActive(false);
            this.m_playerController.EatAcorn();
        }
    }
}
