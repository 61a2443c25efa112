/*
 * Holds the game's saved state behind typed calls, each mapped to a fixed KTPlayerPrefs key.
 * Speed, jump and drift records overwrite their value, while mission hit counts are kept only when
 * higher. Totals and money are added to. The turn indices rotate through a fixed count and save
 * the next one on each read. Collected coins live only in memory for the current run.
 * GetiOSVersion parses the major and minor number out of SystemInfo.operatingSystem.
 */
using UnityEngine;

/// <summary>
/// The game's saved state and settings: records, totals, money, loot, reminders and the choices
/// made in the menus. Saved values go through KTPlayerPrefs.
/// </summary>
public static class Controller {

	/// <summary>
	/// Collideable and FlyingObject compare their mission mode with this one to decide whether a
	/// hit scores.
	/// </summary>
	public static Constants.GameType gameType = Constants.GameType.kGameNone;
	public static int vehicleNumber = 1;

	// How many starting points, background tracks and repair clips the game scene holds.
	public const int startingPointsCount = 2;
	public const int backgroundMusicCount = 2;
	public const int repairClipsCount = 2;

	/// <summary>
	/// The times are in seconds: 21600, 86400, 172800 and 259200.
	/// </summary>
	public const int hours6Time = 6 * 60 * 60;
	public const int hours24Time = 24 * 60 * 60;
	public const int hours48Time = 48 * 60 * 60;
	public const int hours72Time = 72 * 60 * 60;
	public const int hours6Reward = 2000;
	public const int hours24Reward = 2000;
	public const int hours48Reward = 2000;
	public const int hours72Reward = 2000;

	public static bool isAmazon = false;
	public static string amazonPackageName = "com.example.motorbike";
	public static string googlePackageName = "com.example.motorbike";
	public static string appleId = "000000000";

	// Coins of the current run only; they are not saved.
	static int collectedCoins = 0;

	public static void Init()
	{
		// A missing or non-positive saved vehicle number falls back to vehicle 1.
		vehicleNumber = KTPlayerPrefs.GetInt ("VehicleNumber");
		if (vehicleNumber <= 0)
			vehicleNumber = 1;
	}

	#region Records

	public static int GetRecordSpeed() { return KTPlayerPrefs.GetInt ("RecordSpeed"); }
	/// <summary>
	/// These setters overwrite without comparing, so the caller must check that a value beats the
	/// record.
	/// </summary>
	public static void UpdateRecordSpeed(int val) { KTPlayerPrefs.SetInt ("RecordSpeed", val); }
	public static int GetRecordJump() { return KTPlayerPrefs.GetInt ("RecordJump"); }
	public static void UpdateRecordJump(int val) { KTPlayerPrefs.SetInt ("RecordJump", val); }
	public static int GetRecordDrift() { return KTPlayerPrefs.GetInt ("RecordDrift"); }
	public static void UpdateRecordDrift(int val) { KTPlayerPrefs.SetInt ("RecordDrift", val); }

	public static int GetBarrelsHitRecord() { return KTPlayerPrefs.GetInt ("BarrelsHit"); }
	public static void UpdateBarrelsHit(int val) { UpdateHitRecord ("BarrelsHit", val); }
	public static int GetHelisHitRecord() { return KTPlayerPrefs.GetInt ("HelisHit"); }
	public static void UpdateHelisHit(int val) { UpdateHitRecord ("HelisHit", val); }
	public static int GetPlanesHitRecord() { return KTPlayerPrefs.GetInt ("PlanesHit"); }
	public static void UpdatePlanesHit(int val) { UpdateHitRecord ("PlanesHit", val); }
	public static int GetScoreRecord() { return KTPlayerPrefs.GetInt ("ScoreHit"); }
	public static void UpdateScoreHit(int val) { UpdateHitRecord ("ScoreHit", val); }

	static void UpdateHitRecord(string key, int val)
	{
		// A mission count is kept only when it beats the saved record.
		if (val > KTPlayerPrefs.GetInt (key))
			KTPlayerPrefs.SetInt (key, val);
	}

	#endregion Records

	#region Totals and money

	public static void UpdateTotalDistance(int val) { AddTo ("TotalDistance", val); }
	public static void UpdateTotalJump(int val) { AddTo ("TotalJump", val); }
	public static void UpdateTotalDrift(int val) { AddTo ("TotalDrift", val); }
	public static int GetMoney() { return KTPlayerPrefs.GetInt ("Money"); }

	public static void UpdateMoney(int val)
	{
		// A zero change skips the write.
		if (val != 0)
			AddTo ("Money", val);
	}

	static void AddTo(string key, int val)
	{
		// This is a read-add-write, so a negative value subtracts. For example, Money 500 with
		// -200 gives 300.
		KTPlayerPrefs.SetInt (key, KTPlayerPrefs.GetInt (key) + val);
	}

	#endregion Totals and money

	#region Turns

	// Each call gives the next index in turn, wrapping at the number the game scene holds.
	public static int GetStartingPoint() { return NextIndex ("StartingPoint", startingPointsCount); }
	public static int GetBackgroundMusicIndex() { return NextIndex ("BackgroundMusic", backgroundMusicCount); }
	public static int GetRepairClipIndex() { return NextIndex ("RepairClip", repairClipsCount); }

	static int NextIndex(string key, int count)
	{
		// Taking the modulo on read keeps a stored value in range. With count 2: stored 0 returns
		// 0 and saves 1, the next call returns 1 and saves 0, and a stored 5 returns 1.
		int index = KTPlayerPrefs.GetInt (key) % count;
		KTPlayerPrefs.SetInt (key, (index + 1) % count);
		return index;
	}

	#endregion Turns

	#region Coins and loot

	public static int GetCollectedCoins() { return collectedCoins; }
	public static void ResetCoinsCount() { collectedCoins = 0; }
	public static void CoinCollected() { collectedCoins++; }

	public static bool IsGameCompleteShown() { return KTPlayerPrefs.GetInt ("GameCompleteShown") == 1; }
	public static void GameCompleteShown() { KTPlayerPrefs.SetInt ("GameCompleteShown", 1); }

	public static bool IsLootCollected(int id, int val) { return KTPlayerPrefs.GetInt (LootKey (id, val)) == 1; }
	public static void CollectLoot(int id, int val) { KTPlayerPrefs.SetInt (LootKey (id, val), 1); }

	static string LootKey(int id, int val)
	{
		// For example, id 2 and value 3 give the key "Loot2_3".
		return "Loot" + id + "_" + val;
	}

	#endregion Coins and loot

	#region Time and reminders

	// Seconds since 1970; 0 when never set.
	public static long GetLastTime() { return KTPlayerPrefs.GetLong ("LastTime"); }
	public static void SetTime(long time) { KTPlayerPrefs.SetLong ("LastTime", time); }

	public static bool IsNotificationScheduled(int id) { return KTPlayerPrefs.GetInt ("Notification" + id) == 1; }
	public static void NotificationScheduled(int id) { KTPlayerPrefs.SetInt ("Notification" + id, 1); }
	/// <summary>
	/// 0 marks the reminder as not scheduled, the same as a key never set.
	/// </summary>
	public static void NotificationUnScheduled(int id) { KTPlayerPrefs.SetInt ("Notification" + id, 0); }

	#endregion Time and reminders

	/// <summary>
	/// The version number in SystemInfo.operatingSystem, e.g. 8.1 for "iPhone OS 8.1.2"; 0 when it
	/// holds none.
	/// </summary>
	public static float GetiOSVersion()
	{
		string os = SystemInfo.operatingSystem;
		// Parsing starts at the first digit, skipping a name such as "iPhone OS ".
		int start = os.IndexOfAny ("0123456789".ToCharArray ());
		if (start < 0)
			return 0f;
		// Only the first space-separated token is used, split at dots: "17.0" gives ["17", "0"],
		// and "8.1.2" gives ["8", "1", "2"].
		string[] parts = os.Substring (start).Split (' ')[0].Split ('.');
		float version = 0f;
		// Only major.minor is parsed, so "8.1.2" gives 8.1 and a lone "10" gives 10; when parsing
		// fails, TryParse leaves 0.
		float.TryParse (parts[0] + (parts.Length > 1 ? "." + parts[1] : ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out version);
		return version;
	}
}
