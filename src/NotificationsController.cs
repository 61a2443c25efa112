/*
 * Grants a return bonus based on time away and schedules Android local notifications for the next
 * bonuses. On Awake and whenever the app regains focus, it compares the stored last time with the
 * current Unix time in seconds. The largest Controller threshold reached sets the reward. A
 * reward, or a first launch, stores the current time and replaces notification ids 1 to 4. The
 * object survives scene loads, and the first instance becomes the shared one.
 */
using UnityEngine;
using System;

public class NotificationsController : MonoBehaviour {

	// pointer to the object itself
	private static NotificationsController sharedInstance;

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		if (sharedInstance == null)
			sharedInstance = this;

		CheckForReward ();
	}

	// Use this for initialization
	void Start () {
	
	}

	void OnDestroy()
	{
		Destroy (sharedInstance);
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus){
			CheckForReward();
		}
	}

	void CheckForReward()
	{
		// check whether its their first time opening the game
		long lastTime = Controller.GetLastTime ();
		DateTime epochDateTime = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		long currentTime = (long)(DateTime.UtcNow - epochDateTime).TotalSeconds;

		// No stored time means a first launch: record the current time and schedule notifications,
		// with no reward.
		if (lastTime <= 0)
			UpdateTimeAndScheduleNotifications (currentTime);
		else {

			long diff = currentTime - lastTime;
			bool rewardGiven = true;
			int reward = 0;
			// Thresholds are tested from largest to smallest, so only the biggest one reached pays
			// out.
			if(diff >= Controller.hours72Time)
			{
				reward = Controller.hours72Reward;
				print ("72 hour reward");
			}
			else if(diff >= Controller.hours48Time)
			{
				reward = Controller.hours48Reward;
				print ("48 hour reward");
			}
			else if(diff >= Controller.hours24Time)
			{
				reward = Controller.hours24Reward;
				print ("24 hour reward");
			}
			else if(diff >= Controller.hours6Time)
			{
				reward = Controller.hours6Reward;
				print ("6 hour reward");
			}
			else
			{
				rewardGiven = false;
			}

			// When no threshold is reached, reward stays 0 and the stored time is kept, so time
			// away keeps building toward the next threshold.
			Controller.UpdateMoney(reward);
			if(rewardGiven)
			{
				UpdateTimeAndScheduleNotifications(currentTime);
				if(GameObject.FindGameObjectWithTag("CarSelectionObj"))
					GameObject.FindGameObjectWithTag("CarSelectionObj").GetComponent<CarSelection>().UpdateCash();
			}
		}
	}

	void UpdateTimeAndScheduleNotifications(long currentTime)
	{
		Controller.SetTime(currentTime);
						
		RemoveLocalNotifications ();
		AddNotification(Controller.hours6Time, "$2000 Bonus Cash", 1);
		AddNotification(Controller.hours24Time, "$2000 Bonus Cash", 2);
		AddNotification(Controller.hours48Time, "$2000 Bonus Cash", 3);
		AddNotification(Controller.hours72Time, "$2000 Bonus Cash", 4);
	}

	void RemoveLocalNotifications()
	{
		// Cancels only the ids that Controller records as scheduled, then clears that record for
		// each.
		for (int i = 1; i <= 4; i++) {
			if(Controller.IsNotificationScheduled(i))
			{
				AndroidLocalNotification.CancelNotification(i);
				Controller.NotificationUnScheduled(i);
			}
		}
	}

	void AddNotification(int time, string message, int id)
	{
		AndroidLocalNotification.SendNotification
			(id, 
			 time,
			 "Driver 355", 
			 message,
			true, true, true);
		Controller.NotificationScheduled (id);
	}

	public static NotificationsController SharedController()
	{
		return sharedInstance;
	}
}
