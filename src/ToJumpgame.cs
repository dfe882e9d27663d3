/*
 * Switches the screen to portrait, waits about half a second of frame time, then loads Jumpgame
 * exactly once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 進入到遊玩場景動畫
/// </summary>
public class ToJumpgame : MonoBehaviour
{
    private float time;
    private bool bLoad;
    // Use this for initialization
    void Start()
    {
        Screen.orientation = ScreenOrientation.Portrait;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // Without bLoad, every later frame would call LoadScene again until the switch took
        // effect.
        if (time >= 0.5f && !bLoad)
        {
            LoadScene();
            bLoad = true;
        }
    }
    /// <summary>
    /// 進入Jumpgame場景
    /// </summary>
    void LoadScene()
    {
        SceneManager.LoadScene("Jumpgame");
    }
}
