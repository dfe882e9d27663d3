/*
 * Starts the title scene. It first resolves a device identifier into Global.IMEI, then restores
 * collected-character and popup flags from PlayerPrefs into Global arrays. It then runs two
 * coroutines that fill Global.giftcode and Global.bShowBanner from remote URLs. The identifier is
 * set first because GetGiftCode appends it to the gift URL, and OnBtnStart loads the Loading scene
 * without waiting for either coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

public class MainManager : MonoBehaviour {

	static Dictionary< string, int> mapAds = new Dictionary<string, int>();

	void Start () 
	{	
		// The Android telephony ID is tried first, and any failure yields an empty string, so
		// Unity's device identifier is used instead; in the Windows editor a fixed value overrides
		// both.
		Global.IMEI=GetDeviceID();
		
		if(Global.IMEI==string.Empty || Global.IMEI==null)
		{
			Global.IMEI=SystemInfo.deviceUniqueIdentifier;
		}
		
		if(Application.platform==RuntimePlatform.WindowsEditor)
		{
			 
			Global.IMEI="AAAAAAAAAAAAAAA";
		}

        LoadGotCharacter();

        for (int i = 0; i < Global.bUnShowPopupDes.Length; i++)
        {
            // Only a stored 1 counts as true; a missing key reads as 0, so false.
            Global.bUnShowPopupDes[i] = PlayerPrefs.GetInt(string.Format("UnShowPopupDes{0}", i)) == 1 ? true : false;
        }

        Global.bShowGameDes = PlayerPrefs.GetInt("showGameDes") == 1 ? true : false;

        int value=PlayerPrefs.GetInt("bSuccessMiniGame");
		if (value == 1)
			Global.bSuccessMiniGame = true;

        StartCoroutine("GetGiftCode");
        StartCoroutine("CheckBanner");

    }

    void LoadGotCharacter()
    {
        for (int i = 0; i < Global.bGotCharacter.Length; i++)
        {
            // Any stored text containing "True" marks the character collected, and the "False"
            // default leaves absent keys uncollected.
            string tmp = PlayerPrefs.GetString(string.Format("marker{0}", i), "False");
            if (tmp.Contains("True"))
                Global.bGotCharacter[i] = true;
            else
                Global.bGotCharacter[i] = false;
        }
        // Index 0 is collected regardless of saved data.
        Global.bGotCharacter[0] = true;
    }

	// Update is called once per frame
	void Update () {
	
	}


    public void OnBtnStart()
    {
        SceneManager.LoadScene("Loading");
    }


    IEnumerator GetGiftCode()
	{
		string url = string.Format("{0}{1}", Global.getgifturl, Global.IMEI);
		Debug.Log("url = " + url);
		WWW www = new WWW(url);
		
		yield return www;
		// An error is only logged, and whatever text the response holds is still stored as the
		// gift code.
		if(www.error != null)
		{
            Debug.Log(www.error);
		}
		
		string number = www.text;
		Debug.Log("number = " + number);
		Global.giftcode = number;
	}
	
	public string GetDeviceID()
    {
		try {
			using(AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {
				try {
					using(AndroidJavaObject telephonyService = currentActivity.Call<AndroidJavaObject>("getSystemService", currentActivity.GetStatic<string>("TELEPHONY_SERVICE"))) {
						string retVal = telephonyService.Call<string>("getDeviceId");
						if (!string.IsNullOrEmpty(retVal))
							return retVal;
					}
				} catch (Exception) {
				}
			}
		} catch (Exception) {
		}
		return string.Empty;
	}

    IEnumerator CheckBanner()
    {
        XmlDocument doc = new XmlDocument();
        // External resources referenced inside the fetched XML are not resolved.
        doc.XmlResolver = null;
        string value = "0";

        yield return new WaitForSeconds(0.5f);

        try
        {
            // A missing root "ver" element leaves node null, so the next line throws, and the
            // catch below logs it.
            doc.Load(Global.getbannerurl);
            XmlNode node = doc.SelectSingleNode("ver");
            value = node.InnerText;
            Debug.Log("value" + value);

            // Any value other than "0" or "1" leaves Global.bShowBanner as it was.
            switch (value) 
            {
                case "0":
                    Global.bShowBanner = false;
                    break;
                case "1":
                    Global.bShowBanner = true;
                    break;
            }
            
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        
    }
}
