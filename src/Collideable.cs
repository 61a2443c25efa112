using UnityEngine;

/// <summary>
/// A barrel or lamp post that sleeps until the bike comes near, and falls to physics once hit.
/// </summary>
public class Collideable : MonoBehaviour {

	// Barrels count as mission hits in kGameBarrels.
	public bool isBarrel = false;

	bool isHit = false;

	/// <summary>
	/// True hands the object to physics, false puts it back to sleep.
	/// </summary>
	public void ToggleKinematic(bool val)
	{
		GetComponent<Rigidbody>().isKinematic = !val;
	}

	public void Hit()
	{
		if (!isHit)
		{
			isHit = true;
			GetComponent<Rigidbody>().isKinematic = false;
			if (GetComponent<LampPost>())
				GetComponent<LampPost>().Hit();
			if (isBarrel && Controller.gameType == Constants.GameType.kGameBarrels)
				GameController.SharedController().IncreaseScore();
		}
	}
}
