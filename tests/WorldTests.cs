/*
 * Runs scripted play sessions through text commands (touch, untouch, hit, send, wait) and then
 * checks scene objects, label text, saved hit records and how many times each sound or ad was
 * logged. Both test classes share the Play base, and each test starts its own session. Many checks
 * depend on the order of commands, such as a repeated touch or a restart that must not repeat an
 * earlier effect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : Play
{
	[Fact]
	public void HitsCountInTheirOwnModeAgainstTheSavedRecord()
	{
		StartGame("Barrels");
		Run("touch MotorBike1/LandingTrigger Barrel1", "touch MotorBike1/LandingTrigger Barrel1", "touch MotorBike1/LandingTrigger LampPost1",
			"touch MotorBike1/LandingTrigger Heli1", "send GameController IncreaseScore 1", "send Controls QuitPressed");
		Assert.Equal(1, Count("sound: victory"));
		StartGame("Helicopters");
		Run("touch MotorBike1/LandingTrigger Heli2", "touch MotorBike1/LandingTrigger Plane2", "touch MotorBike1/LandingTrigger Barrel2", "send Controls QuitPressed");
		StartGame("Planes");
		Run("touch MotorBike1/LandingTrigger Plane1", "send Controls QuitPressed");
		StartGame("Helicopters");
		Run("touch MotorBike1/LandingTrigger Heli2", "send Controls QuitPressed");
		// Expected records: barrels 2 from the Barrels run, helicopters 1 because in Helicopters
		// mode Plane2 and Barrel2 are left out and the later one-hit run does not raise it, planes
		// 1.
		Assert.Equal(new[] { 2, 1, 1 }, new[] { Controller.GetBarrelsHitRecord(), Controller.GetHelisHitRecord(), Controller.GetPlanesHitRecord() });
		// Victory sounds go from 1 to 3 over the three later runs, so one of those runs adds none.
		Assert.Equal(3, Count("sound: victory"));
		Assert.Equal(5, Count("sound: objectiveComplete"));
	}

	[Fact]
	public void HelicoptersAndPlanesFlyInTheActiveEnvironmentAndComeBack()
	{
		StartGame("FreePlay");
		// After 20 seconds in FreePlay only Heli1 is out, and the other aircraft are not.
		Run("wait 20");
		Assert.True(Active("Heli1"));
		Assert.False(Active("Heli2") || Active("Plane1"));
		Assert.Equal("Helicopters", Text("HeliLabel"));
		Run("touch MotorBike1/LandingTrigger Heli1");
		Assert.False(Active("Heli1"));
		Assert.True(Active("Explosion"));
		Run("wait 2.1");
		Assert.False(Active("Explosion"));
		// 2.1 plus 18 seconds puts Plane1 just over 20 seconds after Heli1 was hit.
		Run("wait 18");
		Assert.True(Active("Plane1"));
		Run("wait 40");
		Assert.True(Active("Heli1"));
		// Touching EnvTrigger1 switches Env1 to Env2, and the later traffic then uses Plane2.
		Run("touch MotorBike1 EnvTrigger1");
		Assert.True(Active("Env2"));
		Assert.False(Active("Env1"));
		Run("wait 20");
		Assert.True(Active("Plane2"));
	}

	[Fact]
	public void AdCountdownShowsAnInterstitialWhenOneIsReady()
	{
		Engine.LoadScene("GamePlayScene");
		// At 165 seconds the label reads 5, so the countdown reaches zero at 170 seconds, which is
		// when the interstitial is logged.
		Run("wait 165");
		Assert.False(Active("TimeLabel") || Active("GameOverPanel"));
		Assert.Equal("Ad will be shown in\n5 seconds", Text("AdShowLabel"));
		Run("wait 4");
		Assert.Equal("Ad will be shown in\n1 seconds", Text("AdShowLabel"));
		Assert.Equal(0, Count("ad: interstitial"));
		Run("wait 1");
		Assert.False(Active("AdShowLabel"));
		Assert.Equal(1, Count("ad: interstitial"));
		// With no interstitial ready, no new countdown label appears in the next 160 seconds.
		AdManager.interstitialAvailable = false;
		Run("wait 160");
		Assert.False(Active("AdShowLabel"));
	}

	[Fact]
	public void CoinsCountMilestonesAndTheGameCompleteLabelOnce()
	{
		StartGame("FreePlay");
		// The second touch on the same coin does not count, so the label shows 1/355.
		Run("touch MotorBike1/LandingTrigger Coin1A", "touch MotorBike1/LandingTrigger Coin1A");
		Assert.Equal("1/355", Text("CoinsLabel"));
		// Eight direct calls bring the count to 9, so the touch on Coin1B reaches the 10-coin
		// milestone.
		for (int i = 1; i < 9; i++)
			Controller.CoinCollected();
		Run("touch MotorBike1/LandingTrigger Coin1B");
		Assert.Equal("10 Coins!\nGetting it going", Text("AchLabel"));
		// 344 calls bring the count from 10 to 354, so Coin2A makes 355.
		for (int i = 10; i < 354; i++)
			Controller.CoinCollected();
		Run("touch MotorBike1/LandingTrigger Coin2A");
		Assert.Equal("355!! 355!!\nYou Did it!", Text("GameCompleteLabel"));
		Run("wait 46");
		Assert.False(Active("GameCompleteLabel"));
		// A touch after 355 leaves the label at 355/355, and the completion sound plays only once.
		Run("touch MotorBike1/LandingTrigger Coin2B");
		Assert.Equal("355/355", Text("CoinsLabel"));
		Assert.Equal(1, Count("sound: allCoinsCollected"));
		Run("send Controls RestartPressed");
		Assert.Equal("0/355", Text("CoinsLabel"));
	}
}

public class WorldTests : Play
{
	[Fact]
	public void LootPaysOnceAndIsRememberedInLaterRuns()
	{
		StartGame("FreePlay");
		// Touching Loot1 a second time pays nothing more, so cash stays at $ 500.
		Run("touch MotorBike1/LandingTrigger Loot1", "touch MotorBike1/LandingTrigger Loot1");
		Assert.Equal("$ 500", Text("CashLabel"));
		Run("wait 1.1");
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Loot1");
		// After two restarts Loot1 exists but is inactive, so the earlier pickup is remembered.
		Run("send Controls RestartPressed", "send Controls RestartPressed");
		Assert.True(Active("Env1"));
		Assert.False(Find("Loot1").activeSelf);
	}

	[Fact]
	public void LightsFollowTheGameButAHitLampStaysDark()
	{
		StartGame("FreePlay");
		MeshRenderer lamp = Find("LampPost1").GetComponent<MeshRenderer>();
		Run("send GameController LightsOn");
		Assert.True(Active("Light1") && Active("MotorBike1/Lights"));
		Assert.Equal("roadsK", lamp.material.name);
		Run("send GameController LightsOff");
		Assert.False(Active("Light1") || Active("MotorBike1/Lights"));
		Assert.Equal("roads", lamp.material.name);
		// A hit lamp post becomes non-kinematic, and its light stays off when the lights are
		// switched on again.
		Run("touch MotorBike1/LandingTrigger LampPost1", "send GameController LightsOn");
		Assert.False(Active("Light1"));
		Assert.False(lamp.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void TrafficIsHitAndPutBackWhenUnseenAndTheKinematicTriggerWakesThings()
	{
		StartGame("FreePlay");
		Transform car = Find("Car1").transform;
		Rigidbody body = car.GetComponent<Rigidbody>();
		float z = car.position.z;
		// A hit makes the car dynamic, but after 1 second its z position is unchanged.
		Run("hit Car1 MotorBike1", "wait 1");
		Assert.False(body.isKinematic);
		Assert.Equal(z, car.position.z);
		// Going out of view makes the car kinematic again and moves it forward along z.
		Run("send CarRenderer1 OnBecameInvisible", "wait 1");
		Assert.True(body.isKinematic);
		Assert.True(car.position.z > z);
		Run("touch KinematicTrigger1 Car1", "touch KinematicTrigger1 Barrel1");
		Assert.False(body.isKinematic || Find("Barrel1").GetComponent<Rigidbody>().isKinematic);
		Run("untouch KinematicTrigger1 Car1", "untouch KinematicTrigger1 Barrel1");
		Assert.True(body.isKinematic && Find("Barrel1").GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void ARocketRisesOnceAndIsPutAway()
	{
		StartGame("FreePlay");
		Transform rocket = Find("Rocket1").transform;
		// The second touch, at 1 second, does not restart the climb. The rocket is above 50 by 2.9
		// seconds and inactive by 3.1 seconds.
		Run("touch MotorBike1/LandingTrigger Rocket1", "wait 1", "touch MotorBike1/LandingTrigger Rocket1", "wait 1.9");
		Assert.True(rocket.position.y > 50f);
		Run("wait 0.2");
		Assert.False(rocket.gameObject.activeSelf);
	}

	[Fact]
	public void RagdollsWakeAreHitAndGoWhenUnseen()
	{
		StartGame("FreePlay");
		Rigidbody limb = Find("Ragdoll1/Limb1").GetComponent<Rigidbody>();
		// Waking a ragdoll makes its limbs dynamic and disables its box collider.
		Run("touch KinematicTrigger1 Ragdoll1");
		Assert.False(limb.isKinematic || Find("Ragdoll1").GetComponent<BoxCollider>().enabled);
		Run("send RagdollRenderer1 OnBecameInvisible");
		Assert.True(limb.isKinematic);
		// Going out of view after a hit removes the ragdoll between 1.4 and 1.6 seconds.
		Run("touch MotorBike1/LandingTrigger Ragdoll1", "send RagdollRenderer1 OnBecameInvisible", "wait 1.4");
		Assert.Equal(1, Count("sound: ragdollHit"));
		Assert.Contains(Engine.Objects, o => o.name == "Ragdoll1");
		Run("wait 0.2");
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Ragdoll1");
	}
}
