using UnityEngine;

/// <summary>
/// A helicopter or plane that flies forward while active and explodes once when the bike hits it.
/// </summary>
public class FlyingObject : MonoBehaviour {

	// The mission mode in which a hit counts: kGameHelicopters or kGamePlanes.
	public Constants.GameType gameType = Constants.GameType.kGameHelicopters;
	public float speed = 20f;

	Vector3 startPosition;
	bool isHit = false;

	void Awake()
	{
		startPosition = transform.localPosition;
	}

	void Update()
	{
		transform.position += Vector3.forward * speed * Time.deltaTime;
	}

	public void Launch()
	{
		gameObject.SetActive(true);
		transform.localPosition = startPosition;
		isHit = false;
	}

	public void Hit()
	{
		if (!isHit)
		{
			isHit = true;
			GameController.SharedController().PlayHelicopterHitSound();
			GameController.SharedController().ShowExplosion();
			if (Controller.gameType == gameType)
				GameController.SharedController().IncreaseScore();
			gameObject.SetActive(false);
		}
	}
}
