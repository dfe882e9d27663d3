/*
 * Lists the backgrounds, each a pool of objects shown together; MainBG marks the one used when the
 * player has no background of its own. FindBackgroundID gives the index of the background whose
 * pool holds an object, or -1.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {
	[System.Serializable]
	public class BackgroundVars
	{
		public GameObject[] Pool;
		public bool MainBG;
	}

	public BackgroundVars[] Background;

	public int FindBackgroundID (GameObject obj) {
		for (int i = 0; i < Background.Length; i++) {
			foreach (GameObject item in Background[i].Pool) {
				if (item == obj)
					return i;
			}
		}
		return -1;
	}
}
