/*
 * A hazard that patrols left and right across the play area and, once hit, falls away. FixedUpdate
 * moves it on every physics step unless MxGlobalVar.isPause is set. OnTriggerEnter reports a touch
 * to the player controller found by the Player tag, and Contacted switches the bird into its
 * falling state. OnEnable resets direction, falling and collider, so a reused object starts a
 * fresh patrol.
 */
using UnityEngine;

public class MxBird : MonoBehaviour
{
    private exSprite m_sprite;
    private Transform m_transform;
    private Collider m_collider;
    private MxPlayerController m_playerController;

    private bool m_moveLeft;
    private bool m_isDropDown;

    public void Awake()
    {
        this.m_transform = transform;
        this.m_sprite = GetComponent<exSprite>();
        this.m_collider = GetComponent<Collider>();
        this.m_playerController = GameObject.FindWithTag("Player").GetComponent<MxPlayerController>();
    }

    public void OnEnable()
    {
        // The starting direction is random, leftward about half the time.
        this.m_moveLeft = Random.value > 0.5f;
        this.m_isDropDown = false;
        this.m_collider.enabled = true;
    }

    public void FixedUpdate()
    {
        if (!MxGlobalVar.isPause)
        {
            // While falling, the bird drops 20 units per fixed step, with its collider off so it
            // cannot touch the player again.
            if (m_isDropDown)
            {
                if (m_collider.enabled)
                {
                    m_collider.enabled = false;
                }

                Vector3 transformPosition = this.m_transform.position;
                transformPosition.y = this.m_transform.position.y - 20;
                this.m_transform.position = transformPosition;
            }
            else if (this.m_moveLeft)
            {
                // Mirrors the sprite horizontally to face left. The rightward branch sets the
                // scale back to 1.
                Vector2 spriteScale = this.m_sprite.scale;
                spriteScale.x = -1f;
                this.m_sprite.scale = spriteScale;

                // Bounds are ±330 at 5 units per step. From x = 0 moving right, the bird reaches
                // 330 after 66 steps and turns around on the next step without moving.
                if (this.m_transform.position.x <= -330)
                {
                    this.m_moveLeft = false;
                }
                else
                {
                    Vector3 transformPosition = this.m_transform.position;
                    transformPosition.x = this.m_transform.position.x - 5;
                    this.m_transform.position = transformPosition;
                }
            }
            else
            {
                Vector2 spriteScale = this.m_sprite.scale;
                spriteScale.x = 1f;
                this.m_sprite.scale = spriteScale;

                if (this.m_transform.position.x >= 330)
                {
                    this.m_moveLeft = true;
                }
                else
                {
                    Vector3 transformPosition = this.m_transform.position;
                    transformPosition.x = this.m_transform.position.x + 5;
                    this.m_transform.position = transformPosition;
                }
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // A touch counts only while the player is neither flying nor protected.
        if (other.gameObject.tag == "PlayerCollision" && !MxGlobalVar.isFlying && !MxGlobalVar.isProtected)
        {
            this.m_playerController.TriggerContact();
        }
    }

    public void Contacted()
    {
        // Repeated contacts are ignored once the bird is falling.
        if (!this.m_isDropDown)
        {
            this.m_isDropDown = true;
            this.m_collider.enabled = false;
        }
    }
}
