/*
 * Holds one float speed value set in the inspector, with no behavior.
 */
using UnityEngine;

public class SpeedChange : MonoBehaviour
{
	public float speed;
}
