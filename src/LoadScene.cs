/*
 * Loads the named scene once, sceneDelay seconds after Start.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {

	public string loadSceneName;
	public float sceneDelay;

	// Use this for initialization
	void Start () {
		Invoke ("LoadNewScene", sceneDelay);
	}
	
	void LoadNewScene()
	{
		Application.LoadLevel (loadSceneName);
	}
}
