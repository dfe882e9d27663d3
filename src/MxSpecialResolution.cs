/*
 * Off Android and iOS, it writes the configured resolution, rounded to whole pixels, into the
 * PlayerPrefs keys that Unity's screen manager reads.
 */
using UnityEngine;

public class MxSpecialResolution : MonoBehaviour {
	
	
	public Vector2 resolution = new Vector2(768.0f, 1024.0f);
	
	void Start ()
	{
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			int widthResolution = (int)Mathf.Round(resolution.x);
			int heightResolution = (int)Mathf.Round(resolution.y);
			
			PlayerPrefs.SetInt("Screenmanager Resolution Width", widthResolution);
			PlayerPrefs.SetInt("Screenmanager Resolution Height", heightResolution);	
		}
	}
}
