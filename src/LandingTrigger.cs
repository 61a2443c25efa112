/*
 * Reacts to objects entering a trigger on behalf of the assigned Player. Ground and Water entries
 * raise the player's contact count and exits lower it, which is how Player decides whether it is
 * airborne. Water also sets the controller's IsOnWater flag. Other tags dispatch to the touched
 * object: loot and coins are collected, rockets fly, and helicopters, collideables and ragdolls
 * are hit.
 */
using UnityEngine;

public class LandingTrigger : MonoBehaviour {
	
	public Player player;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Enter and exit must stay paired for each ground collider, or the count drifts and the
		// airborne state is wrong.
		if (other.transform.CompareTag ("Ground") || other.transform.CompareTag("Water")) {
			player.IncrementLandingCount();
			if(other.transform.CompareTag("Water"))
				GameController.SharedController().IsOnWater = true;
		}
		else if (other.transform.CompareTag ("Loot")) {
			other.transform.GetComponent<Loot>().Collect();
		}
		else if (other.transform.CompareTag ("BoundaryCollider")) {

		}
		else if (other.transform.CompareTag ("Rocket")) {
			other.transform.GetComponent<Rocket>().Fly();
		}
		else if (other.transform.CompareTag ("Heli")) {
			other.transform.GetComponent<FlyingObject>().Hit();
		}
		else if (other.transform.CompareTag ("Collideable") && other.transform.GetComponent<Collideable>()) {
			other.transform.GetComponent<Collideable>().Hit();
		}
		else if (other.transform.CompareTag ("Ragdoll") && other.transform.GetComponent<Ragdoll>()) {
			other.transform.GetComponent<Ragdoll>().Hit();
		}
		else if (other.transform.CompareTag ("Coin")) {
			other.transform.GetComponent<Coin>().Collect();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.transform.CompareTag ("Ground") || other.transform.CompareTag("Water")) {
			player.DecrementLandingCount();
			if(other.transform.CompareTag("Water"))
				GameController.SharedController().IsOnWater = false;
		}
		else if (other.transform.CompareTag ("BoundaryCollider")) {

		}
	}
}
