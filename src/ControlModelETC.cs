/*
 * Sets the Animator bool bMove each late update: true while either joystick axis is non-zero,
 * false when both are zero.
 */
using UnityEngine;

public class ControlModelETC : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void LateUpdate ()
	{
		if (ETCInput.GetAxis("Vertical") != 0 || ETCInput.GetAxis("Horizontal") != 0)
		{
			GetComponent<Animator>().SetBool("bMove", true);
		}
		
		if (ETCInput.GetAxis("Vertical") == 0 && ETCInput.GetAxis("Horizontal") == 0)
		{
			GetComponent<Animator>().SetBool("bMove", false);
		}
	}
}
