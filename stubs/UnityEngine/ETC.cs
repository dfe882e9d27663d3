/*
 * Stand-in for Easy Touch Controls: an on-screen ETCJoystick whose axes the host sets, read through
 * ETCInput.GetAxis("Horizontal"/"Vertical").
 */
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
	/// <summary>A deactivated joystick ignores the thumb and reads 0.</summary>
	public bool activated = true;
	/// <summary>Where the player holds the thumb, -1..1 each; set by the host.</summary>
	public float axisX, axisY;
	public bool inverted { get; private set; }

	public void InvertAxis(bool invert) { inverted = invert; }
}

public static class ETCInput
{
	public static float GetAxis(string axisName)
	{
		ETCJoystick stick = Object.FindObjectOfType<ETCJoystick>();
		if (stick == null || !stick.activated) return 0;
		float value = axisName == "Horizontal" ? stick.axisX : axisName == "Vertical" ? stick.axisY : 0;
		return stick.inverted && value != 0 ? -value : value;
	}
}
