/*
 * Holds one integer color value set in the inspector, with no behavior.
 */
using UnityEngine;

public class SpecColor : MonoBehaviour
{
	public int color = 0;
}
