/*
 * Supplies public hooks for the creature model: showing effect objects, turning fire on and off,
 * hiding and showing the mushroom prop, playing walk and eat sounds, and switching the scene's
 * ETCJoystick. OnEnable hides every assigned effect so each showing starts without leftovers,
 * skipping unassigned slots.
 */
using UnityEngine;

public class EffectDino1 : MonoBehaviour {

	public GameObject 	effPang;
	public GameObject 	effStar;
	public GameObject 	effQuestion;
	public GameObject 	effHappy;
	public GameObject	effFire;

	public GameObject	goMushroom;

	public AudioClip 	sndWalk;
	public AudioClip 	sndEat;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		if (this.effFire != null)
			this.effFire.SetActive(false);
		
		if (this.effQuestion != null)
			this.effQuestion.SetActive(false);
		
		if (this.effPang != null)
			this.effPang.SetActive(false);
		
		if (this.effStar != null)
			this.effStar.SetActive(false);
		
		if (this.effHappy != null)
			this.effHappy.SetActive(false);
	}
	
	/// <summary>
	/// Finds the first ETCJoystick in the scene on each call. ARSceneManager.OnBtnEatAction
	/// deactivates it, and this reactivates it.
	/// </summary>
	public void EnableJoystick()
	{
		if (FindObjectOfType<ETCJoystick>() != null)
		{
			FindObjectOfType<ETCJoystick>().activated = true;
		}
	}
	
	public void DisableJoystick()
	{
		if (FindObjectOfType<ETCJoystick>() != null)
		{
			FindObjectOfType<ETCJoystick>().activated = false;
		}
	}
	
	public void ShowPang()
	{
		this.effPang.SetActive(true);
	}
	
	public void ShowStar()
	{
		effStar.SetActive(true);
	}
	
	public void ShowQuestion()
	{
		effQuestion.SetActive(true);
	}
	
	public void ShowHappy()
	{
		effHappy.SetActive(true);
	}

	public void PlayWalkSound()
	{
		// Needs an AudioSource on the parent object. PlayOneShot lets the sound play over that
		// source's current clip.
		this.transform.parent.GetComponent<AudioSource>().PlayOneShot(sndWalk);
	}

	public void PlayEatSound()
	{
		this.transform.parent.GetComponent<AudioSource>().PlayOneShot(sndEat);
	}

	public void ShowFire()
	{
		this.effFire.SetActive(true);
	}

	public void UnShowFire()
	{
		this.effFire.SetActive(false);
	}

	public void HideMushroom()
	{
		this.goMushroom.SetActive(false);
	}

	public void ShowMushroom()
	{
		this.goMushroom.SetActive(true);
	}
}
