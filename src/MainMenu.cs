/*
 * Main menu. Each mode button stores the chosen game type on Controller and calls StartGame.
 * StartGame plays a click, swaps the buttons for a loading group and, after 0.2 seconds, unloads
 * unused assets and loads the gameplay scene asynchronously. Escape quits the application.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	public GameObject buttons;
	public GameObject loadingGroup;
	public AudioSource buttonClick;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	public void BarrelsPressed()
	{
		Controller.gameType = Constants.GameType.kGameBarrels;
		StartGame ();
	}

	public void HelicoptersPressed()
	{
		Controller.gameType = Constants.GameType.kGameHelicopters;
		StartGame ();
	}

	public void PlanesPressed()
	{
		Controller.gameType = Constants.GameType.kGamePlanes;
		StartGame ();
	}

	public void ScorePressed()
	{
		Controller.gameType = Constants.GameType.kGameScore;
		StartGame ();
	}

	public void FreePlayPressed()
	{
		Controller.gameType = Constants.GameType.kGameFreePlay;
		StartGame ();
	}

	void StartGame()
	{
		buttonClick.Play ();
		buttons.SetActive (false);
		loadingGroup.SetActive (true);
		// The delay gives the click sound and loading group a moment to appear before the scene
		// change begins.
		Invoke ("ChangeScene", 0.2f);
	}

	void ChangeScene()
	{
		Resources.UnloadUnusedAssets ();
		Application.LoadLevelAsync ("GamePlayScene");
	}
}
