/*
 * Relays Unity's OnBecameInvisible from a renderer object to its assigned KTTraffic.
 */
using UnityEngine;

public class KTTrafficRenderer : MonoBehaviour {

	public KTTraffic parent;

	public void OnBecameInvisible()
	{
		if(parent)
			parent.GotInvisible();
	}
}
