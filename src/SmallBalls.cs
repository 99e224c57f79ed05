/*
 * Spawns ballNum balls evenly around a circle of radius ballRadius and colors them in three equal
 * groups. When move is on, each frame it pushes them all in or out together so the ring breathes
 * between ballRadius and ballRadius * scaleFactor.
 */
using UnityEngine;

public class SmallBalls : MonoBehaviour
{
	public enum BallShape {
		None = 0,
		Circle = 1,
		Square = 2,
	}

	public GameObject ballPrefab;
	public BallShape shape;
	public bool move = false;

	public int ballNum;
	public float ballRadius;
	public float ballSpeed;
	public float scaleFactor;

	private GameObject[] balls;
	private float circleRadius;
	private float circleSign = 1f;
	void Start () {
		if (shape == BallShape.Circle) {
			// For other shapes circleRadius starts at 0.
			circleRadius = ballRadius;
		}

		balls = new GameObject[ballNum];
		for (int j = 0; j < ballNum; j++) {
			GameObject go = (GameObject)Instantiate(ballPrefab);
			balls[j] = go;
			go.transform.parent = transform;
			
			float x = ballRadius * Mathf.Cos(2 * Mathf.PI * j / ballNum);
			float y = ballRadius * Mathf.Sin(2 * Mathf.PI * j / ballNum);
			go.transform.localPosition = new Vector3(x, y, 0f);

			//set color
			int colorNO = j * 3 / ballNum + 1;
			go.GetComponent<Segment>().SetColor(colorNO);
		}
	}
	
	void Update () {
		if (ballNum <= 0 || !move) {
			return;
		}
		// circleRadius advances once per frame, shared by every ball.
		circleRadius += circleSign * ballSpeed * Time.deltaTime;
		// The direction flips on reaching either bound. For example, ballRadius 1 and scaleFactor
		// 1.5 oscillate between 1 and 1.5.
		if (circleRadius >= ballRadius * scaleFactor || circleRadius <= ballRadius) {
			circleSign = -circleSign;
		}
		for (int j = 0; j < balls.Length; j++) {
			GameObject go = balls[j]; 
			// Each ball's angle is read back from its current position, so only the distance from
			// the center changes.
			float angle = Mathf.Atan2(go.transform.localPosition.y, go.transform.localPosition.x);

			float x = circleRadius * Mathf.Cos(angle);
			float y = circleRadius * Mathf.Sin(angle);
			go.transform.localPosition = new Vector3(x, y, 0f);
		}
	}
}
