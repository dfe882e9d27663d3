/*
 * Static state shared across scenes: the selected creature and game type, collected flags, camera
 * direction, popup flags, mini-game result, gift code and the last captured image.
 */
using UnityEngine;

static public class Global
{
	public static int 		cur_gametype		= 0;
	/// <summary>
	/// Creature index 1 to 5, which ARSceneManager reads as cur_index-1 into its arrays.
	/// </summary>
	public static int 		cur_index			= 3;

	/// <summary>
	/// One flag per creature; its length sets the bounds of the save and restore loops.
	/// </summary>
	public static bool[] 	bGotCharacter		= new bool[5];
	public static bool[] 	bUnShowPopupDes		= new bool[3];

	public static bool 		bFromGameScene		= false;
	public static bool		bShowBanner			= false;
	public static bool		bShowGameDes		= false;

	public static string	giftcode			= "ASDFQWE";

	public static bool		bSuccessMiniGame	= false;

	public static string		getgifturl			= "http://203.0.113.10:8080/choco/main.php?udid=";
	public static string		getbannerurl		= "http://203.0.113.20:8186/moguli.xml";
	
	public static string		IMEI;

	public static bool 			bCamFront			= false;

	public static Texture2D		texTempImage;

	public static Vector3		tempGravity;
}
