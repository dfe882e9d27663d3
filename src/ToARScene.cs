/*
 * Switches the screen to landscape and sets Global.bFromGameScene, then loads ARScene once after
 * about half a second of frames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 用來進入AR場景
/// </summary>
public class ToARScene : MonoBehaviour
{
    private float time;
    private bool bLoad;
    // Use this for initialization
    void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Global.bFromGameScene = true;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // bLoad keeps LoadScene from being called again on the frames that run before the scene
        // actually changes.
        if (time >= 0.5f && !bLoad)
        {
            LoadScene();
            bLoad = true;
        }
    }
    /// <summary>
    /// 進入AR場景
    /// </summary>
    void LoadScene()
    {
        SceneManager.LoadScene("ARScene");
    }
}
