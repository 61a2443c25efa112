using UnityEngine;

/// <summary>
/// A rocket that rises once the bike touches it, and is put away after a few seconds.
/// </summary>
public class Rocket : MonoBehaviour {

	public float speed = 30f;
	public float flightTime = 3f;

	bool isFlying = false;

	void Update()
	{
		if (isFlying)
			transform.position += Vector3.up * speed * Time.deltaTime;
	}

	public void Fly()
	{
		if (!isFlying)
		{
			isFlying = true;
			Invoke("PutAway", flightTime);
		}
	}

	void PutAway()
	{
		gameObject.SetActive(false);
	}
}
