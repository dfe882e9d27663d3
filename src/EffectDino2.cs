/*
 * Works like EffectDino1 without the fire effect. It exposes effect, mushroom, sound and joystick
 * hooks for the model, and keeps issueModel pinned to its local origin. Effects are hidden on
 * enable, skipping unassigned slots, and footsteps and eating play one-shot on the parent's
 * AudioSource.
 */
using UnityEngine;

public class EffectDino2 : MonoBehaviour {

	public GameObject 	effPang;
	public GameObject 	effStar;
	public GameObject 	effQuestion;
	public GameObject 	effHappy;

	public GameObject	goMushroom;

	public GameObject	issueModel;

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
		if (this.effPang != null)
			this.effPang.SetActive(false);
		
		if (this.effStar != null)
			this.effStar.SetActive(false);
		
		if (this.effQuestion != null)
			this.effQuestion.SetActive(false);
		
		if (this.effHappy != null)
			this.effHappy.SetActive(false);

		// Resets issueModel to the local origin on enable, on disable and through SetModelPos, so
		// an offset from one showing never carries into the next.
		issueModel.transform.localPosition = new Vector3(0, 0, 0);
	}

	public void EnableJoystick()
	{
		// Searches the scene for an ETCJoystick on each call; nothing happens if none exists.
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
		this.transform.parent.GetComponent<AudioSource>().PlayOneShot(sndWalk);
	}
	
	public void PlayEatSound()
	{
		this.transform.parent.GetComponent<AudioSource>().PlayOneShot(sndEat);
	}

	public void SetModelPos()
	{
		issueModel.transform.localPosition = new Vector3(0, 0, 0);
	}

	void OnDisable()
	{
		issueModel.transform.localPosition = new Vector3(0, 0, 0);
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
