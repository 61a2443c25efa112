/*
 * A one-button dialog. Show fills the texts, stores the callback and activates the object. The
 * button runs the callback most recently stored.
 */
using UnityEngine;
using UnityEngine.UI;
public class Popup : MonoBehaviour {
	public delegate void PopupDelegate();
	public static event PopupDelegate Button1Callback;
	
	public Text titleText;
	public Text msgText;
	public Text buttonText;

	// Use this for initialization
	void Start () 
	{

	}
	
	public void Show(string title, string msg, string btnText, PopupDelegate callback)
	{
		titleText.text = title;
		msgText.text = msg;
		buttonText.text = btnText;
		// The event is static and assigned rather than added to, so the latest Show on any popup
		// replaces the earlier callback.
		Button1Callback = callback;
		gameObject.SetActive (true);
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}
	
	public void Button1Pressed()
	{
		if(Button1Callback != null)
			Button1Callback();
	}

	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}
}
