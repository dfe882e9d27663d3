/*
 * Holds a vertical position for a wave and checks whether any of its LevelObj objects are still
 * active.
 */
using UnityEngine;

public class WaveSettings : MonoBehaviour {
	public float PosY;

	void Start () {
	
	}
	
	public bool AreAllChildrenObjsInActive() {
		// The search includes inactive children and the object itself.
		var childrenObjs = this.gameObject.GetComponentsInChildren<Transform> (true);
		foreach (Transform childrenObj in childrenObjs) {
			if (childrenObj.gameObject.active)
				if (childrenObj.gameObject.GetComponent<LevelObj>())
					return false;
		}
			
		return true;
	}
}
