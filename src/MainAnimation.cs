/*
 * Once StartFillAmount is called, Update raises the BackGround2 texture's fill by elapsed time,
 * reaching 1 after one second.
 */
using UnityEngine;

public class MainAnimation : MonoBehaviour {

	bool bStartFill = false;
	float per = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (bStartFill)
		{
			per += Time.deltaTime / 1f;
			this.transform.FindChild("BackGround2").GetComponent<UITexture>().fillAmount = per;
		}
	}

	public void StartFillAmount()
	{
		this.bStartFill = true;
	}
}
