/*
 * Forwards in-game UI input to the shared GameController, so UI widgets can bind to this component
 * instead of the controller. Each public method passes its argument straight through to the
 * matching controller call. Pause and resume use the same PauseGame call with true and false. The
 * more-games button shows an interstitial through AdManager instead of the controller.
 */
using UnityEngine;

public class GamePlayClickHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void AccelerationPressed(float val)
	{
		GameController.SharedController().AccelerationPressed(val);
	}

	public void BrakePressed(float val)
	{
		GameController.SharedController().BrakePressed(val);
	}

	public void IsBraking(bool val)
	{
		GameController.SharedController().IsBraking(val);
	}

	public void ShiftPressed(bool shift)
	{
		GameController.SharedController ().ShiftPressed (shift);
	}

	public void Steer(float val)
	{
		GameController.SharedController ().Steer (val);
	}

	public void ResetPressed()
	{
		GameController.SharedController().ResetPressed();
	}

	public void ChangeCameraAngle()
	{
		GameController.SharedController ().ChangeCamera ();
	}

	public void RepairPressed()
	{
		GameController.SharedController ().RepairCar ();
	}

	public void PausePressed()
	{
		GameController.SharedController ().PauseGame (true);
	}

	public void ResumePressed()
	{
		GameController.SharedController ().PauseGame (false);
	}

	public void RestartPressed()
	{
		GameController.SharedController().RestartGame ();
	}

	public void QuitPressed()
	{
		GameController.SharedController().QuitGame ();
	}

	public void MoreGamesPressed()
	{
		AdManager.ShowInterstial (true);
	}
}
