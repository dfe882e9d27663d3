/*
 * Drives the game-selection panel. Each time the panel is enabled, it shows every button and
 * enables only those whose Global.bGotCharacter flag is set. It then hides the buttons outside the
 * current Global.cur_gametype and shows that type's story pop-up unless its hide flag is set. The
 * selection handlers write a 1 to 5 choice into Global.cur_index before loading a scene, so the
 * choice survives the scene change. The checkbox handlers flip flags in Global and save them to
 * PlayerPrefs at once.
 */
using UnityEngine;

/// <summary>
/// 遊戲選擇介面的腳本
/// </summary>
public class SelectGameManager : MonoBehaviour
{
    /// <summary>
    /// 選擇遊戲的按鈕
    /// </summary>
    public GameObject[] goBtnSelectGame;
    /// <summary>
    /// 確認劇情的道具UI
    /// </summary>
    public GameObject[] goPopupUI;
    /// <summary>
    /// 關閉劇情pop的道具
    /// </summary>
    public GameObject[] goBtnClosePopup;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnEnable()
    {
        // The loop runs to Global.bGotCharacter.Length, so goBtnSelectGame needs at least that
        // many entries. Every button is reactivated first, which undoes any hiding left from a
        // previous game type.
        for (int i = 0; i < Global.bGotCharacter.Length; i++)
        {
            goBtnSelectGame[i].SetActive(true);
            goBtnSelectGame[i].GetComponent<UIButton>().isEnabled = Global.bGotCharacter[i];
        }
        // Type 1 keeps buttons 0 and 1, type 2 keeps 2 and 3, and type 3 keeps only 4. Any other
        // value leaves every button shown and opens no pop-up.
        if (Global.cur_gametype == 1)
        {
            goBtnSelectGame[2].SetActive(false);
            goBtnSelectGame[3].SetActive(false);
            goBtnSelectGame[4].SetActive(false);
            goPopupUI[0].SetActive(!Global.bUnShowPopupDes[0]);
        }
        else if (Global.cur_gametype == 2)
        {
            goBtnSelectGame[0].SetActive(false);
            goBtnSelectGame[1].SetActive(false);
            goBtnSelectGame[4].SetActive(false);
            goPopupUI[1].SetActive(!Global.bUnShowPopupDes[1]);
        }
        else if (Global.cur_gametype == 3)
        {
            goBtnSelectGame[0].SetActive(false);
            goBtnSelectGame[1].SetActive(false);
            goBtnSelectGame[2].SetActive(false);
            goBtnSelectGame[3].SetActive(false);
            goPopupUI[2].SetActive(!Global.bUnShowPopupDes[2]);
        }

    }
    void OnDisable()
    {

    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    //暴暴龍
    public void OnDino1()
    {
        // The index is set before LoadScene, so it is already in Global when the next scene
        // starts.
        Global.cur_index = 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Rungame");

    }
    //水翼龍
    public void OnDino2()
    {
        Global.cur_index = 2;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Rungame");
    }
    //鷂鷹
    public void OnBird1()
    {
        Global.cur_index = 3;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Flygame");
    }
    //游隼
    public void OnBird2()
    {
        Global.cur_index = 4;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Flygame");
    }
    //飛龍
    public void OnDragon()
    {
        Global.cur_index = 5;
        UnityEngine.SceneManagement.SceneManager.LoadScene("ToJumpgame");
    }
    /// <summary>
    /// This only hides the pop-up for now. OnEnable shows it again next time unless its hide flag
    /// is set.
    /// </summary>
    public void OnBtnClosePopup1()
    {
        goPopupUI[0].SetActive(false);
    }
    public void OnBtnClosePopup2()
    {
        goPopupUI[1].SetActive(false);
    }
    public void OnBtnClosePopup3()
    {
        goPopupUI[2].SetActive(false);
    }
    public void OnBtnCheck1()
    {
        // Each click inverts the flag, and the flag is saved as 1 or 0 under a key that ends with
        // the pop-up's index.
        Global.bUnShowPopupDes[0] = !Global.bUnShowPopupDes[0];
        PlayerPrefs.SetInt("UnShowPopupDes0", Global.bUnShowPopupDes[0] ? 1 : 0);
    }
    public void OnBtnCheck2()
    {
        Global.bUnShowPopupDes[1] = !Global.bUnShowPopupDes[1];
        PlayerPrefs.SetInt("UnShowPopupDes1", Global.bUnShowPopupDes[1] ? 1 : 0);
    }
    public void OnBtnCheck3()
    {
        Global.bUnShowPopupDes[2] = !Global.bUnShowPopupDes[2];
        PlayerPrefs.SetInt("UnShowPopupDes2", Global.bUnShowPopupDes[2] ? 1 : 0);

    }
    public void OnBtnDesGameToggle()
    {
        Global.bShowGameDes = !Global.bShowGameDes;
        PlayerPrefs.SetInt("showGameDes", Global.bShowGameDes ? 1 : 0);
    }
}
