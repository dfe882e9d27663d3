/*
 * Stand-in for ex2D: a sprite atlas as a list of sprite names, exSprite showing one of them,
 * exSpriteAnimation remembering the clip it plays, exSpriteFont texts and exSpriteBorder frames.
 * Sprites and texts of watched objects are reported as they change.
 */
using System.Collections.Generic;
using UnityEngine;

public class exAtlas : Object
{
	/// <summary>The sprite names by index; set by the host.</summary>
	public List<string> names = new List<string>();

	public int GetIndexByName(string spriteName) { return names.IndexOf(spriteName); }
}

public class exSprite : MonoBehaviour
{
	public exAtlas atlas;
	public int index { get; private set; }
	public Vector2 scale = Vector2.one;
	public Color color = Color.white;

	public string spriteName
	{
		get { return atlas != null && index >= 0 && index < atlas.names.Count ? atlas.names[index] : null; }
	}

	public void SetSprite(exAtlas newAtlas, int newIndex) { SetSprite(newAtlas, newIndex, true); }
	public void SetSprite(exAtlas newAtlas, int newIndex, bool useTextureOffset)
	{
		string was = spriteName;
		atlas = newAtlas;
		index = newIndex;
		if (gameObject.watched && spriteName != was) Engine.Report(name + ": sprite " + spriteName);
	}
}

public class exSpriteAnimation : MonoBehaviour
{
	public string defaultAnimation;
	/// <summary>The clip playing, null when stopped.</summary>
	public string playing { get; private set; }

	public void Play(string clipName) { playing = clipName; }
	public void PlayDefault() { Play(defaultAnimation); }
	public void Stop() { playing = null; }
}

public class exSpriteFont : MonoBehaviour
{
	string m_text = "";
	public Vector2 offset;
	public string text
	{
		get { return m_text; }
		set { if (value != m_text && gameObject.watched) Engine.Report(name + ": " + value); m_text = value; }
	}
}

public class exSpriteBorder : MonoBehaviour
{
	public float width;
}
