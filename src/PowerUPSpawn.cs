/*
 * Marks a place in a wave where LevelManager may drop a power-up. DefaultPosition keeps where it
 * woke, for LevelManager to put it back when the wave is reused.
 */
using UnityEngine;

public class PowerUPSpawn : MonoBehaviour {
	[HideInInspector]
	public Vector3 DefaultPosition;

	void Awake () {
		DefaultPosition = transform.position;
	}
}
