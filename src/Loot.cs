/*
 * A collectible whose collected state persists through Controller. Start hides it if it was
 * already taken. Collect pays lootVal only once, records the pickup, hides the object, plays its
 * sound and destroys it when the clip ends.
 */
using UnityEngine;

public class Loot : MonoBehaviour {

	public int lootId = 1;
	public int lootVal = 500;

	bool isCollected;

	// Use this for initialization
	void Start () 
	{
		if (Controller.IsLootCollected (lootId, lootVal)) 
		{
			gameObject.SetActive (false);		
		}
	}

	public void Collect()
	{
		if (!isCollected) {
			isCollected = true;
			GetComponent<BoxCollider>().enabled = false;
			GetComponent<MeshRenderer>().enabled = false;
			GetComponent<AudioSource>().Play();
			if(GameController.SharedController())
				GameController.SharedController().AddEarnedCash(lootVal, string.Empty);
			Controller.CollectLoot(lootId, lootVal);
			Destroy(gameObject, GetComponent<AudioSource>().clip.length);
		}
	}
}
