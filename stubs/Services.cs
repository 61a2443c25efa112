// Stands in for outside code that can't be had here: EVP's vehicle camera, SWS's spline mover, the
// ad service (AdManager) and the phone's local notifications (AndroidLocalNotification).
using System.Collections.Generic;
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
	}
}

namespace SWS
{
	/// <summary>Carries its car forward along its route while moving and not paused.</summary>
	public class splineMove : MonoBehaviour
	{
		public bool moveToPath;
		public float speed = 10f;

		bool moving;
		bool paused;

		public void StartMove() { moving = true; paused = false; }
		public void Stop() { moving = false; }
		public void Resume() { paused = false; }

		/// <summary>Pauses for the given seconds; 0 pauses until Resume.</summary>
		public void Pause(float seconds)
		{
			paused = true;
			if (seconds > 0f)
				Invoke("Resume", seconds);
		}

		void Update()
		{
			if (moving && !paused)
				transform.position += Vector3.forward * (speed * Time.deltaTime);
		}
	}
}

public static class AdManager
{
	public delegate void RewardVideoCompletion();

	public static bool duringGamePlayAd;
	public static bool interstitialAvailable = true;
	public static bool rewardedVideoAvailable = true;

	static RewardVideoCompletion completion;

	public static bool IsInterstitialAvailable() { return interstitialAvailable; }
	public static bool IsRewardedVideoAvailable() { return rewardedVideoAvailable; }
	public static void RegisterRewardVideoCompletion(RewardVideoCompletion done) { completion = done; }
	public static void UnRegisterRewardVideoCompletion() { completion = null; }

	public static void ShowInterstial(bool moreGames)
	{
		Debug.Log(moreGames ? "ad: more games" : "ad: interstitial");
	}

	public static void ShowRewardedVideo()
	{
		Debug.Log("ad: rewarded video");
		RewardVideoCompletion done = completion;
		if (done != null)
			done();
	}
}

public static class AndroidLocalNotification
{
	static readonly Dictionary<int, string> pending = new Dictionary<int, string>();

	public static void SendNotification(int id, long delay, string title, string message, bool sound, bool vibrate, bool lights)
	{
		pending[id] = title + ": " + message;
		Debug.Log("notification " + id + " in " + delay + " s: " + pending[id]);
	}

	public static void CancelNotification(int id)
	{
		pending.Remove(id);
	}
}
