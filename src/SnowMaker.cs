/*
 * Every interval seconds, makes a snowPrefab copy at a random x within ±range under this object
 * and hands it lifeTime and speed if it carries a Snow component.
 */
using UnityEngine;

public class SnowMaker : MonoBehaviour {
	#region Public Variables

	public GameObject snowPrefab;
	
	public float interval = 1;	// 定时砸落冰柱
	public float lifeTime = 10;
	public float speed = 1;		// The speed of the missile.
	public float range = 10;	// 砸落范围
	#endregion

	#region Private Variables
	private float timer;
	#endregion

	void Start () {
		
	}

	void Update () {
		timer += Time.deltaTime;
		if (timer >= interval) { // 计时
			timer = 0;
			
			GameObject go = Instantiate(snowPrefab) as GameObject;
			go.transform.position = new Vector3(Random.Range(- range, range), 0, 0);
			// worldPositionStays false turns the random x into an offset from the maker.
			go.transform.SetParent(transform, false);
			Snow snow = go.GetComponent<Snow>();
			if (snow != null) {
				snow.lifeTime = lifeTime;
				snow.speed = speed;
			}
		}
	}
}
