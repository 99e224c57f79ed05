/*
 * Holds three inspector-set float arrays of color angles, with no behavior.
 */
using UnityEngine;

public class Square : MonoBehaviour
{
	public float[] colorAngle1;
	public float[] colorAngle2;
	public float[] colorAngle3;
}
