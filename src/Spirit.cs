/*
 * Moves the object once through sites in order, pausing stayTime seconds after each arrival, and
 * stops at the last site; sites must be non-empty when Start runs.
 */
using UnityEngine;

public class Spirit : MonoBehaviour {
	#region public variable
	public float speed = 2;		// 移动速度
	public float stayTime = 2;	// 停留时间
	public GameObject[] sites;	// 站点列表	
	#endregion

	#region private variable
	private int siteNO;
	private float moveTimer;
	private float stayTimer;
	#endregion
	
	#region start & update
	void Start () {
		this.transform.position = sites[siteNO].transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (stayTimer > 0) { // 停留
			stayTimer -= Time.deltaTime;
		} else if (siteNO < sites.Length - 1) {
			Vector3 moveV = (sites[siteNO + 1].transform.position - sites[siteNO].transform.position);
			transform.Translate(moveV.normalized * speed * Time.deltaTime);
			float tm = moveV.magnitude / speed;
			moveTimer += Time.deltaTime;
			if (moveTimer >= tm) { // 到站
				moveTimer = 0;
				siteNO ++;
				stayTimer = stayTime;
			}
		}
	}
	#endregion
}
