/*
 * Toggles physics on objects as they enter and leave this trigger. Collideable objects get
 * ToggleKinematic(true) on enter and false on exit, and ragdolls are activated, then deactivated.
 * Traffic cars get the opposite flags, so their bodies are non-kinematic while inside. Only the
 * first matching branch runs, checked in this order.
 */
using UnityEngine;

public class KinematicTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.transform.CompareTag ("Collideable") && other.transform.GetComponent<Collideable>()) 
		{
			other.transform.GetComponent<Collideable>().ToggleKinematic(true);		
		}
		else if (other.transform.CompareTag ("Ragdoll") && other.transform.GetComponent<Ragdoll>()) 
		{
			other.transform.GetComponent<Ragdoll>().Activate();		
		}
		else if (other.transform.GetComponent<KTTraffic>()) 
		{
			other.transform.GetComponent<KTTraffic>().ToggleKinematic(false);		
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.transform.CompareTag ("Collideable") && other.transform.GetComponent<Collideable>()) 
		{
			other.transform.GetComponent<Collideable>().ToggleKinematic(false);		
		}
		else if (other.transform.CompareTag ("Ragdoll") && other.transform.GetComponent<Ragdoll>()) 
		{
			other.transform.GetComponent<Ragdoll>().Deactivate();		
		}
		else if (other.transform.GetComponent<KTTraffic>()) 
		{
			other.transform.GetComponent<KTTraffic>().ToggleKinematic(true);		
		}
	}
}
