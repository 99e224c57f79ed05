/*
 * Registry that ticks every added SaTimer once per frame with the frame's delta time.
 */
using System.Collections.Generic;

using UnityEngine;

public class SaTimerMgr : MonoBehaviour {
	private List<SaTimer> timers = new List<SaTimer>();
	
	private static SaTimerMgr current = null;
	public static SaTimerMgr Current {
		get {
			return current;
		}
	}
	
	public void AddTimer(SaTimer timer) {
		timers.Add(timer);
	}
	
	public void RemoveTimer(SaTimer timer) {
		timers.Remove(timer);
	}
	
	void Awake() {
		current = this;	
	}
	
	void OnDestroy() {
		current = null;
	}
	
	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;
		
		// Runs backwards so a timer that removes itself during its Update does not cause the next
		// timer to be skipped.
		for(int i = timers.Count - 1; i >= 0; --i)
			timers[i].Update(dt);
	}
}
