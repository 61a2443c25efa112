using UnityEngine;

/// <summary>
/// One of the 355 coins; collecting the last one shows the game-complete label.
/// </summary>
public class Coin : MonoBehaviour {

	bool isCollected = false;

	public void Collect()
	{
		if (!isCollected)
		{
			isCollected = true;
			Controller.CoinCollected();
			GameController.SharedController().UpdateCoins();
			if (Controller.GetCollectedCoins() >= 355)
				GameController.SharedController().ShowGameCompleteLabel();
			Destroy(gameObject);
		}
	}
}
