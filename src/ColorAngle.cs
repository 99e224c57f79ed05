/*
 * Holds three float arrays set in the inspector; no behaviour here.
 */
using UnityEngine;

public class ColorAngle : MonoBehaviour
{
    public float[] colorAngle1;
	public float[] colorAngle2;
	public float[] colorAngle3;
}
