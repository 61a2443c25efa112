/*
 * Tracks the player vehicle. Each frame it reports the distance travelled to the GameController
 * and pulls the vehicle to a fixed height when it falls below a limit. It also swaps the
 * tail-light textures and counts airborne flips. Airborne state comes from onGroundCount, which
 * LandingTrigger raises and lowers, and any landing resets all flip tracking. CheckForForwardFlip
 * and CheckForBackwardFlip rotate the transform themselves and add an estimated step angle per
 * call until a full turn is counted.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public GameObject lights;
	public MeshRenderer tailLightsRenderer;
	public Texture normalTexture;
	public Texture brakeTexture;
	public int tailLightsRendererMatIndex;
	public Transform pelvis;
	public Transform[] cameraViews;

	Transform myTransform;
	BikeControl bikeControl;
	Vector3 myLastPos;

	bool isAccShader = false;
	bool isCustomCar = false;

	public float minAllowedYPos = -19f;
	public float minYPos = -23.62f;
	public bool IsCustomCar
	{
		get
		{
			return isCustomCar;
		}
	}

	int onGroundCount = 0;
	int forwardFlipCount = 0;
	int backwardFlipCount = 0;
	int halfFlipCount = 0;
	float inAirTime = 0f;
	float forwardAngle = 0f;
	float forwardAngleDiff;
	float backwardAngle = 0f;
	float backwardAngleDiff;
	bool isInAir = false;
	public int ForwardFlipCount
	{
		get
		{
			return forwardFlipCount;
		}
	}

	public int BackwardFlipCount
	{
		get
		{
			return backwardFlipCount;
		}
	}

	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		// A root transform has no parent, so this detaches the object to the top of the hierarchy.
		myTransform.parent = myTransform.root.parent;
		bikeControl = GetComponent<BikeControl> ();


		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			GetComponent<BikeControl>().controlMode = ControlMode.touch;
		} else {
			GetComponent<BikeControl>().controlMode = ControlMode.simple;
		}

		// A tail-lights renderer marks a custom car, and the brake and acceleration textures apply
		// only then.
		if(tailLightsRenderer)
			isCustomCar = true;
		else
			isCustomCar = false;
				

		TurnOffLights ();
		ResetValues ();
		myLastPos = myTransform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (GameController.SharedController ()) {
			// This is the distance since the last frame, so the controller receives per-frame
			// increments, not a running total.
			float dist = Vector3.Distance(myTransform.position, myLastPos);
			GameController.SharedController ().UpdateDistance (dist);
		}

		// Below minAllowedYPos the height snaps to minYPos. With the defaults, y -20 becomes
		// -23.62, which is still below the limit, so the vehicle is held at that height each
		// frame.
		if(myTransform.position.y < minAllowedYPos)
			myTransform.position = new Vector3(myTransform.position.x, minYPos, myTransform.position.z);
		// Airtime grows only while BikeControl reports not grounded and the landing count also
		// says airborne.
		if(!bikeControl.grounded && isInAir)
			inAirTime = inAirTime + Time.deltaTime;


		myLastPos = myTransform.position;

	}
		  
	void OnTriggerEnter(Collider other)
	{
		if(other.transform.CompareTag("EnvTrigger"))
		{
			other.transform.GetComponent<EnvTrigger>().ProcessEnv();
		}
	}

	public void TurnOnLights ()
	{
		if(lights)
		{
			lights.SetActive (true);
		}
	}

	public void TurnOffLights ()
	{
		if(lights)
		{
			lights.SetActive (false);
		}
	}

	public void MuteEngineSound(bool mute)
	{

	}

	public void SetAccelerationShader()
	{
		// isAccShader stops the same texture being set every call; acceleration and brake calls
		// toggle it back and forth.
		if (!isAccShader && tailLightsRenderer) {
			isAccShader = true;
			if(tailLightsRenderer.materials.Length > 1)
				tailLightsRenderer.materials[tailLightsRendererMatIndex].mainTexture = normalTexture;
			else
				tailLightsRenderer.material.mainTexture = normalTexture;
		}
	}

	public void SetBrakeShader()
	{
		if (isAccShader && tailLightsRenderer) {
			isAccShader = false;
			if(tailLightsRenderer.materials.Length > 1)
				tailLightsRenderer.materials[tailLightsRendererMatIndex].mainTexture = brakeTexture;
			else
				tailLightsRenderer.material.mainTexture = brakeTexture;
		}
	}
	
	public void CheckForForwardFlip()
	{
		if (isInAir && inAirTime > 0.25f) {
			float prevAngle = myTransform.eulerAngles.x;
			myTransform.Rotate(Vector3.right * Time.deltaTime * 300f);
			// forwardAngleDiff is -1 until measured. The first rotated call measures the step and
			// clamps it to 10 to 14 degrees (20 to 24 on Android), and that fixed step is then
			// added on every call. Example: a measured 5 becomes 10, so the 36th call reaches 360
			// and counts one flip.
			if(forwardAngleDiff == -1)
			{
				forwardAngleDiff = Mathf.Clamp(GetDiff((int)prevAngle, (int)myTransform.eulerAngles.x), 10, 14);
				if(Application.platform == RuntimePlatform.Android)
					forwardAngleDiff = Mathf.Clamp(GetDiff((int)prevAngle, (int)myTransform.eulerAngles.x), 20, 24);
			}
			forwardAngle += forwardAngleDiff;
			if(forwardAngle >= 355f)
			{
				// A completed forward flip clears the backward count, so each count holds only
				// flips made in one direction since the last switch.
				backwardFlipCount = 0;
				forwardFlipCount = forwardFlipCount + 1;
				forwardAngleDiff = -1f;
				forwardAngle = 0f;
			}
		}
	}

	public void CheckForBackwardFlip()
	{
		if (isInAir && inAirTime > 0.25f) {
			float prevAngle = myTransform.eulerAngles.x;
			myTransform.Rotate(Vector3.left * Time.deltaTime * 300f);

			if(backwardAngleDiff == -1)
			{
				// Rotating left lowers the Euler angle, so GetDiff, which counts upward, wraps
				// nearly a full turn, and 360 minus that is the real step. Example: 30 to 26 gives
				// 356, so the step is 4, which is then clamped up to 10.
				backwardAngleDiff = GetDiff((int)prevAngle, (int)myTransform.eulerAngles.x);
				backwardAngleDiff = Mathf.Clamp(360f-backwardAngleDiff, 10f, 14f);
				if(Application.platform == RuntimePlatform.Android)
					backwardAngleDiff = Mathf.Clamp(360f-GetDiff((int)prevAngle, (int)myTransform.eulerAngles.x), 20f, 24f);
			}
			// backwardAngle counts down from 360, and a flip is counted once it reaches 5 or
			// below.
			backwardAngle -= backwardAngleDiff;
			if(backwardAngle <= 5f)
			{
				forwardFlipCount = 0;
				backwardFlipCount = backwardFlipCount + 1;
				backwardAngleDiff = -1f;
				backwardAngle = 360f;
			}
		}
	}

	int GetDiff(int startingVal, int currentVal)
	{
		int diff = 0;
		// Counts upward steps from start to current, wrapping at 360: 350 to 10 gives 20. Both
		// arguments must lie in 0 to 359 for the loop to end.
		while(startingVal != currentVal)
		{
			startingVal += 1;
			startingVal %= 360;
			diff += 1;
		}
		return diff;
	}

	public void IncrementLandingCount()
	{
		onGroundCount = onGroundCount + 1;
		CheckWhetherOnGroundOrInAir ();
	}

	public void DecrementLandingCount()
	{
		onGroundCount = onGroundCount - 1;
		CheckWhetherOnGroundOrInAir ();
	}

	void CheckWhetherOnGroundOrInAir()
	{
		// Zero contacts means airborne. Any contact means grounded and clears the flip and airtime
		// state, so flips count only within a single jump.
		if(onGroundCount == 0)
		{
			isInAir = true;
		}
		else
		{
			isInAir = false;
			ResetValues();
		}
	}

	public void ResetValues()
	{
		halfFlipCount = 0;
		inAirTime = 0f;
		forwardAngle = 0f;
		forwardAngleDiff = -1f;
		backwardAngle = 360f;
		backwardAngleDiff = -1f;
		backwardFlipCount = 0;
		forwardFlipCount = 0;
	}
}
