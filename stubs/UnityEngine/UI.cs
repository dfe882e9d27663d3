/*
 * Stand-in for Unity's uGUI (UnityEngine.UI: Text, Image, Button) and UnityEngine.Events (UnityAction,
 * UnityEvent). Texts and sprites of watched objects are reported as they change.
 */
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		UnityAction calls;

		public void AddListener(UnityAction call) { calls += call; }
		public void Invoke() { if (calls != null) calls(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		string m_text = "";
		public string text
		{
			get { return m_text; }
			set { if (value != m_text && gameObject.watched) Engine.Report(name + ": " + value); m_text = value; }
		}
	}

	public class Image : MonoBehaviour
	{
		Sprite m_sprite;
		public Color color = Color.white;
		public Sprite sprite
		{
			get { return m_sprite; }
			set { if (value != m_sprite && gameObject.watched) Engine.Report(name + ": sprite " + (value ? value.name : "none")); m_sprite = value; }
		}
	}

	public class Button : MonoBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
