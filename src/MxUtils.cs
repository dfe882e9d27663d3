/*
 * Static helpers: a scale factor from the shorter screen side divided by 768, and a vector's angle
 * in degrees from 0 to 360.
 */
using UnityEngine;

public class MxUtils
{
	private static bool m_isSetScreen = false;
	
	public static float ScreenRatio
	{
		get	
		{
			if (! m_isSetScreen)
			{
				if(Screen.width > Screen.height) m_screenRatio = Screen.height / 768.0f;
				else m_screenRatio = Screen.width / 768.0f;
			}
			
			return m_screenRatio;
		}
	}
	
	private static float m_screenRatio;
	
	
	public static float Vector2Angle(Vector2 p_v)
	{
		float angle = Mathf.Atan2(p_v.y, p_v.x) * Mathf.Rad2Deg;
		
		if (angle < 0) angle += 360;
		
		return angle;
	}
}
