/*
 * Every 0.25 seconds shows one more of its child arrows in child order, wrapping back to only the
 * first once all are visible; activeNum starts at the child count, so three children show 1, 2, 3,
 * 1.
 */
using UnityEngine;

public class GuideArrows : MonoBehaviour
{
	private float timer = 0f;
	private int activeNum = 0;
	
	private System.Collections.Generic.List<GameObject> arrowList = new System.Collections.Generic.List<GameObject>();

	// Use this for initialization
	void Start ()
    {
		for (int i = 0; i < transform.childCount; ++i)
		{
			arrowList.Add(transform.GetChild(i).gameObject);
		}
		
		activeNum = arrowList.Count;
	}
	
	// Update is called once per frame
	void Update ()
    {
		timer += Time.deltaTime;
		if (timer >= 0.25f)
		{
			timer = 0f;
			activeNum = (activeNum % arrowList.Count) + 1;
			
			for (int i = 0; i < arrowList.Count; ++i)
			{
				arrowList[i].SetActive(activeNum > i);
			}
		}
	}
}
