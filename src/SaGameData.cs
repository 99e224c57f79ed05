/*
 * A lazily created singleton linking SaRecovery to saved data. Hearts are read from the Hearts
 * pref and written through Global.SetHearts. The next-life timestamp is kept in memory, saved
 * under the SaGameData key and pushed to SaRecovery.Current. No instance is created while the app
 * is quitting, so ShareInstance can return null then.
 */
using UnityEngine;
using static Platform;



public class SaGameData {
	private double heartStamp;
	private static SaGameData shareInstance;
	
	public static SaGameData ShareInstance {
		get {
			if (shareInstance == null
			    && !UnityMessenger.applicationIsQuitting) {
				shareInstance = new SaGameData();
				shareInstance.ReadOnLocal();
			}
			
			return shareInstance;
		}
	}
	
	public int Hearts {
		get {
			return PlayerPrefs.GetInt("Hearts");
		}
		set {
			if (Hearts != value)
				Global.SetHearts(value, true, false);
		}
	}
	
	public double HeartStamp
	{
		get
		{
			return heartStamp;
		}
		set
		{
			// An unchanged value skips both the save and the push to SaRecovery.
			if (value != heartStamp)
			{
				heartStamp = value;
				SaveOnLocal();
				SaRecovery.Current.TimeStamp = value;
			}
		}
	}
	
	public int GetTimes() {
		return Hearts;
	}
	
	public double GetNextTimeStamp() {
		return heartStamp;
	}
	
	public void OnTimesChanged(int to) {
		Hearts = to;
	}
	
	public void OnNextTimeStampChanged(double to) {
		if (heartStamp != to)
		{
			HeartStamp = to;
		}
	}
	
	public void ReadOnLocal() {
		string str = PlayerPrefs.GetString(SaConst.kSaGameData);
		
		// With nothing stored, the stamp keeps its default of 0.
		if (str != null && str.Length > 0) {
			// Invariant culture on both read and write keeps the decimal separator the same across
			// device locales. Text that cannot be parsed resets the stamp to 0.
			if (!double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out heartStamp))
				heartStamp = 0;
		}
	}
	
	public void SaveOnLocal() {
		PlayerPrefs.SetString(SaConst.kSaGameData, heartStamp.ToString(System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}
}
