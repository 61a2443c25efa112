/*
 * Drives the game's scenes with text commands and checks menus, scene changes, ride readouts,
 * cash, records and the sounds logged. Each test starts from the fresh engine set up by Play,
 * loads or starts a scene, feeds wait, send, key and touch lines through Run, and reads back
 * labels, active flags and output lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void SplashLeadsToTheMenuAndEscapeQuits()
	{
		Engine.LoadScene("SplashScene");
		// The splash is still up at 1.9 s and the menu buttons are active by 2.1 s, so the switch
		// falls between the two.
		Run("wait 1.9");
		Assert.Equal("SplashScene", Application.loadedLevelName);
		Run("wait 0.2");
		Assert.True(Active("MainMenu/Buttons"));
		Run("key Escape");
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void MenuPicksEachMode()
	{
		// Each name is both the suffix of the button message and the ending of the game type's
		// enum name, which the loop checks.
		foreach (string mode in new[] { "Barrels", "Helicopters", "Planes", "Score", "FreePlay" })
		{
			Engine.LoadScene("MainMenuScene");
			Run("send MainMenu " + mode + "Pressed");
			Assert.True(Active("MainMenu/LoadingGroup"));
			Assert.False(Active("MainMenu/Buttons"));
			Run("wait 0.2");
			Assert.Equal("GamePlayScene", Application.loadedLevelName);
			Assert.EndsWith(mode, Controller.gameType.ToString());
		}
		// Five presses give five click sounds, so loading scenes adds no clicks.
		Assert.Equal(5, Count("sound: click"));
	}
}

public class RideTests : Play
{
	[Fact]
	public void GameplayStartSpawnsAndWiresTheBike()
	{
		StartGame("Helicopters");
		Run("wait 0.1");
		Assert.Equal(Bike, Camera.main.GetComponent<BikeCamera>().target);
		Assert.Equal(Find("TrafficSpawner").transform.parent, Bike);
		Assert.True(Active("Env1") && Active("Traffic1"));
		Assert.False(Active("Env2") || Active("Traffic2"));
		Assert.Equal("Time: 2:29", Text("TimeLabel"));
		Run("send Controls RestartPressed", "wait 0.1");
		Assert.True(Active("Env2") && Active("Traffic2"));
		Assert.False(Active("Env1"));
		// Exactly one object tagged NotController may exist after the restart.
		Assert.Single(Engine.Objects, o => o.tag == "NotController");
	}

	[Fact]
	public void RidingMovesTheBikeAndCountsKilometres()
	{
		StartGame("FreePlay");
		Run("send Controls AccelerationPressed 1", "wait 10");
		Assert.True(int.Parse(Text("SpeedText")) > 100);
		// The label is z in metres divided by 1000 to one decimal, for example z of 1234 reads 1.2
		// km.
		Assert.Equal((Bike.position.z / 1000f).ToString("F1") + " km", Text("DistanceLabel"));
		Run("send Controls AccelerationPressed 0", "send Controls BrakePressed 1", "wait 6");
		Assert.Equal("0", Text("SpeedText"));
	}

	[Fact]
	public void PauseHoldsTheGameAndIgnoresResetRepairAndCamera()
	{
		StartGame("Barrels");
		// Tipping the bike 90 degrees gives reset a visible effect: it must stay tipped while
		// paused and be back at 0 after resume.
		Bike.Rotate(new Vector3(90f, 0f, 0f));
		Run("send Controls PausePressed", "wait 1");
		Assert.True(Active("PausePanel"));
		string time = Text("TimeLabel");
		Vector3 camera = Camera.main.transform.position;
		// While paused, reset, repair and camera change are all ignored and the timer holds.
		Run("send Controls ResetPressed", "send Controls RepairPressed", "send Controls ChangeCameraAngle", "wait 1");
		Assert.Equal(time, Text("TimeLabel"));
		Assert.Equal(90f, Bike.eulerAngles.x);
		Assert.Equal(camera, Camera.main.transform.position);
		Assert.Equal(0, Count("sound: repair1"));
		Run("send Controls ResumePressed", "send Controls ResetPressed", "send Controls RepairPressed", "wait 1");
		Assert.False(Active("PausePanel"));
		Assert.NotEqual(time, Text("TimeLabel"));
		Assert.Equal(0f, Bike.eulerAngles.x);
		Assert.Equal(1, Count("sound: repair1"));
	}

	[Fact]
	public void QuitAndEscapeGoToCarSelectionWithTheRunsStatsSaved()
	{
		StartGame("Score");
		// Quitting from the pause menu must reach car selection with time scale back at 1 and the
		// run's records saved.
		Run("wait 1", "send GameController UpdateSpeed 120", "send GameController UpdateJumpDistance \"Jump 30 m\" 30",
			"send GameController HideMessageLabel", "send Controls PausePressed", "send Controls QuitPressed");
		Assert.Equal("CarSelectionScene", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("$ 112", Text("CashLabel"));
		Assert.Equal(new[] { 120, 30, 30, 112 }, new[] { Controller.GetRecordSpeed(), Controller.GetRecordJump(), KTPlayerPrefs.GetInt("TotalJump"), Controller.GetScoreRecord() });
		StartGame("Barrels");
		Run("key Escape");
		Assert.Equal("CarSelectionScene", Application.loadedLevelName);
	}

	[Fact]
	public void MissionTimerEndsInGameOverOnce()
	{
		StartGame("Barrels");
		// The panel is hidden at 119 s and shown by 121 s; one interstitial in the output shows
		// game over ran once.
		Run("wait 119");
		Assert.False(Active("GameOverPanel"));
		Run("wait 2");
		Assert.True(Active("GameOverPanel"));
		Assert.Equal(1, Count("ad: interstitial"));
	}

	[Fact]
	public void SpeedBonusesPayOnceUntilTheSpeedDrops()
	{
		StartGame("FreePlay");
		// The $200 double speed bonus leaves $100 of the $300 for the 120 and 130 reports.
		Run("send GameController UpdateSpeed 120", "send GameController UpdateSpeed 160", "send GameController UpdateSpeed 130");
		Assert.Equal("$ 300", Text("CashLabel"));
		Assert.Equal("+$ 200\nDouble Speed Bonus", Text("BonusCashLabel"));
		// Dropping to 80 lets 100 pay again, $300 plus $100 giving the 400 saved on quit, while
		// 160 stays the record.
		Run("send GameController UpdateSpeed 80", "send GameController UpdateSpeed 100", "send Controls QuitPressed");
		Assert.Equal(400, Controller.GetMoney());
		Assert.Equal(160, Controller.GetRecordSpeed());
	}

	[Fact]
	public void JumpsFlipsAndDriftsPayOnHide()
	{
		StartGame("FreePlay");
		Run("send GameController UpdateJumpDistance \"Jump 150 m\" 150");
		Assert.False(Active("MsgLabel"));
		Run("wait 1", "send GameController UpdateJumpDistance \"Jump 150 m\" 150");
		Assert.Equal("$ 150", Text("CashLabel"));
		Assert.Equal(1, Count("sound: recordJump"));
		// After landing contact, lift-off and 1.8 s of throttle, the next jump message reports one
		// front flip.
		Run("touch MotorBike1/LandingTrigger Ground1", "untouch MotorBike1/LandingTrigger Ground1",
			"send Controls AccelerationPressed 1", "wait 1.8", "send GameController UpdateJumpDistance \"Jump 157 m\" 157");
		Assert.Equal("Jump 157 m\nFront Flip x1", Text("MsgLabel"));
		Assert.Equal(1, Count("sound: carFlip"));
		// Hiding twice pays once, taking cash from $150 to $260.
		Run("send GameController HideMessageLabel", "send GameController HideMessageLabel");
		Assert.Equal("$ 260", Text("CashLabel"));
		// The 57 m drift pays $50 on hide, from $260 to $310.
		Run("send GameController ShowDriftMessage \"Drift 57 m\" 57", "send GameController HideMessageLabel");
		Assert.Equal("$ 310", Text("CashLabel"));
		Assert.Equal(new[] { 157, 57 }, new[] { Controller.GetRecordJump(), Controller.GetRecordDrift() });
		Assert.Equal(1, Count("sound: recordDrift"));
	}
}
