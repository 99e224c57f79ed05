/*
 * Regenerates lives over time. times counts lives up to maxTimes, and timeStamp is the Unix time
 * when the next life is due. Start loads both through the delegates, which must be set by then
 * because they are called without null checks. Each second of countdown, Update calls UpdateTimes,
 * which adds every overdue life and moves the stamp past now. Changes go out through the two
 * events, and pausing or quitting schedules a notification for when lives will be full.
 */
using UnityEngine;

public class SaRecovery : MonoBehaviour {
	public int maxTimes = SaConst.maxTimes;
	public int recorveySecs = SaConst.recorveySecs;
	
	public GetTimes timesDelegate;
	public GetNextTimeStamp nextTimeStampDelegate;
	public GetNowTimeStamp nowTimeStampDelegate;

	private float duration;
	private bool bCountdown;

	private static SaRecovery current = null;
	public static SaRecovery Current {
		get {
			return current;
		}
	}

	public event OnTimesChanged eventTimesChanged;
	public event OnNextTimeStampChanged eventNextTimeStampChanged;

	private int times;
	public int Times {
		get {
			return times;
		}
		set {
			// Negative values clamp to 0.
			if (value < 0) {
				value = 0;
			}
			
			if (value != times) {
				// Dropping below full sets the stamp to now. The countdown started below then
				// moves it one interval ahead.
				if(times >= maxTimes) {
					this.TimeStamp = this.GetNowTimeStamp();
				}
				times = value;
				
				if(eventTimesChanged != null)
					eventTimesChanged.Invoke(times);
			}

			if(times < maxTimes) {
				StartCountDown();
			} else {
				StopCountDown();
			}
		}
	}
	
	private double timeStamp;
	public double TimeStamp {
		get {
			return timeStamp;
		}
		set {
			double now = this.GetNowTimeStamp();
			// The stamp can be at most one interval ahead. With now 1000, a value of 1500 becomes
			// 1300.
			if(value > now + recorveySecs) {
				value = now + recorveySecs;
			}
			
			if(value != timeStamp) {
				timeStamp = value;
				// Runs on every change, so a stamp already in the past grants lives at once.
				UpdateTimes();
				
				if(eventNextTimeStampChanged != null) {
					eventNextTimeStampChanged.Invoke(timeStamp);
				}
			}
		}
	}
	
	public double FullTimeStamp {
		get {
			if (!IsFull())
				return timeStamp + (maxTimes - times - 1) * recorveySecs;
			return 0f;
		}
	}
	
	double GetNowTimeStamp() {
		if(nowTimeStampDelegate != null) {
			return nowTimeStampDelegate.Invoke();
		} else {
			return Utils.ConvertToUnixTimestamp(System.DateTime.Now);
		}
	}
	
	void Awake() {
		// Set in Awake so other scripts can reach Current from their Start.
		current = this;
	}
	
	void Start() {
		// Writes the field directly, bypassing the setter, so loading raises no times event.
		times = timesDelegate.Invoke();
		TimeStamp = nextTimeStampDelegate.Invoke();
		// A stamp below 1, as when none was saved, starts the clock now.
		if(TimeStamp < 1)
			TimeStamp = GetNowTimeStamp ();
		
		UpdateTimes();
		
		if(!IsFull())
			StartCountDown();
		DDJni.CancelNotification(SaConst.notificationId);		
	}
	
	void OnDestroy() {
		current = null;
		timesDelegate = null;
		nextTimeStampDelegate = null;
		nowTimeStampDelegate = null;
		eventTimesChanged = null;
		eventNextTimeStampChanged = null;
	}
	
	void UpdateTimes() {
		if(!IsFull()) {
			double now = this.GetNowTimeStamp();
			if(now >= timeStamp) {
				// A stamp 650 s past gives 1 + floor(650/300) = 3 lives, never past maxTimes.
				float interval = (float)(now - timeStamp);
				int moreTimes = Mathf.FloorToInt(interval / recorveySecs);
				Times = Mathf.Min(times + 1 + moreTimes, maxTimes);
				
				MoveToNextTimeStamp();
			}
		}
	}
	
	/// <summary>
	/// Moves a past-due stamp to the first slot after now. With stamp 1000 and now 1650, the
	/// skipped slots give 1600, and one more interval gives 1900. A future stamp is left unchanged.
	/// </summary>
	void MoveToNextTimeStamp() {
		if(!IsFull()) {
			double now = this.GetNowTimeStamp();
			float interval = (float)(now - timeStamp);
			if (interval > 0f || Mathf.Approximately(interval, 0f))
			{
				int moreTimes = Mathf.FloorToInt(interval / recorveySecs); 		
				double nextTimeStamp = timeStamp + recorveySecs * moreTimes;
				
				interval = (float)(now - timeStamp);
				if (interval > 0f || Mathf.Approximately(interval, 0f)) {
					nextTimeStamp += recorveySecs;
				}
				
				TimeStamp = nextTimeStamp;
			}
		}
	}
	
	void StartCountDown() {
		// The guard stops repeated Times writes from resetting the one-second accumulator.
		if (!bCountdown) {
			duration = 0f;
			bCountdown = true;
			MoveToNextTimeStamp();
		}
	}
	
	void StopCountDown() {
		if (bCountdown) {
			duration = 0f;
			bCountdown = false;
		}
	}
	
	void Update() {
		if (bCountdown) {
			duration += Time.deltaTime;
			if (duration >= 1.0f) {
				// Subtracting instead of zeroing keeps the leftover time, so checks average one
				// per second.
				duration -= 1.0f;
				
				UpdateTimes();
				if(times == SaGameData.ShareInstance.Hearts)
					return;
			}
		}
	}
	
	public bool IsFull() {
		return times >= maxTimes;
	}
	
	public int GetCountDown() {
		if (!IsFull()) {
			double now = this.GetNowTimeStamp();
			
			// Seconds until the next life, wrapped by the interval: 250 s left gives 250, and
			// exactly 300 gives 0.
			if (timeStamp > now) {
				int secondsLeft = (int)(timeStamp - now);
				return secondsLeft % recorveySecs;
			}
		}
		return 0;
	}
	
	public void PlusOne() {
		Times = times + 1;
	}
	
	public void MinusOne()
	{
		Times = times - 1;
	}
	
	public void SetFull()
	{
		Times = maxTimes;
	}
	
	void SetFullNotification()
	{
		if (!IsFull())
		{
			double now = GetNowTimeStamp ();
			double fullTimeStamp = FullTimeStamp;
			// Schedules only when the full time is still ahead, with its delay truncated to whole
			// seconds.
			if(fullTimeStamp > now)
				DDJni.SetNotification(SaConst.notificationDes, string.Empty, (int)(fullTimeStamp - now), SaConst.notificationId);
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus)
		{
			SetFullNotification();
		}
		else
		{
			DDJni.CancelNotification(SaConst.notificationId);		
		}
	}
	
	void OnApplicationQuit() {
		// Cancels any earlier notification with this id before scheduling a new one.
		DDJni.CancelNotification(SaConst.notificationId);
		SetFullNotification();
	}
}
