/*
 * Stand-in for the NGUI widgets the scripts touch: UIButton, UISprite, UITexture, UILabel, UIPanel.
 * Texts, sprites, textures and the enabled state of watched objects are reported as they change.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
	bool m_enabled = true;
	string m_normal;
	public string hoverSprite;

	/// <summary>A disabled button shows greyed out and ignores taps.</summary>
	public bool isEnabled
	{
		get { return m_enabled && enabled; }
		set { if (value != m_enabled && gameObject.watched) Engine.Report(name + (value ? " enabled" : " disabled")); m_enabled = value; }
	}
	public string normalSprite
	{
		get { return m_normal; }
		set { if (value != m_normal && gameObject.watched) Engine.Report(name + ": sprite " + value); m_normal = value; }
	}
}

public class UISprite : MonoBehaviour
{
	public float fillAmount = 1;
}

public class UITexture : MonoBehaviour
{
	Texture m_texture;
	public float fillAmount = 1;
	public Texture mainTexture
	{
		get { return m_texture; }
		set { if (value != m_texture && gameObject.watched) Engine.Report(name + ": texture " + (value ? value.name : "none")); m_texture = value; }
	}
}

public class UILabel : MonoBehaviour
{
	string m_text = "";
	public string text
	{
		get { return m_text; }
		set { if (value != m_text && gameObject.watched) Engine.Report(name + ": " + value); m_text = value; }
	}
}

/// <summary>width and height are the panel's clip size, set by the host.</summary>
public class UIPanel : MonoBehaviour
{
	public float width, height;
}
