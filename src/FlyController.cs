using UnityEngine;

/// <summary>
/// A group of helicopters or planes in one environment.
/// </summary>
public class FlyController : MonoBehaviour {

	public FlyingObject[] flyingObjects;

	/// <summary>
	/// Puts the first count of the flying objects in the air again; a hit one comes back.
	/// </summary>
	public void Activate(int count)
	{
		for (int i = 0; i < count && i < flyingObjects.Length; i++)
		{
			flyingObjects[i].Launch();
		}
	}
}
