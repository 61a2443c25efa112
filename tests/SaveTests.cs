/*
 * Checks what lasts between sessions: time-away rewards, the shop's rewarded video, the rate-us
 * link per platform, saving through a prefs file and how KTPlayerPrefs reads stored numbers.
 * Results come from labels, Controller getters and lines logged to output.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : Play
{
	static long Now()
	{
		// Whole seconds since the Unix epoch in UTC, the unit handed to Controller.SetTime.
		return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
	}

	int Notifications()
	{
		return output.Count(l => l.StartsWith("notification "));
	}

	[Fact]
	public void TimeAwayPaysTheTierReachedAndReschedulesTheReminders()
	{
		Engine.LoadScene("CarSelectionScene");
		UnityEngine.Object.Instantiate(Resources.Load("NotificationsController"));
		// Creating the controller schedules four notifications; each paid reward schedules four
		// more.
		Assert.Equal(4, Notifications());
		Assert.Equal(0, Controller.GetMoney());
		// Five hours away pays nothing and schedules nothing.
		Controller.SetTime(Now() - 5 * 3600);
		Run("send NotificationsController OnApplicationFocus true");
		Assert.Equal(4, Notifications());
		// Twenty-five hours reaches the 24-hour tier and pays $2000.
		Controller.SetTime(Now() - 25 * 3600);
		Run("send NotificationsController OnApplicationFocus true");
		Assert.Contains("24 hour reward", output);
		Assert.Equal("$ 2000", Text("CashLabel"));
		Assert.Equal(8, Notifications());
		Controller.SetTime(Now() - 73 * 3600);
		// Two focus events reschedule only once, giving 12 notifications, and money ends at 4000.
		Run("send NotificationsController OnApplicationFocus true", "send NotificationsController OnApplicationFocus true");
		Assert.Contains("72 hour reward", output);
		Assert.Equal(4000, Controller.GetMoney());
		Assert.Equal(12, Notifications());
	}

	[Fact]
	public void TheShopsVideoPaysOnceOrIsNotAvailable()
	{
		Engine.LoadScene("CarSelectionScene");
		Run("send PurchasesPanel WatchVideoPressed");
		Assert.Equal("$ 2000", Text("CashLabel"));
		Assert.Equal("Video Completed, You Earned $2000.", Text("Popup/PopupMessage"));
		Assert.False(Active("PurchasesPanel/WatchVideoButton"));
		Run("send Popup Button1Pressed");
		Assert.False(Active("Popup"));
		Assert.True(Active("PurchasesPanel/WatchVideoButton"));
		AdManager.rewardedVideoAvailable = false;
		Run("send PurchasesPanel WatchVideoPressed");
		Assert.Equal("Video Not Available, Try Again Later", Text("Popup/PopupMessage"));
		Assert.Equal(2000, Controller.GetMoney());
	}

	[Fact]
	public void RateUsOpensEachPlatformsStorePage()
	{
		Engine.LoadScene("CarSelectionScene");
		foreach (var platform in new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer, RuntimePlatform.IPhonePlayer, RuntimePlatform.LinuxPlayer })
		{
			Engine.platform = platform;
			// Reports iOS 8 until an itms link has been logged, then iOS 6.1, so the two iPhone
			// passes give the two link forms.
			Engine.operatingSystem = output.Any(l => l.Contains("itms")) ? "iPhone OS 6.1" : "iPhone OS 8.1.2";
			Run("send PurchasesPanel RateUsPressed");
		}
		Assert.Equal(new[] {
			"open url: market://details?id=com.example.motorbike",
			"open url: itms-apps://itunes.apple.com/app/id000000000",
			"open url: itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=000000000",
			"open url: " }, output.Where(l => l.StartsWith("open url")));
	}

	[Fact]
	public void SavesLastFromOneRunToTheNext()
	{
		string file = Path.GetTempFileName();
		// Resetting with the temp file writes through it; the second Reset with the same file
		// reads it back.
		Engine.Reset(file);
		Scenes.Register();
		StartGame("FreePlay");
		Run("touch MotorBike1/LandingTrigger Loot1", "send GameController UpdateSpeed 120", "quit");
		Engine.Reset(file);
		File.Delete(file);
		Assert.Equal(new[] { 600, 120 }, new[] { Controller.GetMoney(), Controller.GetRecordSpeed() });
		Assert.True(Controller.IsLootCollected(1, 500));
	}

	[Fact]
	public void KTPlayerPrefsRoundTripsAndReadsUnreadableValuesAsZero()
	{
		KTPlayerPrefs.SetInt("Money", 1234);
		KTPlayerPrefs.SetLong("LastTime", 17000000000L);
		Assert.Equal(1234, KTPlayerPrefs.GetInt("Money"));
		Assert.Equal(17000000000L, KTPlayerPrefs.GetLong("LastTime"));
		Assert.Equal(0, KTPlayerPrefs.GetInt("Missing"));
		// Overwriting the entry under the key's hash code plus name with trailing text makes Money
		// read as zero.
		PlayerPrefs.SetString("Money".GetHashCode() + "Money", "1234$lots");
		Assert.Equal(0, KTPlayerPrefs.GetInt("Money"));
		// Even plain digits under that entry read as zero, so KTPlayerPrefs does not store numbers
		// as plain text.
		PlayerPrefs.SetString("Money".GetHashCode() + "Money", "1234");
		Assert.Equal(0, KTPlayerPrefs.GetInt("Money"));
	}
}
