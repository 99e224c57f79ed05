/*
 * While isMove is set, moves the object along its own Y axis at speedY units per second.
 */
using UnityEngine;

public class UpAction : MonoBehaviour
{
	public float speedY = 2f;
	public bool isMove = false;

	void Start ()
	{
	
	}
	
	void Update () {
		if (isMove) {
			transform.Translate(0f, speedY * Time.deltaTime, 0f);
		}
	}
}
