using UnityEngine;

public class Dandelion : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Sorting order 49 sets where the particles draw among sprites sharing their layer.
		gameObject.GetComponent<ParticleSystem>().renderer.sortingOrder = 49;
	}
}
