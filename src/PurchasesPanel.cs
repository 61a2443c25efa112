/*
 * Panel for earning money and rating the app. The video button shows a rewarded ad when one is
 * available. On completion, the handler unregisters itself, adds 2000 to the money total,
 * refreshes the cash display and shows a popup; if no video is available, a not-available popup
 * appears instead. Dismissing either popup restores the button. Rate us opens the store page for
 * the current platform and store.
 */
using UnityEngine;

public class PurchasesPanel : MonoBehaviour {

	public GameObject watchVideoButton;
	public Popup popup;
	public CarSelection carSelection;

	bool isVideoShowing = false;
	// Use this for initialization
	void Start () {
	
	}

	void VideoSuccessButton()
	{
		AdManager.UnRegisterRewardVideoCompletion ();

		// The button stays hidden while the popup is open and returns only through HidePopup.
		watchVideoButton.gameObject.SetActive (false);
		popup.Show ("Video", "Video Completed, You Earned $2000.", "Ok", HidePopup);
		
		Controller.UpdateMoney (2000);
		carSelection.UpdateCash ();
	}

	void HidePopup()
	{
		watchVideoButton.gameObject.SetActive (true);
		popup.Hide ();
	}

	public void Show()
	{
		gameObject.SetActive (true);
		popup.Hide ();
	}

	public void Hide()
	{
		gameObject.SetActive (false);
		popup.Hide ();
	}

	public void WatchVideoPressed()
	{
		if (isVideoShowing)
			return;

		if (AdManager.IsRewardedVideoAvailable ()) {
			AdManager.RegisterRewardVideoCompletion(VideoSuccessButton);
			AdManager.ShowRewardedVideo();
		} else {
			watchVideoButton.gameObject.SetActive (false);
			popup.Show ("Video", "Video Not Available, Try Again Later", "Ok", HidePopup);
		}
	}

	public void RateUsPressed()
	{
		print ("rate us");
		// On platforms other than Android and iOS, the URL stays empty.
		string url = string.Empty;
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Controller.isAmazon)
				url = "amzn://apps/android?p=" + Controller.amazonPackageName;
			else
				url = "market://details?id=" + Controller.googlePackageName;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(Controller.GetiOSVersion() >= 7F)
				url = "itms-apps://itunes.apple.com/app/id" + Controller.appleId;
			else
				url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + Controller.appleId;
		}
		Application.OpenURL (url);
	}

}
