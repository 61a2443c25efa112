using UnityEngine;

/// <summary>
/// An effect that shows for its lifetime and then switches itself off. It is reused, so it is
/// deactivated rather than destroyed.
/// </summary>
public class AutoDestruct : MonoBehaviour {

	public float lifetime = 2f;

	public void Activate()
	{
		gameObject.SetActive(true);
		CancelInvoke("Deactivate");
		Invoke("Deactivate", lifetime);
	}

	void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
