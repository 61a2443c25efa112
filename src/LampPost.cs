/*
 * Switches a lamp post between lit and unlit looks in response to the GameController's
 * TurnOnLights and TurnOffLights events. Awake loads both materials from Resources, moves the
 * first child (the light) under the controller's shadows transform, and subscribes once. Each
 * event swaps the mesh material and toggles the light unless the post has been hit. Once hit, the
 * light is forced off and stays off, while the material still follows the events.
 */
using UnityEngine;

public class LampPost : MonoBehaviour {

	GameObject light;
	Material normalMaterial;
	Material litMaterial;
	

	bool hasRegisteredForDelegate = false;
	bool shouldTurnOnLight = false;
	bool isHit = false;

	// Use this for initialization
	void Awake () 
	{
		normalMaterial = Resources.Load("Materials/roads") as Material;
		litMaterial = Resources.Load("Materials/roadsK") as Material;

		if(transform.childCount > 0)
		{
			light = transform.GetChild(0).gameObject;
			// After reparenting, the light no longer moves or deactivates along with the post.
			light.transform.parent = GameController.SharedController().shadows;
			light.SetActive(false);
		}

		RegisterLightEvent();
	}

	void Start()
	{

	}
	
	void OnDisable()
	{
		if(GameController.SharedController())
		{
		}

	}

	void RegisterLightEvent()
	{
		if(!hasRegisteredForDelegate)
		{
			hasRegisteredForDelegate = true;
			GameController.SharedController().TurnOnLights += TurnOnLight;
			GameController.SharedController().TurnOffLights += TurnOffLight;
		}
	}
	void TurnOnLight()
	{
		if(light && !isHit)
		{
			light.SetActive(true);
		}

		GetComponent<MeshRenderer>().material = litMaterial;
	}

	void TurnOffLight()
	{
		if(light && !isHit)
		{
			light.SetActive(false);
		}

		GetComponent<MeshRenderer>().material = normalMaterial;
	}

	void OnBecameVisible()
	{
		if(light)
		{
			if(light.activeSelf && GetComponent<MeshRenderer>().material != litMaterial)
				GetComponent<MeshRenderer>().material = litMaterial;
			else if(!light.activeSelf && GetComponent<MeshRenderer>().material != normalMaterial)
				GetComponent<MeshRenderer>().material = normalMaterial;
		}
	}

	public void Hit()
	{
		if(!isHit)
		{
			isHit = true;
			light.SetActive(false);
		}
	}
}
