/*
 * Moves a line that follows the player along the level's axis. DelayMoving turns movement on after
 * a one-second wait and StopMoving turns it off. While moving, Update advances the line each frame
 * and pins its other coordinate to the player's. StepBack places it a set distance behind the
 * player. direction must be set before any of these, and the player is found by name in Start.
 */
using System.Collections;

using UnityEngine;

public class Deadline : MonoBehaviour {
	/// <summary>
	/// World units per second. At 60 frames per second that is about 0.0117 units per frame.
	/// </summary>
	const float moveSpeed = 0.7f;

	/// <summary>
	/// Kept so StopMoving can cancel the one-second wait before it sets moving.
	/// </summary>
	private IEnumerator movingCoroutine;
	private GameObject player;

	[HideInInspector]
	public bool moving;

	[HideInInspector]
	public LevelDir direction;

	// Use this for initialization
	void Start () {
		player = GameObject.Find("player");
	}
	
	public void DelayMoving() {
		movingCoroutine = _DelayMoving();
		StartCoroutine(movingCoroutine);
	}

	IEnumerator _DelayMoving() {
		yield return new WaitForSeconds(1.0f);
		moving = true;
	}

	public void StopMoving() {
		moving = false;
		StopCoroutine(movingCoroutine);
	}

	/// <summary>
	/// Sets only the axis coordinate, relative to the player. For example, with Up, the player at y
	/// 5 and distance 2, the line goes to y 3.
	/// </summary>
	public void StepBack(float distance)
	{
		if (direction == LevelDir.Up)
		{
			transform.position = new Vector3(transform.position.x, player.transform.position.y - distance, 0.0f);
		}
		else if (direction == LevelDir.Down)
		{
			transform.position = new Vector3(transform.position.x, player.transform.position.y + distance, 0.0f);
		}
		else if (direction == LevelDir.Left)
		{
			transform.position = new Vector3(player.transform.position.x + distance, transform.position.y, 0.0f);
		}
		else if (direction == LevelDir.Right)
		{
			transform.position = new Vector3(player.transform.position.x - distance, transform.position.y, 0.0f);
		}
	}

	// Update is called once per frame
	void Update () {
		if (moving)
		{
			if (direction == LevelDir.Up)
			{
				transform.Translate(0, moveSpeed * Time.deltaTime, 0);
				transform.position = new Vector3 (player.transform.position.x, transform.position.y, 0.0f);
			}
			else if (direction == LevelDir.Down)
			{
				transform.Translate(0, -moveSpeed * Time.deltaTime, 0);
				transform.position = new Vector3 (player.transform.position.x, transform.position.y, 0.0f);
			}
			else if (direction == LevelDir.Left)
			{
				// Left and Right still translate along the local Y axis, so horizontal travel
				// depends on the object's rotation. World Y is then snapped to the player's.
				transform.Translate(0, moveSpeed * Time.deltaTime, 0);
				transform.position = new Vector3 (transform.position.x, player.transform.position.y, 0.0f);
			}
			else if (direction == LevelDir.Right)
			{
				transform.Translate (0, -moveSpeed * Time.deltaTime, 0);
				transform.position = new Vector3 (transform.position.x, player.transform.position.y, 0.0f);
			}
		}
	}
}
