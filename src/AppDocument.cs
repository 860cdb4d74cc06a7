using UnityEngine;

/// <summary>
/// The game's shared state: chosen city and stage, move and hint counters, gauge constants, settings.
/// </summary>
public class AppDocument : Singleton<AppDocument>
{
	public int city = 0;
	public int stage = 0;
	public int hintIndex = 0;
	public int moveCount = 0;
	public Record currentRecord;
	
	// A gauge count equal to infiniteGauge means unlimited; oldInfiniteGauge was that value in the
	// old inventory. The gauge refills one every timeTick seconds while below maxGauge.
	public int infiniteGauge = 999;
	public int oldInfiniteGauge = 99;
	public int maxGauge = 20;
	public float timeTick = 300.0f;
	
	const int freeHintsNotificationID = 1;
	const int freeHintsDelay = 24 * 60 * 60;
	const string freeHintsKey = "freeHintsTime";
	
	public AppConfig config
	{
		get { return Singleton<RecordContainer>.Instance.Info.config; }
	}
	
	/// <summary>
	/// Clamps city and stage into the stage data and points currentRecord at that stage's record.
	/// </summary>
	public void Normalize()
	{
		StageContainer container = Singleton<StageContainer>.Instance;
		city = Mathf.Clamp(city, 0, container.ListInfo.Count - 1);
		StageInfo info = container[city];
		stage = Mathf.Clamp(stage, 0, info.listStage.Count - 1);
		currentRecord = Singleton<RecordContainer>.Instance.Info.GetCityInfo(info.name).GetRecordInfoByTagNum(stage + 1);
	}
	
	/// <summary>
	/// With tips on, a local notice about free hints is scheduled; with tips off it is cancelled.
	/// </summary>
	public void FreeHintsNotificaton()
	{
		NativeNotification.Cancel(freeHintsNotificationID);
		if (config.tip)
			NativeNotification.Schedule(freeHintsNotificationID, freeHintsDelay, "Free hints", "Free hints are waiting for you!");
	}
	
	/// <summary>
	/// Seconds left until the free hints are due. The due time is kept in PlayerPrefs; the first run starts it.
	/// </summary>
	public float FreeHintsWait()
	{
		if (!PlayerPrefs.HasKey(freeHintsKey))
			NextFreeHints();
		System.TimeSpan left = System.DateTime.Parse(PlayerPrefs.GetString(freeHintsKey)) - System.DateTime.UtcNow;
		return Mathf.Max(0f, (float)left.TotalSeconds);
	}
	
	/// <summary>
	/// The next free hints are due after freeHintsDelay, and with tips on their notice is scheduled.
	/// </summary>
	public void NextFreeHints()
	{
		PlayerPrefs.SetString(freeHintsKey, System.DateTime.UtcNow.AddSeconds(freeHintsDelay).ToString());
		FreeHintsNotificaton();
	}
}
