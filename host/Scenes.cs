/*
 * Builds the game's scenes in code when the engine loads them, and registers the bike and
 * notification prefabs and two materials. Each scene method creates objects with Make and its
 * helpers, then wires their scripts' fields to one another. Panel also records the objects that
 * show lists as panels. The GamePlay scene builds two mirrored environments. Their arrays line up
 * with the counts Controller wraps its indices at, and each environment's EnvTrigger points to the
 * other one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes and resources, laid out in code as the engine's data: only the objects and
/// fields the scripts use. Art and sound are named blank placeholders.
/// </summary>
public static class Scenes
{
	// Objects that `show` lists as panels while they are active.
	public static readonly HashSet<GameObject> panels = new HashSet<GameObject>();

	public static void Register()
	{
		// Register can run again after an engine Reset; clearing drops the panels recorded by an
		// earlier registration.
		panels.Clear();
		Engine.RegisterScene("SplashScene", Splash);
		Engine.RegisterScene("MainMenuScene", MainMenu);
		Engine.RegisterScene("GamePlayScene", GamePlay);
		Engine.RegisterScene("CarSelectionScene", CarSelection);
		// The prefab is rebuilt by calling Bike each time it is instantiated, so each instance is
		// a fresh object tree.
		Engine.RegisterPrefab("Bikes/MotorBike1", Bike);
		Engine.RegisterPrefab("NotificationsController", () => Make("NotificationsController", null, "NotController").AddComponent<NotificationsController>().gameObject);
		Engine.RegisterResource("Materials/roads", new Material("roads"));
		Engine.RegisterResource("Materials/roadsK", new Material("roadsK"));
	}

	static void Splash()
	{
		// After 2 seconds this loads the main menu.
		LoadScene load = Make("Splash").AddComponent<LoadScene>();
		load.loadSceneName = "MainMenuScene";
		load.sceneDelay = 2f;
	}

	static void MainMenu()
	{
		MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
		// The buttons start visible and the loading group hidden.
		menu.buttons = Panel("Buttons", menu.transform, true);
		menu.loadingGroup = Panel("LoadingGroup", menu.transform, false);
		menu.buttonClick = Sound(menu.gameObject, "click");
	}

	static void CarSelection()
	{
		CarSelection selection = Make("CarSelection", null, "CarSelectionObj").AddComponent<CarSelection>();
		selection.cashLabel = Label("CashLabel", selection.transform);
		// The popup starts inactive with its three labels as children, while the purchases panel
		// and its video button start active.
		Popup popup = Panel("Popup", null, false).AddComponent<Popup>();
		popup.titleText = Label("PopupTitle", popup.transform);
		popup.msgText = Label("PopupMessage", popup.transform);
		popup.buttonText = Label("PopupButton", popup.transform);
		PurchasesPanel purchases = Panel("PurchasesPanel", null, true).AddComponent<PurchasesPanel>();
		purchases.watchVideoButton = Panel("WatchVideoButton", purchases.transform, true);
		purchases.popup = popup;
		purchases.carSelection = selection;
	}

	static void GamePlay()
	{
		// MainCamera is the tag Unity's Camera.main looks for.
		GameObject camera = Make("Main Camera", null, "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<EVP.VehicleCameraController>();
		// The engine runs Update only on enabled behaviours, so this camera script stays idle
		// until something enables it.
		camera.AddComponent<BikeCamera>().enabled = false;

		GameController game = Make("GameController").AddComponent<GameController>();
		Transform hud = Make("HUD").transform;
		game.pausePanel = Panel("PausePanel", hud, false);
		game.gameOverPanel = Panel("GameOverPanel", hud, false);
		game.loadingPanel = Panel("LoadingPanel", hud, false);
		game.msgLabel = Label("MsgLabel", hud);
		game.achLabel = Label("AchLabel", hud);
		game.totalDistanceLabel = Label("DistanceLabel", hud);
		game.cashLabel = Label("CashLabel", hud);
		game.bonusCashLabel = Label("BonusCashLabel", hud);
		game.adShowLabel = Label("AdShowLabel", hud);
		game.heliLabel = Label("HeliLabel", hud);
		game.coinsCountLabel = Label("CoinsLabel", hud);
		game.timeLabel = Label("TimeLabel", hud);
		game.gameCompleteLabel = Label("GameCompleteLabel", hud);
		game.speedText = Label("SpeedText", hud);
		game.gearText = Label("GearText", hud);
		game.needle = Make("Needle", hud).AddComponent<Image>();
		game.shiftUI = Make("ShiftBar", hud).AddComponent<Image>();
		Make("Controls", hud).AddComponent<GamePlayClickHandler>();

		// The explosion is built inactive; AutoDestruct.Activate switches it on and later off
		// again.
		game.explosionEffect = Make("Explosion", null, null, false);
		game.explosionEffect.AddComponent<AutoDestruct>();
		game.trafficSpawner = Make("TrafficSpawner").transform;
		game.shadows = Make("Shadows").transform;

		game.recordJumpClip = Clip("recordJump");
		game.recordDriftClip = Clip("recordDrift");
		game.speedBonusClip = Clip("speedBonus");
		game.doubleSpeedBonusClip = Clip("doubleSpeedBonus");
		game.jump150mClip = Clip("jump150m");
		game.jump100mClip = Clip("jump100m");
		game.helicopterHitClip = Clip("helicopterHit");
		game.victoryClip = Clip("victory");
		game.objectiveCompleteClip = Clip("objectiveComplete");
		game.allCoinsCollectedClip = Clip("allCoinsCollected");
		game.coinAchievementClip = Clip("coinAchievement");
		game.carFlipClip = Clip("carFlip");
		game.repairClips = new[] { Clip("repair1"), Clip("repair2") };
		game.backgroundClips = new[] { Clip("music1", 180f), Clip("music2", 180f) };
		game.firstHeliShowTimeInSeconds = 20f;
		game.otherHeliShowTimeInSeconds = 60f;
		game.firstPlaneShowTimeInSeconds = 40f;
		game.otherPlaneShowTimeInSeconds = 60f;

		// Each array has two slots, matching Controller's counts of 2, so the indices
		// GetStartingPoint and the others hand out stay in range.
		game.allEnvs = new GameObject[2];
		game.startingPoints = new Transform[2];
		game.traffics = new GameObject[2];
		game.heliControllers = new FlyController[2];
		game.planeControllers = new FlyController[2];
		EnvTrigger[] envTriggers = new EnvTrigger[2];
		for (int i = 0; i < 2; i++)
		{
			int n = i + 1;
			GameObject env = game.allEnvs[i] = Make("Env" + n);
			Transform e = env.transform;
			// The environments sit 1000 apart on x: Env1 at 0 and Env2 at 1000.
			e.position = new Vector3(1000f * i, 0f, 0f);
			StartingPoint start = Make("StartingPoint" + n, e).AddComponent<StartingPoint>();
			start.parentEnv = env;
			game.startingPoints[i] = start.transform;
			// BikeControl counts contacts with the Ground and Water tags to decide whether the
			// bike is grounded.
			Make("Ground" + n, e, "Ground").AddComponent<BoxCollider>();
			Make("Water" + n, e, "Water").AddComponent<BoxCollider>();

			GameObject lootObject = Make("Loot" + n, e, "Loot");
			lootObject.AddComponent<BoxCollider>();
			lootObject.AddComponent<MeshRenderer>();
			Sound(lootObject, "loot");
			lootObject.AddComponent<Loot>().lootId = n;
			Make("Coin" + n + "A", e, "Coin").AddComponent<Coin>();
			Make("Coin" + n + "B", e, "Coin").AddComponent<Coin>();

			// Sleeping gives the object a kinematic Rigidbody; Collideable.Hit turns physics on.
			GameObject lamp = Sleeping("LampPost" + n, e, "Collideable");
			lamp.AddComponent<MeshRenderer>();
			lamp.AddComponent<Collideable>();
			lamp.AddComponent<LampPost>();
			Make("Light" + n, lamp.transform);
			Sleeping("Barrel" + n, e, "Collideable").AddComponent<Collideable>().isBarrel = true;

			// The renderer child is linked back to this Ragdoll, so invisibility reports reach it.
			GameObject body = Make("Ragdoll" + n, e, "Ragdoll");
			body.AddComponent<BoxCollider>();
			Ragdoll ragdoll = body.AddComponent<Ragdoll>();
			ragdoll.animation = body.AddComponent<Animation>();
			ragdoll.hitClips = new[] { Clip("ragdollHit", 1.5f) };
			Make("Limb" + n, body.transform).AddComponent<Rigidbody>();
			Make("RagdollRenderer" + n, body.transform).AddComponent<RagdollRenderer>().parent = ragdoll;

			Make("Rocket" + n, e, "Rocket").AddComponent<Rocket>();
			Make("KinematicTrigger" + n, e).AddComponent<KinematicTrigger>();
			envTriggers[i] = Make("EnvTrigger" + n, e, "EnvTrigger").AddComponent<EnvTrigger>();
			game.heliControllers[i] = Flyers("Helis" + n, "Heli" + n, e, Constants.GameType.kGameHelicopters);
			game.planeControllers[i] = Flyers("Planes" + n, "Plane" + n, e, Constants.GameType.kGamePlanes);

			GameObject traffic = game.traffics[i] = Make("Traffic" + n);
			GameObject car = Make("Car" + n, traffic.transform);
			// Make zeroed the local position; this then sets the world position, for example
			// (1005, 0, 20) for Car2.
			car.transform.position = e.position + new Vector3(5f, 0f, 20f);
			car.AddComponent<Rigidbody>();
			car.AddComponent<SWS.splineMove>();
			KTTraffic carTraffic = car.AddComponent<KTTraffic>();
			carTraffic.tires = new[] { Make("Tire" + n, car.transform).transform };
			Make("CarRenderer" + n, car.transform).AddComponent<KTTrafficRenderer>().parent = carTraffic;
		}
		// Each trigger targets the other environment, so passing Env1's trigger switches Env2 on
		// and Env1 off.
		envTriggers[0].targetEnv = game.allEnvs[1];
		envTriggers[1].targetEnv = game.allEnvs[0];
	}

	static GameObject Bike()
	{
		// Show finds the bike by the Player tag.
		GameObject bike = Make("MotorBike1", null, "Player");
		Transform t = bike.transform;
		bike.AddComponent<Rigidbody>();
		bike.AddComponent<BikeControl>();
		bike.AddComponent<BikeGUI>();
		bike.AddComponent<BikeAnimation>();
		Player player = bike.AddComponent<Player>();
		player.pelvis = Make("Pelvis", t).transform;
		player.cameraViews = new[] { Make("CameraView1", t).transform, Make("CameraView2", t).transform };
		// View 1 sits behind and above the bike; view 2 sits just ahead of it.
		player.cameraViews[0].localPosition = new Vector3(0f, 2f, -5f);
		player.cameraViews[1].localPosition = new Vector3(0f, 1f, 1f);
		player.lights = Make("Lights", t);
		// The landing trigger is a child object and gets a reference back to the Player.
		Make("LandingTrigger", t).AddComponent<LandingTrigger>().player = player;
		return bike;
	}

	static FlyController Flyers(string groupName, string name, Transform env, Constants.GameType mode)
	{
		FlyController group = Make(groupName, env).AddComponent<FlyController>();
		// The flyer is built inactive, so its Awake waits until Launch activates it. By then the
		// local position of (0, 50, 0) set below is in place for Awake to record as the start.
		FlyingObject flyer = Make(name, group.transform, "Heli", false).AddComponent<FlyingObject>();
		flyer.transform.localPosition = new Vector3(0f, 50f, 0f);
		flyer.gameType = mode;
		group.flyingObjects = new[] { flyer };
		return group;
	}

	/// <summary>
	/// The parent is set before the position is zeroed, so a new object sits at its parent's
	/// origin. Activation is applied last, after the tag.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, string tag = null, bool active = true)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.localPosition = Vector3.zero;
		if (tag != null)
			o.tag = tag;
		o.SetActive(active);
		return o;
	}

	static GameObject Sleeping(string name, Transform parent, string tag)
	{
		GameObject o = Make(name, parent, tag);
		o.AddComponent<Rigidbody>().isKinematic = true;
		return o;
	}

	static GameObject Panel(string name, Transform parent, bool active)
	{
		GameObject panel = Make(name, parent, null, active);
		// Every panel is added to the set that show reports while the panel is active.
		panels.Add(panel);
		return panel;
	}

	static Text Label(string name, Transform parent)
	{
		return Make(name, parent).AddComponent<Text>();
	}

	static AudioSource Sound(GameObject owner, string clip)
	{
		AudioSource source = owner.AddComponent<AudioSource>();
		source.clip = Clip(clip);
		// With playOnAwake off, a sound plays only when the scripts play it.
		source.playOnAwake = false;
		return source;
	}

	static AudioClip Clip(string name, float length = 1f)
	{
		// Clips are blank placeholders; the length defaults to 1 second, while music clips get
		// 180.
		return new AudioClip(name, length);
	}
}
