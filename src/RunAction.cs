/*
 * Runs a one-off effect chosen by obstacleNO when Run is called. Values 91–93 swap the child
 * worm's sprite by colour and let it fall. Values 105–107 set the child ScaleAction to one
 * repetition. Value 108 scatters the star children in a ring and destroys the object after 3 s.
 * Update drives the fall once freeFall is set.
 */
using UnityEngine;

public class RunAction : MonoBehaviour
{
		public int obstacleNO;
		public float gravity = 10.0f;
		public Sprite[] wormSprites;

		private bool freeFall = false;
		private float speedY = 0.0f;
	
		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (freeFall) {
						// speedY grows more negative each frame, so the fall speeds up. After one
						// second at gravity 10 it is -10 units per second.
						speedY -= gravity * Time.deltaTime;
						if (obstacleNO >= 91 && obstacleNO <= 93) {
								Transform worm = transform.Find ("worm");
								worm.Translate (0, speedY * Time.deltaTime, 0);
                                Destroy(gameObject, 2f);
						} else {
								transform.Translate (0, speedY * Time.deltaTime, 0);
						}
				}
		}

		public void Run ()
		{
	        if (obstacleNO >= 91 && obstacleNO <= 93)
	        {
				Transform worm = transform.Find ("worm");
			if (worm != null)
			{
				freeFall = true;
				// Segment colours start at 1, so colour 1 picks wormSprites[0].
				worm.GetComponent<SpriteRenderer>().sprite = wormSprites[worm.GetComponent<Segment>().color - 1];
			}
			
		}
		else if (obstacleNO >= 105 && obstacleNO <= 107) {
				gameObject.GetComponentInChildren<ScaleAction> ().times = 1;
		} else if (obstacleNO == 108) {
				GameObject[] children = Global.GetChildrenByName (gameObject, "star");
				for (int i = 0; i < children.Length; i++) {
						// Stars are spread evenly. With four stars the angles are 0, 90, 180 and
						// 270 degrees; each star sits 0.2 units out and moves off at 3 units per
						// second.
						float angle = i * Mathf.PI * 2 / children.Length;
						GameObject obj = children [i];
						float x = transform.position.x + Mathf.Cos (angle) * 0.2f;
						float y = transform.position.y + Mathf.Sin (angle) * 0.2f;
						obj.transform.position = new Vector3 (x, y, 0);
						obj.GetComponent<Motion> ().velocity = new Vector3 (Mathf.Cos (angle) * 3, Mathf.Sin (angle) * 3, 0);
				    }
				
				Destroy (gameObject, 3);
		}
	}
}
