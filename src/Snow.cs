/*
 * Moves down in local space at speed units per second each frame, counting lifeTime down, and
 * destroys itself once lifeTime reaches zero.
 */
using UnityEngine;

public class Snow : MonoBehaviour {

	#region Public Variables
	[HideInInspector] public float lifeTime;
	[HideInInspector] public float speed;
	#endregion
	
	void Start () {
	
	}

	void Update () {
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0) { // Destroy the missile in some seconds.
			Destroy(this.gameObject);
		} else {
			transform.Translate(0, - speed * Time.deltaTime, 0);
		}
	}
}
