/*
 * Interval timer ticked by SaTimerMgr. When time runs out it calls the delegate, then either
 * carries the overshoot into the next interval or removes itself if it runs only once.
 */
using UnityEngine;

public class SaTimer {
	
	public float interval;
	public bool repeated = true;
	private float elapsed;
	
	public OnTimeOut timeoutDelegate;
	
	public SaTimer(float interval, OnTimeOut timeout, bool repeated = true) {
		this.interval = interval;
		this.repeated = repeated;
		this.timeoutDelegate = timeout;
	}
	
	public void Invalid() {
		timeoutDelegate = null;
		
		SaTimerMgr.Current.RemoveTimer(this);
	}
	
	public void Update(float dt) {
		elapsed += dt;
		if(elapsed >= interval) {
			if(timeoutDelegate != null)
				timeoutDelegate(this);
			
			if(repeated)
				elapsed -= interval;
			else
				Invalid();
		}
	}
}
