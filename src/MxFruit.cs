/*
 * Fruit pickup that shows one of six atlas frames. Like the acorn, it hides itself and calls
 * EatFruit when a PlayerCollision collider overlaps it.
 */
using UnityEngine;

public class MxFruit : MonoBehaviour
{
    private GameObject m_gameObject;
    private MxPlayerController m_playerController;

    private exSprite m_sprite;
    private int[] m_frameIndex;

    public void Awake()
    {
        this.m_gameObject = this.gameObject;
        this.m_playerController = GameObject.Find("Character").transform.GetComponent<MxPlayerController>();
        m_sprite = GetComponent<exSprite>();

        // Frame indices for the names fruit1 to fruit6 are looked up once, in order.
        int count = 6;
        m_frameIndex = new int[count];

        for (int i = 0; i < count; i ++)
        {
            m_frameIndex[i] = m_sprite.atlas.GetIndexByName("fruit" + (i+1));
        }
    }

    public void SetType(int typeNum)
    {
        // typeNum wraps modulo 6, so type 7 shows fruit2.
        m_sprite.SetSprite(m_sprite.atlas, m_frameIndex[typeNum % 6], false);
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "PlayerCollision")
        {
            this.m_gameObject.SetActive(false);
            this.m_playerController.EatFruit();
        }
    }
}
