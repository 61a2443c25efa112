using UnityEngine;

/// <summary>
/// Values shared by every scene.
/// </summary>
public static class Constants {

	public enum GameType
	{
		kGameNone,
		kGameBarrels,
		kGameHelicopters,
		kGamePlanes,
		kGameScore,
		kGameFreePlay
	}
}
