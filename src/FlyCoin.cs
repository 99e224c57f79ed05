/*
 * Moves a coin from the local origin to coinButton's position through two fixed control points. t
 * counts seconds, and the one-second Destroy keeps it at about 0 to 1.
 */
using UnityEngine;

public class FlyCoin : MonoBehaviour 
{
	GameObject canvas;
	
	float t;

	Vector3 p0;
	Vector3 p1;
	Vector3 p2;
	Vector3 p3;

	void Start () 
	{
		canvas = GameObject.Find("Canvas");
		p0 = Vector3.zero;
		p1 = new Vector3(p0.x - 300, p0.y + 100);
		p2 = new Vector3(p0.x - 150, p0.y + 350);
		p3 = canvas.transform.Find("coinButton").localPosition;
		Destroy(gameObject, 1f);
	}

	void Update () 
	{
		t += Time.deltaTime;
		transform.localPosition = Utils.CalculateBezierPoint(t, p0, p1, p2, p3);
	}
}
