/*
 * Starts loading ARScene asynchronously and copies the operation's progress into the loading bar's
 * fill every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : MonoBehaviour
{
	public GameObject goLoadingBar;

	private AsyncOperation ao = null;

	// Use this for initialization
	void Start ()
	{
		ao = SceneManager.LoadSceneAsync("ARScene");
	}
	
	// Update is called once per frame
	void Update ()
	{
		goLoadingBar.GetComponent<UISprite>().fillAmount = ao.progress;
	}
}
