/*
 * Cycles three child Segment lights, circle1 red, circle2 green and circle3 blue, so one is lit
 * and the other two are black, and switches every interval seconds.
 */
using UnityEngine;

public class TrafficLights : MonoBehaviour {

	#region Start & Update
	private Segment seg1;
	private Segment seg2;
	private Segment seg3;
	
	private float timer;
	private float interval = 1;
	private int showNO = 1;
	#endregion

	#region Start, Update
	void Start () {
		// If a named child is missing, Find returns null and GetComponent throws.
		seg1 = transform.Find("circle1").GetComponent<Segment>();
		seg2 = transform.Find("circle2").GetComponent<Segment>();
		seg3 = transform.Find("circle3").GetComponent<Segment>();
		SetLights();
	}
	
	void Update () {
		timer += Time.deltaTime;
		if (timer >= interval) { //切换信号灯颜色
			timer = 0;
			// showNO steps 1→2→3→1.
			showNO = (showNO % 3) + 1;
			SetLights();
		}
	}
	#endregion
	
	private void SetLights() {
		seg1.SetColor(showNO == 1 ? Segment.Color.Red : Segment.Color.Black);
		seg2.SetColor(showNO == 2 ? Segment.Color.Green : Segment.Color.Black);
		seg3.SetColor(showNO == 3 ? Segment.Color.Blue : Segment.Color.Black);
	}
}
