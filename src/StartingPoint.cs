using UnityEngine;

/// <summary>
/// A place the bike can start from, and the environment it belongs to.
/// </summary>
public class StartingPoint : MonoBehaviour {

	public GameObject parentEnv;
}
