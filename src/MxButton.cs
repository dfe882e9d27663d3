/*
 * Scales a button sprite down when pressed and back up when released, then fires its registered
 * click actions only after the release animation completes. The shared state in ButtonInfo lets
 * only one button be held at a time on Android and iPhone. OnMouseDown claims CurrentButton and
 * clears ClickAble, and CheckClick or an OnMouseUp with no press sets ClickAble back. On those
 * platforms Update follows the first touch, treating a move outside the button's screen rectangle
 * or a cancelled touch as leaving the button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ButtonInfo
{
    /// <summary>
    /// The button currently held by a touch, or null when none is held.
    /// </summary>
    public static GameObject CurrentButton;
    public static bool ClickAble = true;
}

public class MxButton : MonoBehaviour
{
    private GameObject m_button;
    private exSprite m_buttonSprite;

    /// <summary>
    /// Last scale set by the tween, used as the starting value for ScaleDown.
    /// </summary>
    private float m_scaleValue;

    private bool m_isButtonClick = false;
    /// <summary>
    /// m_isButtonClick is true while the button is pressed. m_isClicked marks a completed release
    /// that is waiting for CheckClick.
    /// </summary>
    private bool m_isClicked = false;

    private Rect m_buttonRect;
    private List<Action<MxButton>> m_clickEvents;
    private BoxCollider m_collider;
    private Transform m_transform;

    // Use this for initialization
    void Awake()
    {
        m_button = this.gameObject;
        m_buttonSprite = GetComponent<exSprite>();
        m_clickEvents = new List<Action<MxButton>>();
        m_collider = GetComponent<Collider>() as BoxCollider;
        m_transform = transform;
        // The screen rectangle is read 0.1 s after Awake, from the collider and position at that
        // moment.
        Invoke("getRect", 0.1f);
    }

    void Start()
    {
        m_scaleValue = 1;
        m_isButtonClick = false;
        m_isClicked = false;
    }

    void getRect()
    {
        // Converts the collider box from world units to pixels with MxUtils.ScreenRatio, offset by
        // half the screen so the world origin maps to the screen centre.
        m_buttonRect = new Rect((m_transform.position.x + m_collider.center.x - m_collider.size.x / 2) * MxUtils.ScreenRatio + Screen.width / 2, (m_transform.position.y + m_collider.center.y - m_collider.size.y / 2) * MxUtils.ScreenRatio + Screen.height / 2, m_collider.size.x * MxUtils.ScreenRatio, m_collider.size.y * MxUtils.ScreenRatio);
    }

    void Update()
    {
        if (ButtonInfo.CurrentButton == m_button && Input.touches.Length > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Moved)
            {
                // The rectangle is fixed once getRect runs, so the touch area does not follow
                // later movement of the button.
                if (touch.position.x < m_buttonRect.x || touch.position.x > m_buttonRect.xMax || touch.position.y < m_buttonRect.y || touch.position.y > m_buttonRect.yMax)
                {
                    ButtonInfo.CurrentButton = null;
                    this.OnMouseExit();
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                this.OnMouseUp();
            }
            else if (touch.phase == TouchPhase.Canceled)
            {
                ButtonInfo.CurrentButton = null;
                this.OnMouseExit();
            }
        }
    }

    public void AddClickEvent(Action<MxButton> p_clickEvent)
    {
        m_clickEvents.Add(p_clickEvent);
    }

    private void triggerEvent(List<Action<MxButton>> p_events)
    {
        foreach (Action<MxButton> _event in p_events)
            _event(this);
    }

    public void OnMouseDown()
    {
        // On mobile, a press is ignored while another button is held or a click is still
        // completing.
        if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && (ButtonInfo.CurrentButton != null || !ButtonInfo.ClickAble))
        {
            return;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ButtonInfo.ClickAble = false;
            ButtonInfo.CurrentButton = this.gameObject;
        }
        m_isButtonClick = true;
        ScaleDown();
    }

    void OnMouseExit()
    {
        if (m_isButtonClick)
        {
            ButtonInfo.CurrentButton = null;
            m_isButtonClick = false;
            ScaleUp();
        }
    }

    void OnMouseUp()
    {
        ButtonInfo.CurrentButton = null;
        if (m_isButtonClick)
        {
            // The click is not delivered here. ScaleUp's oncomplete calls CheckClick, which
            // triggers the events when the 0.15 s tween ends.
            m_isClicked = true;
            m_isButtonClick = false;
            ScaleUp();
        }
        else
        {
            // A release without a press only frees the click lock.
            ButtonInfo.ClickAble = true;
        }
    }

    void ScaleDown()
    {
        // With ignoretimescale, the tween keeps running when Time.timeScale is zero.
        iTween.ValueTo(m_button, iTween.Hash("from", m_scaleValue, "to", 0.85f, "time", 0.15f, "onupdate", "UpdateScale", "easetype", "easeoutquart", "ignoretimescale", true));
    }

    void ScaleUp()
    {
        iTween.ValueTo(m_button, iTween.Hash("from", 0.85f, "to", 1f, "time", 0.15f, "onupdate", "UpdateScale", "oncomplete", "CheckClick", "easetype", "easeoutquart", "ignoretimescale", true));
    }

    void UpdateScale(float p_updatedValue)
    {
        m_scaleValue = p_updatedValue;
        m_buttonSprite.scale = new Vector2(p_updatedValue, p_updatedValue);
    }

    void CheckClick()
    {
        // This also clears the lock after a press that slid off the button, because OnMouseExit
        // ends in ScaleUp as well.
        ButtonInfo.ClickAble = true;
        if (m_isClicked)
        {
            m_isClicked = false;
            triggerEvent(m_clickEvents);
        }
    }
}
