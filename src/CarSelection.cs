using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car-selection scene; it shows the saved money.
/// </summary>
public class CarSelection : MonoBehaviour {

	public Text cashLabel;

	void Start()
	{
		UpdateCash();
	}

	public void UpdateCash()
	{
		cashLabel.text = "$ " + Controller.GetMoney();
	}
}
