/*
 * Moves a traffic car along a spline with SWS.splineMove, spinning its tires and holding its z
 * rotation at zero while it travels. A collision with a Player-tagged object pauses the spline and
 * hands the body to physics. GotInvisible, called when the car leaves view, resumes the spline and
 * restores the kinematic, unrotated state. isHit is the flag that separates the two modes.
 */
using UnityEngine;

public class KTTraffic : MonoBehaviour {

	public Transform[] tires;

	SWS.splineMove sMove;
	bool isHit;
	Rigidbody myRigidbody;
	Transform myTransform;

	// Use this for initialization
	void Start () {
		sMove = GetComponent<SWS.splineMove> ();
		myRigidbody = GetComponent<Rigidbody>();
		myTransform = GetComponent<Transform>();
		myRigidbody.isKinematic = true;
		myRigidbody.mass = 0.1f;
		isHit = false;
		sMove.moveToPath = false;
	}
	
	// Update is called once per frame
	void Update () {

		if (!isHit) {
			for (int i = 0; i < tires.Length; i++) {
				tires [i].Rotate (Vector3.right * Time.deltaTime * 500f);
			}
			if(myTransform.localEulerAngles.z != 0f)
				myTransform.localEulerAngles = new Vector3 (myTransform.localEulerAngles.x, myTransform.localEulerAngles.y, 0f);
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.transform.CompareTag("Player"))
			Collide();
	}

	void Collide()
	{
		if (!isHit) {
			isHit = true;
			sMove.Pause (0f);
			myRigidbody.isKinematic = false;		
		}
	}

	public void ToggleKinematic(bool val)
	{
		// Turning kinematic on is refused while hit, so a knocked car keeps its physics; turning
		// it off is always allowed.
		if ((val && !isHit) || !val)
			myRigidbody.isKinematic = val;
	}

	public void GotInvisible()
	{
		if (isHit) {
			sMove.Resume ();
			isHit = false;
			myRigidbody.isKinematic = true;
			transform.localEulerAngles = Vector3.zero;
		}
	}

	public void Move(bool move)
	{
		if(sMove == null)
			sMove = GetComponent<SWS.splineMove> ();

		if(move)
			sMove.StartMove();
		else
			sMove.Stop();
	}
}
