// Stands in for the motorbike asset (BikeControl, ControlMode, BikeGUI, BikeCamera, BikeAnimation):
// the rider's input turns into a speed that moves the bike forward, a speed and gear read-out,
// camera views and an upright reset. No physics.
using UnityEngine;
using UnityEngine.UI;

public enum ControlMode { simple = 1, touch = 2 }

public class BikeControl : MonoBehaviour
{
	public ControlMode controlMode = ControlMode.simple;
	public bool grounded;
	public float maxSpeed = 220f;
	public float speed;

	float accelForward;
	float accelBack;
	bool braking;
	bool shifting;
	float steer;
	int groundCount;

	public int Gear { get { return speed <= 0f ? 0 : Mathf.Clamp(1 + (int)(speed / 45f), 1, 5); } }

	public void BikeAccelForward(float val) { accelForward = val; }
	public void BikeAccelBack(float val) { accelBack = val; }
	public void IsBraking(bool val) { braking = val; }
	public void BikeShift(bool shift) { shifting = shift; }
	public void BikeSteer(float val) { steer = val; }

	void Update()
	{
		// km/h gained or lost each second: throttle (more while shifting), brake, reverse and drag.
		float change = accelForward * (shifting ? 45f : 30f) - accelBack * 40f - (braking ? 60f : 0f) - 5f;
		speed = Mathf.Clamp(speed + change * Time.deltaTime, 0f, maxSpeed);
		transform.position += new Vector3(steer, 0f, 1f) * (speed / 3.6f * Time.deltaTime);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Ground") || other.CompareTag("Water"))
			grounded = ++groundCount > 0;
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Ground") || other.CompareTag("Water"))
			grounded = --groundCount > 0;
	}
}

public class BikeGUI : MonoBehaviour
{
	public Image tachometerNeedle;
	public Text speedText;
	public Image barShiftGUI;
	public Text GearText;

	void Update()
	{
		BikeControl bike = GetComponent<BikeControl>();
		if (speedText)
			speedText.text = ((int)bike.speed).ToString();
		if (GearText)
			GearText.text = bike.Gear == 0 ? "N" : bike.Gear.ToString();
	}
}

public class BikeCamera : MonoBehaviour
{
	public Transform target;
	public Transform BikerMan;
	public Transform[] cameraSwitchView = new Transform[0];

	int view;

	public void KTSwitchCamera()
	{
		if (cameraSwitchView.Length > 0)
			view = (view + 1) % cameraSwitchView.Length;
		Update();
	}

	// The camera stays at the chosen view, so it follows the bike.
	void Update()
	{
		if (view < cameraSwitchView.Length)
			transform.position = cameraSwitchView[view].position;
	}
}

public class BikeAnimation : MonoBehaviour
{
	public void Reset(bool upright)
	{
		transform.localEulerAngles = Vector3.zero;
	}
}
