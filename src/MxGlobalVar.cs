/*
 * Static state shared by the game scripts, such as scores, the pause flag and aspect ratio. Its
 * values persist across scene loads.
 */
using UnityEngine;

public class MxGlobalVar {
	public static float platformLimit = 683.00f;
	public static bool	isFlying;
	public static bool	isProtected;

	public static int	highScore = 3000;
	public static bool	isPause;
	public static float currentScore;						
	public static float behindScore;
	public static int	totalPlatform;
	public static bool	isSoundLoad;
	public static float aspectRatio = 1.778f;
}
