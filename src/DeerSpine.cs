/*
 * Once isStart is set, switches the Spine deer between standing and sitting at random intervals of
 * 15 to 20 seconds.
 */
using UnityEngine;

public class DeerSpine : MonoBehaviour 
{
	[HideInInspector]
	public bool isStart = false;

	SkeletonAnimation deerAnim;
	int state = 0;
	float changeStateTime;
	float timer = 0;

	// Use this for initialization
	void Start () 
	{
		deerAnim = gameObject.GetComponent<SkeletonAnimation>();
		SetChangeStateTime();
	}

	void SetChangeStateTime()
	{
		changeStateTime = UnityEngine.Random.Range(15f, 20f);
	}

	// Update is called once per frame
	void Update () 
	{
		if (isStart)
		{
			timer += Time.deltaTime;
			if (timer > changeStateTime)
			{
				timer = 0;
				SetChangeStateTime();
				// State flips between 0 and 1, so the first change plays sit; each change plays
				// its transition once and then queues the looping idle with no delay.
				state = (state + 1) % 2;
				if (state == 0)
				{
					deerAnim.state.SetAnimation(0, "map_1_deer_stand", false);
					deerAnim.state.AddAnimation(0, "map_1_deer_stand_idle", true, 0);
				}
				else
				{
					deerAnim.state.SetAnimation(0, "map_1_deer_sit", false);
					deerAnim.state.AddAnimation(0, "map_1_deer_sit_idle", true, 0);
				}
			}
		}
	}
}
