/*
 * Carries only a destPos vector and has no behaviour of its own.
 */
using UnityEngine;

public class Gateway : MonoBehaviour {
	public Vector3 destPos;
	
	public Gateway() {
	}
}
