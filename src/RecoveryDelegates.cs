/// <summary>
/// Sources SaRecovery reads its state from: the current lives, the next refill time and the
/// current time, both in Unix seconds.
/// </summary>
public delegate int GetTimes();
public delegate double GetNextTimeStamp();
public delegate double GetNowTimeStamp();
