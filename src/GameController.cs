/*
 * Runs one riding session in a Unity scene. On Start it spawns the bike chosen through Controller,
 * places it at the stored starting point and switches off the other environments and traffic
 * groups. It also builds its audio sources on the main camera and schedules the timed helicopter,
 * plane and ad events. Input handlers forward throttle, brake, steering and shifting to the bike's
 * BikeControl, while other objects report jumps, drifts, flips, speed, distance and coins back
 * through the public methods, which turn them into cash, records and on-screen messages. A
 * per-frame countdown ends the timed mission modes, and OnDestroy writes the session totals back
 * through Controller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Holds the session's cash, distance, bonus flags and mission counters; each can-award flag lets
/// its bonus pay once until its re-arm condition is met.
/// </summary>
public class GameController : MonoBehaviour
{
    #region Public Variables

    public Transform playerCameraCombo;
    public GameObject pausePanel;
    public GameObject gameOverPanel;
    public GameObject loadingPanel;
    public GameObject explosionEffect;
    public Transform trafficSpawner;

    //FLY CONTROLLERS
    public FlyController[] heliControllers;
    public FlyController[] planeControllers;

    //STARTING POINTS
    public Transform[] startingPoints;

    //MAIN ENVIRONMENTS
    public GameObject[] allEnvs;

    //TRAFFICS
    public GameObject[] traffics;

    /// <summary>
    /// Used by Start both as the delay before the first CheckForAds call and as its repeat
    /// interval, in scaled seconds.
    /// </summary>
    public float adShowTimeInSeconds = 165f;

    //LABELS
    public Text msgLabel;

    public Text achLabel;
    public Text totalDistanceLabel;
    public Text cashLabel;
    public Text bonusCashLabel;
    public Text adShowLabel;
    public Text heliLabel;
    public Text coinsCountLabel;
    public Text timeLabel;
    public Text gameCompleteLabel;

    //SHADOWS
    public Transform shadows;

    //AUDIO CLIPS
    public AudioClip recordJumpClip;

    public AudioClip recordDriftClip;
    public AudioClip speedBonusClip;
    public AudioClip doubleSpeedBonusClip;
    public AudioClip jump150mClip;
    public AudioClip jump100mClip;
    public AudioClip helicopterHitClip;
    public AudioClip victoryClip;
    public AudioClip objectiveCompleteClip;
    public AudioClip allCoinsCollectedClip;
    public AudioClip coinAchievementClip;
    public AudioClip carFlipClip;

    /// <summary>
    /// Index 0 is only the initial clip; RepairCar swaps in the clip picked by
    /// Controller.GetRepairClipIndex on each repair.
    /// </summary>
    public AudioClip[] repairClips;
    /// <summary>
    /// Index 0 is only the initial clip; PlayBackgroundMusic replaces it with the clip at
    /// Controller.GetBackgroundMusicIndex.
    /// </summary>
    public AudioClip[] backgroundClips;

    /// <summary>
    /// First delay and repeat interval for CheckForHeliActivation; the plane pair below does the
    /// same for CheckForPlaneActivation, both passed to InvokeRepeating in Start.
    /// </summary>
    public float firstHeliShowTimeInSeconds;
    public float otherHeliShowTimeInSeconds;
    public float firstPlaneShowTimeInSeconds;
    public float otherPlaneShowTimeInSeconds;

    //SPEED GUI
    public Image needle;
    public Image shiftUI;
    public Text speedText;
    public Text gearText;

    #endregion Public Variables

    #region Private Variables

    /// <summary>
    /// Set by the first instance to run Awake, returned by SharedController and cleared in
    /// OnDestroy.
    /// </summary>
    private static GameController sharedInstance;
    private Player player;

    private int earnedCash = -1;
    /// <summary>
    /// Each UpdateDistance call adds val / 1000, and UpdateStats multiplies the sum by 1000 before
    /// saving it.
    /// </summary>
    private float distance = 0;

    private bool isAccelerating = false;
    private bool isReversing = false;
    private bool hasShownRecordJumpNotification = false;
    private bool hasShownRecordDriftNotification = false;
    private bool isPaused = false;
    private bool canAwardSpeedBonus = false;
    private bool canAwardDoubleSpeedBonus = false;
    private bool canAwardBigJumpBonus = false;
    private bool canAwardJumpBonus = false;
    /// <summary>
    /// Stays false for the first second after Start, until ActivateJumpChecking runs, so
    /// UpdateJumpDistance ignores reports during that second.
    /// </summary>
    private bool canCheckForJump = false;
    private bool isVictorySoundPlayed = false;
    /// <summary>
    /// True while the game-complete label blinks; ShowAchNotification shows nothing and plays no
    /// sound while it is set.
    /// </summary>
    private bool isGameCompleteLabelShowing = false;

    private int achLabelShowCount = 0;
    private int totalEarnedCash = 0;
    private int maxSpeed = 0;
    private int totalJumpDistance = 0;
    private int totalDriftDistance = 0;
    /// <summary>
    /// -1 marks that no jump or drift result is waiting to be paid out by HideMessageLabel.
    /// </summary>
    private int lastJumpDistance = -1;
    private int lastDriftDistance = -1;
    private int adShowCounter = 0;
    /// <summary>
    /// Blink cycles left for heliLabel, counted down by ShowHeliCounter.
    /// </summary>
    private int heliShowCounter = 0;
    /// <summary>
    /// Flip counts last reported for the current jump. ShowFlipMessage uses them to avoid replaying
    /// the flip sound, and HideMessageLabel uses them for the flip bonus before zeroing them.
    /// </summary>
    private int frontFlips = 0;
    private int backwardFlips = 0;
    
    //VARIABLES FOR MISSIONS
    private int hitsCount = 0;
    /// <summary>
    /// Starts as the saved record for the mission type and follows hitsCount once it is passed, so
    /// the victory sound plays only on the first crossing.
    /// </summary>
    private int recordValue = 0;
    /// <summary>
    /// Mission countdown in seconds: 120 by default, set to 150 in Start for helicopter and plane
    /// modes, not counted down in kGameNone.
    /// </summary>
    private float time = 120f;
    private string hitsString = string.Empty;
    private int gameCompleteLabelCount = 0;

    private bool isOnWater = false;

    private AudioSource recordJumpSource;
    private AudioSource recordDriftSource;
    private AudioSource repairSource;
    private AudioSource speedBonusSource;
    private AudioSource doubleSpeedBonusSource;
    private AudioSource jump150mSource;
    private AudioSource jump100mSource;
    private AudioSource helicopterHitSource;
    private AudioSource victorySource;
    private AudioSource objectiveCompleteSource;
    private AudioSource backgroundMusic;
    private AudioSource allCoinsCollectedSource;
    private AudioSource coinAchievementSource;
    private AudioSource carFlipSource;

    #endregion Private Variables

    #region Properties

    public Player Player
    {
        get
        {
            return player;
        }
    }

    public bool IsOnWater
    {
        get
        {
            return isOnWater;
        }
        set
        {
            isOnWater = value;
        }
    }

    #endregion Properties

    #region Events

    public delegate void LightsDelegate();

    public event LightsDelegate TurnOnLights;

    public event LightsDelegate TurnOffLights;

    public delegate void PauseDelegate();

    public event PauseDelegate GamePaused;

    public event PauseDelegate GameResumed;

    #endregion Events

    #region MonoBehaviour Functions

    void Awake()
    {
        // Only the first instance becomes the shared one; a later instance leaves sharedInstance
        // untouched.
        if (sharedInstance == null)
        {
            sharedInstance = this;
        }
    }

    void Start()
    {
        Resources.UnloadUnusedAssets();
        Controller.Init();
        // SetupPlayer must run first, because SetStartingPoint and the explosion parenting below
        // both read player.
        SetupPlayer();
        SetStartingPoint();
        // The explosion effect is attached to the bike at local height 2, so ShowExplosion plays
        // it above the bike wherever it is.
        explosionEffect.transform.position = player.transform.position;
        explosionEffect.transform.parent = player.transform;
        explosionEffect.transform.localPosition = new Vector3(explosionEffect.transform.localPosition.x, 2, explosionEffect.transform.localPosition.z);

        msgLabel.gameObject.SetActive(false);
        achLabel.gameObject.SetActive(false);
        gameCompleteLabel.gameObject.SetActive(false);
        hasShownRecordJumpNotification = false;
        hasShownRecordDriftNotification = false;
        // All bonuses start armed; paying one disarms it until UpdateSpeed or HideMessageLabel
        // re-arms it.
        canAwardSpeedBonus = true;
        canAwardDoubleSpeedBonus = true;
        canAwardBigJumpBonus = true;
        canAwardJumpBonus = true;
        achLabelShowCount = 0;

        // Each GetAudioSource call adds its own AudioSource to the main camera, so these sounds
        // can play at the same time.
        recordJumpSource = GetAudioSource(recordJumpClip);
        recordDriftSource = GetAudioSource(recordDriftClip);
        repairSource = GetAudioSource(repairClips[0]);
        jump150mSource = GetAudioSource(jump150mClip);
        jump100mSource = GetAudioSource(jump100mClip);
        speedBonusSource = GetAudioSource(speedBonusClip);
        doubleSpeedBonusSource = GetAudioSource(doubleSpeedBonusClip);
        helicopterHitSource = GetAudioSource(helicopterHitClip);
        victorySource = GetAudioSource(victoryClip);
        objectiveCompleteSource = GetAudioSource(objectiveCompleteClip, 0.5f);
        // Looping is set afterwards because GetAudioSource turns it off; PlayBackgroundMusic below
        // replaces the clip.
        backgroundMusic = GetAudioSource(backgroundClips[0], 0.3f);
        backgroundMusic.loop = true;
        allCoinsCollectedSource = GetAudioSource(allCoinsCollectedClip);
        coinAchievementSource = GetAudioSource(coinAchievementClip);
        carFlipSource = GetAudioSource(carFlipClip);

        bonusCashLabel.gameObject.SetActive(false);
        heliLabel.gameObject.SetActive(false);
        adShowLabel.gameObject.SetActive(false);
        totalEarnedCash = 0;
        distance = 0;
        maxSpeed = 0;
        totalJumpDistance = 0;
        totalDriftDistance = 0;
        lastJumpDistance = -1;
        lastDriftDistance = -1;
        isPaused = false;
        UpdateMoney();

        // Picks the mission label text, loads the saved record for the mode and lengthens the
        // timer for helicopter and plane modes; kGameNone hides the timer because Update skips the
        // countdown in that mode.
        switch (Controller.gameType)
        {
            case Constants.GameType.kGameNone:
                timeLabel.gameObject.SetActive(false);
                break;

            case Constants.GameType.kGameBarrels:
                hitsString = "Barrels Hit: ";
                recordValue = Controller.GetBarrelsHitRecord();
                break;

            case Constants.GameType.kGameHelicopters:
                hitsString = "Helicopters Hit: ";
                recordValue = Controller.GetHelisHitRecord();
                time = 150f;
                break;

            case Constants.GameType.kGamePlanes:
                hitsString = "Planes Hit: ";
                recordValue = Controller.GetPlanesHitRecord();
                time = 150f;
                break;

            case Constants.GameType.kGameScore:
                hitsString = "Cash Earned: $";
                recordValue = Controller.GetScoreRecord();
                break;
        }

        // Spawns the NotificationsController prefab from Resources only when no object carries the
        // NotController tag.
        if (!GameObject.FindGameObjectWithTag("NotController"))
        {
            GameObject.Instantiate(Resources.Load("NotificationsController"));
        }

        Invoke("ActivateJumpChecking", 1f);
        PlayBackgroundMusic();
        // The loading panel covers the first second, the same delay after which jump checking
        // starts.
        loadingPanel.SetActive(true);
        Invoke("TurnOffLoading", 1f);
        // Invoke timers run in scaled time, so these repeating checks stall while PauseGame holds
        // Time.timeScale at 0.
        InvokeRepeating("CheckForHeliActivation", firstHeliShowTimeInSeconds, otherHeliShowTimeInSeconds);
        InvokeRepeating("CheckForPlaneActivation", firstPlaneShowTimeInSeconds, otherPlaneShowTimeInSeconds);
        InvokeRepeating("CheckForAds", adShowTimeInSeconds, adShowTimeInSeconds);
        // isStarting true fills the coin label without triggering milestone notifications.
        UpdateCoins(true);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitGame();
        }

        if (Controller.gameType != Constants.GameType.kGameNone)
        {
            // Time.deltaTime is 0 while paused, so the countdown stops too. Example: time = 75.6
            // casts to 75 before the division, giving 75 / 60 = 1 and 75 % 60 = 15, shown as
            // "Time: 1:15".
            if (time > 0f)
            {
                time -= Time.deltaTime;
                int minutes = (int)time / 60;
                int seconds = (int)time % 60;

                timeLabel.text = "Time: " + minutes + ":" + seconds.ToString("D2");
            }
            else
            {
                // Reached every frame once time hits 0; ShowGameOver checks whether the panel is
                // already active, so its work happens once.
                ShowGameOver();
            }
        }
        // Flip detection is polled only while throttle or brake input is held.
        if (isAccelerating)
        {
            player.CheckForForwardFlip();
        }
        if (isReversing)
        {
            player.CheckForBackwardFlip();
        }
    }

    void OnDestroy()
    {
        // Stats are saved on every destroy, which happens on restart as well as on quitting to the
        // selection scene.
        UpdateStats();
        CancelInvoke();
        Destroy(sharedInstance);
        sharedInstance = null;
    }

    #endregion MonoBehaviour Functions

    #region Methods

    private void TurnOffLoading()
    {
        loadingPanel.gameObject.SetActive(false);
    }

    private void SetupPlayer()
    {
        // Loads the prefab at "Bikes/MotorBike" plus the vehicle number from Resources; for
        // example, vehicle 3 loads Bikes/MotorBike3.
        GameObject player = GameObject.Instantiate(Resources.Load("Bikes/MotorBike" + Controller.vehicleNumber)) as GameObject;

        this.player = player.GetComponent<Player>();
        // VehicleCameraController gets the target but is disabled; BikeCamera does the following,
        // using the bike's pelvis and its list of camera views.
        Camera.main.GetComponent<EVP.VehicleCameraController>().target = player.transform;
        Camera.main.GetComponent<EVP.VehicleCameraController>().enabled = false;
        player.transform.localScale = Vector3.one * 0.8f;
        player.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        // Moves the camera 3 units back along its parent's z axis from wherever it started.
        Camera.main.transform.localPosition -= new Vector3(0, 0, 3);
        Camera.main.GetComponent<BikeCamera>().target = player.transform;
        Camera.main.GetComponent<BikeCamera>().BikerMan = this.player.pelvis;

        Camera.main.GetComponent<BikeCamera>().cameraSwitchView = new Transform[this.player.cameraViews.Length];
        for (int i = 0; i < this.player.cameraViews.Length; i++)
            Camera.main.GetComponent<BikeCamera>().cameraSwitchView[i] = this.player.cameraViews[i];
        Camera.main.GetComponent<BikeCamera>().enabled = true;
        // Hands the scene's speedometer widgets to the bike's BikeGUI before enabling it.
        player.GetComponent<BikeGUI>().tachometerNeedle = needle;
        player.GetComponent<BikeGUI>().speedText = speedText;
        player.GetComponent<BikeGUI>().barShiftGUI = shiftUI;
        player.GetComponent<BikeGUI>().GearText = gearText;
        player.GetComponent<BikeGUI>().enabled = true;

        // Parenting the traffic spawner to the bike at zero offset makes it travel with the
        // player.
        trafficSpawner.parent = this.player.transform;
        trafficSpawner.localPosition = Vector3.zero;
    }

    /// <summary>
    /// startingPoints and traffics are indexed in parallel: only the traffic group whose index
    /// equals the starting point index keeps moving and stays active. Environments other than the
    /// point's parentEnv are deactivated. Example: point 1 keeps traffics[1], while every other
    /// group has Move(false) called on each KTTraffic child and is then switched off.
    /// </summary>
    void SetStartingPoint()
    {
        int pointIndex = Controller.GetStartingPoint();
        player.transform.position = startingPoints[pointIndex].position;

        for (int i = 0; i < allEnvs.Length; i++)
        {
            if (startingPoints[pointIndex].GetComponent<StartingPoint>().parentEnv != allEnvs[i])
            {
                allEnvs[i].SetActive(false);
            }
        }

        for (int i = 0; i < traffics.Length; i++)
        {
            bool moveTraffic = false;

            if (i == pointIndex)
            {
                moveTraffic = true;
            }

            // Each child of a traffic group is expected to carry a KTTraffic component, since the
            // GetComponent result is used directly.
            for (int j = 0; j < traffics[i].transform.childCount; j++)
            {
                KTTraffic traffic = traffics[i].transform.GetChild(j).GetComponent<KTTraffic>();
                traffic.Move(moveTraffic);
            }

            traffics[i].SetActive(moveTraffic);
        }
    }

    /// <summary>
    /// Finds the first active environment and parses the last character of its name as a 1-based
    /// index; a name ending in "2" activates heliControllers[1] with all of its flying objects. If
    /// TryParse fails, envIndex stays 0.
    /// </summary>
    void CheckForHeliActivation()
    {
        int envIndex = 0;
        string envName = string.Empty;

        for (int i = 0; i < allEnvs.Length; i++)
        {
            if (allEnvs[i].activeSelf)
            {
                envName = allEnvs[i].name;
                break;
            }
        }

        int.TryParse(envName.Substring(envName.Length - 1), out envIndex);

        if (heliControllers.Length >= envIndex)
        {
            heliControllers[envIndex - 1].Activate(heliControllers[envIndex - 1].flyingObjects.Length);
            heliLabel.text = "Helicopters";
            heliLabel.gameObject.SetActive(true);
            // Starts the blink sequence run by HideHeliLabel and ShowHeliCounter.
            heliShowCounter = 4;
            print("show helis env= " + envIndex);
            Invoke("HideHeliLabel", 0.5f);
        }
    }

    /// <summary>
    /// Same lookup as CheckForHeliActivation, applied to planeControllers. Both share heliLabel and
    /// heliShowCounter, so whichever fires later resets the blink count.
    /// </summary>
    void CheckForPlaneActivation()
    {
        int envIndex = 0;
        string envName = string.Empty;

        for (int i = 0; i < allEnvs.Length; i++)
        {
            if (allEnvs[i].activeSelf)
            {
                envName = allEnvs[i].name;
                break;
            }
        }

        int.TryParse(envName.Substring(envName.Length - 1), out envIndex);

        if (planeControllers.Length >= envIndex)
        {
            planeControllers[envIndex - 1].Activate(planeControllers[envIndex - 1].flyingObjects.Length);
            heliLabel.text = "Planes";
            heliLabel.gameObject.SetActive(true);
            heliShowCounter = 4;
            print("show planes env= " + envIndex);
            Invoke("HideHeliLabel", 0.5f);
        }
    }

    void HideHeliLabel()
    {
        heliLabel.gameObject.SetActive(false);
        Invoke("ShowHeliCounter", 0.5f);
    }

    /// <summary>
    /// Alternates with HideHeliLabel every 0.5 s. With heliShowCounter = 4, the label is visible
    /// from 0, 1, 2, 3 and 4 s for half a second each; the show at 5 s drops the counter to -1 and
    /// hides it again at once.
    /// </summary>
    void ShowHeliCounter()
    {
        heliLabel.gameObject.SetActive(true);
        heliShowCounter--;

        if (heliShowCounter >= 0)
        {
            Invoke("HideHeliLabel", 0.5f);
        }
        else
        {
            heliLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Together with DecreaseCounter this forms a once-per-second countdown: starting at 5, the
    /// label reads 5, 4, 3, 2, 1, then the interstitial is requested and the label hidden.
    /// </summary>
    void ShowAdLabel()
    {
        adShowLabel.text = "Ad will be shown in\n" + adShowCounter.ToString() + " seconds";

        if (!adShowLabel.gameObject.activeSelf)
        {
            adShowLabel.gameObject.SetActive(true);
        }

        Invoke("DecreaseCounter", 1f);
    }

    void DecreaseCounter()
    {
        adShowCounter--;

        if (adShowCounter > 0)
        {
            ShowAdLabel();
        }
        else
        {
            AdManager.duringGamePlayAd = true;
            AdManager.ShowInterstial(false);
            adShowLabel.gameObject.SetActive(false);
        }
    }

    void ShowRecordJumpNotification()
    {
        ShowAchNotification("Record Jump", recordJumpSource);
    }

    void ActivateJumpChecking()
    {
        canCheckForJump = true;
    }

    /// <summary>
    /// Toggles achLabel every 0.25 s. After ShowAchNotification shows it, the chain hides, shows,
    /// hides and shows it; the fifth step resets the count and hides it, about 1.25 s in all.
    /// </summary>
    IEnumerator ShowLabel(bool show)
    {
        yield return new WaitForSeconds(0.25F);

        achLabel.gameObject.SetActive(show);
        achLabelShowCount++;

        if (achLabelShowCount >= 5)
        {
            achLabelShowCount = 0;
            achLabel.gameObject.SetActive(false);
        }
        else
        {
            CallLabelAgain(!show);
        }
    }

    void CallLabelAgain(bool show)
    {
        StartCoroutine(ShowLabel(show));
    }

    void ShowRecordDriftNotification()
    {
        ShowAchNotification("Record Drift", recordDriftSource);
    }

    /// <summary>
    /// Skipped entirely, sound included, while the game-complete label is blinking.
    /// </summary>
    void ShowAchNotification(string text, AudioSource source)
    {
        if (!isGameCompleteLabelShowing)
        {
            achLabel.text = text;
            achLabel.gameObject.SetActive(true);
            source.Play();
            StartCoroutine(ShowLabel(false));
        }
    }

    void HideBonusCash()
    {
        bonusCashLabel.gameObject.SetActive(false);
    }

    void AwardSpeedBonus()
    {
        AddEarnedCash(100, "Speed Bonus");
        speedBonusSource.Play();
    }

    void AwardDoubleSpeedBonus()
    {
        AddEarnedCash(200, "Double Speed Bonus");
        doubleSpeedBonusSource.Play();
    }

    /// <summary>
    /// Writes session values through Controller: the speed record only if beaten, the distance
    /// times 1000 (0.5 becomes 500), and the jump, drift and cash totals. hitsCount goes to the
    /// method for the current mission type, and nothing is written for kGameNone.
    /// </summary>
    void UpdateStats()
    {
        int record = Controller.GetRecordSpeed();

        if (maxSpeed > record)
        {
            Controller.UpdateRecordSpeed(maxSpeed);
        }

        Controller.UpdateTotalDistance((int)(distance * 1000f));

        Controller.UpdateTotalJump(totalJumpDistance);
        Controller.UpdateTotalDrift(totalDriftDistance);
        Controller.UpdateMoney(totalEarnedCash);
        
        switch (Controller.gameType)
        {
            case Constants.GameType.kGameBarrels:
                Controller.UpdateBarrelsHit(hitsCount);
                break;

            case Constants.GameType.kGameHelicopters:
                Controller.UpdateHelisHit(hitsCount);
                break;

            case Constants.GameType.kGamePlanes:
                Controller.UpdatePlanesHit(hitsCount);
                break;

            case Constants.GameType.kGameScore:
                Controller.UpdateScoreHit(hitsCount);
                break;
        }
    }

    /// <summary>
    /// Raises GamePaused for subscribers but leaves Time.timeScale unchanged, unlike PauseGame.
    /// </summary>
    void ShowGameOver()
    {
        if (!gameOverPanel.activeSelf)
        {
            gameOverPanel.SetActive(true);
            AdManager.ShowInterstial(false);

            if (GamePaused != null)
            {
                GamePaused();
            }
        }
    }

    void PlayBackgroundMusic()
    {
        // The index from Controller must lie within backgroundClips.
        int clipIndex = Controller.GetBackgroundMusicIndex();

        backgroundMusic.clip = backgroundClips[clipIndex];
        backgroundMusic.Play();
    }

    /// <summary>
    /// Every call adds a new AudioSource to the main camera, with linear rolloff, the given volume,
    /// and autoplay and looping off; callers that need looping set it afterwards.
    /// </summary>
    AudioSource GetAudioSource(AudioClip clip, float volume = 1f)
    {
        AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.volume = volume;
        source.playOnAwake = false;
        source.loop = false;

        return source;
    }

    #endregion Methods

    #region Public API

    public static GameController SharedController()
    {
        return sharedInstance;
    }

    public void ResetPressed()
    {
        // Ignored while paused, as are RepairCar and ChangeCamera.
        if (isPaused)
        {
            return;
        }

        player.GetComponentInChildren<BikeAnimation>().Reset(true);
    }

    public void AccelerationPressed(float val)
    {
        player.GetComponent<BikeControl>().BikeAccelForward(val);

        // A value of 0 means the throttle is released. Any other value also releases the brake
        // through IsBraking(false) and turns on forward-flip polling in Update.
        if (val == 0)
        {
            isAccelerating = false;
        }
        else
        {
            IsBraking(false);
            isAccelerating = true;
        }
    }

    public void BrakePressed(float val)
    {
        player.GetComponent<BikeControl>().BikeAccelBack(val);

        // Nonzero input turns on backward-flip polling; unlike acceleration, it does not change
        // the braking flag.
        if (val == 0)
        {
            isReversing = false;
        }
        else
        {
            isReversing = true;
        }
    }

    public void IsBraking(bool val)
    {
        player.GetComponent<BikeControl>().IsBraking(val);
    }

    public void ShiftPressed(bool shift)
    {
        player.GetComponent<BikeControl>().BikeShift(shift);
    }

    public void Steer(float val)
    {
        player.GetComponent<BikeControl>().BikeSteer(val);
    }

    /// <summary>
    /// Shows jumpString, stores the distance for payout in HideMessageLabel, saves a new jump
    /// record with a once-per-flag notification, and pays the distance bonuses. The two bonus
    /// checks are independent, so a 160 jump pays both the 100 Big Jump Bonus and the 50 Jump
    /// Bonus; both stay disarmed until HideMessageLabel.
    /// </summary>
    public void UpdateJumpDistance(string jumpString, int jumpDistance)
    {
        if (!canCheckForJump || jumpDistance <= 0)
        {
            return;
        }

        if (!msgLabel.gameObject.activeSelf)
        {
            msgLabel.gameObject.SetActive(true);
        }

        msgLabel.text = jumpString;
        lastJumpDistance = jumpDistance;

        int recordJump = Controller.GetRecordJump();

        if (jumpDistance > recordJump)
        {
            Controller.UpdateRecordJump(jumpDistance);

            if (!hasShownRecordJumpNotification)
            {
                // Restarts the achLabel blink count, so the record notification gets its full five
                // steps.
                achLabelShowCount = 0;
                hasShownRecordJumpNotification = true;
                ShowRecordJumpNotification();
            }
        }

        if (jumpDistance >= 150 && canAwardBigJumpBonus)
        {
            canAwardBigJumpBonus = false;
            AddEarnedCash(100, "Big Jump Bonus");
            jump150mSource.Play();
        }

        if (jumpDistance >= 100 && canAwardJumpBonus)
        {
            canAwardJumpBonus = false;
            AddEarnedCash(50, "Jump Bonus");
            jump100mSource.Play();
        }

        int forwardFlips = player.ForwardFlipCount;
        // This local backwardFlips hides the field of the same name; the fields are updated inside
        // ShowFlipMessage.
        int backwardFlips = player.BackwardFlipCount;

        if (forwardFlips > 0)
        {
            ShowFlipMessage("Front Flip x" + forwardFlips, forwardFlips);
        }

        if (backwardFlips > 0)
        {
            ShowFlipMessage("Back Flip x" + backwardFlips, backwardFlips);
        }
    }

    /// <summary>
    /// Appends to whatever msgLabel already holds, so it must follow the call that set the jump
    /// text. The branch is chosen by the substring "Front" or "Back". The sound plays only when the
    /// count differs from the stored one and no flip sound is playing, so repeated "x2" reports
    /// during one jump play it once.
    /// </summary>
    public void ShowFlipMessage(string flipString, int flips)
    {
        msgLabel.text = msgLabel.text + "\n" + flipString;

        if (flipString.Contains("Front"))
        {
            if (!carFlipSource.isPlaying && flips != frontFlips)
            {
                carFlipSource.Play();
            }

            frontFlips = flips;
        }
        else if (flipString.Contains("Back"))
        {
            if (!carFlipSource.isPlaying && flips != backwardFlips)
            {
                carFlipSource.Play();
            }

            backwardFlips = flips;
        }
    }

    /// <summary>
    /// Unlike jumps, drifts are accepted from the first frame and pay no instant bonus; their cash
    /// is paid in HideMessageLabel.
    /// </summary>
    public void ShowDriftMessage(string driftString, int driftDistance)
    {
        if (!msgLabel.gameObject.activeSelf)
        {
            msgLabel.gameObject.SetActive(true);
        }

        msgLabel.text = driftString;
        lastDriftDistance = driftDistance;

        int recordDrift = Controller.GetRecordDrift();

        if (recordDrift < driftDistance)
        {
            Controller.UpdateRecordDrift(driftDistance);

            if (!hasShownRecordDriftNotification)
            {
                hasShownRecordDriftNotification = true;
                ShowRecordDriftNotification();
            }
        }
    }

    public void HideMessageLabel()
    {
        // Pending results are settled only while the label is visible, so a second call in a row
        // pays nothing.
        if (msgLabel.gameObject.activeSelf)
        {
            msgLabel.gameObject.SetActive(false);

            if (lastJumpDistance != -1)
            {
                totalJumpDistance = totalJumpDistance + lastJumpDistance;

                // Integer division drops the remainder: a 137 jump pays 137 / 10 * 4 = 52.
                int cashReward = lastJumpDistance / 10 * 4;
                int flipValue = 0;
                
                // The first matching tier sets the flip bonus: 5 or more pays 1000, then 4 pays
                // 400, 3 pays 200, 2 pays 100 and 1 pays 50. Example: 2 front and 3 back flips
                // match the "== 3" tier and pay 200.
                if (frontFlips >= 5 || backwardFlips >= 5)
                {
                    flipValue = 1000;
                }
                else if (frontFlips == 4 || backwardFlips == 4)
                {
                    flipValue = 400;
                }
                else if (frontFlips == 3 || backwardFlips == 3)
                {
                    flipValue = 200;
                }
                else if (frontFlips == 2 || backwardFlips == 2)
                {
                    flipValue = 100;
                }
                else if (frontFlips == 1 || backwardFlips == 1)
                {
                    flipValue = 50;
                }

                frontFlips = 0;
                backwardFlips = 0;
                AddEarnedCash(cashReward + flipValue);
                lastJumpDistance = -1;
                player.ResetValues();
            }

            if (lastDriftDistance != -1)
            {
                totalDriftDistance = totalDriftDistance + lastDriftDistance;
                // Drift pays its distance rounded down to a multiple of 10, so 87 pays 80.
                AddEarnedCash(lastDriftDistance / 10 * 10);
                lastDriftDistance = -1;
            }
            
            // Re-armed even when no jump was pending, ready for the next jump.
            canAwardBigJumpBonus = true;
            canAwardJumpBonus = true;
        }
    }

    public void ResetJumpNotification()
    {
        hasShownRecordJumpNotification = false;
    }

    public void ResetDriftNotification()
    {
        hasShownRecordDriftNotification = false;
    }

    /// <summary>
    /// Zero and negative amounts are ignored. In kGameScore every paid amount is also passed to
    /// IncreaseScore, so cash counts as the mission score.
    /// </summary>
    public void AddEarnedCash(int val, string desc = "")
    {
        if (val > 0)
        {
            this.totalEarnedCash += val;
            UpdateMoney();
            UpdateBonusCash(val, desc);

            if (Controller.gameType == Constants.GameType.kGameScore)
            {
                IncreaseScore(val);
            }
        }
    }

    public void LightsOn()
    {
        print("lightsOn");

        // Event subscribers are notified before the bike's own lights change; LightsOff follows
        // the same order.
        if (TurnOnLights != null)
        {
            TurnOnLights();
        }

        player.TurnOnLights();
    }

    public void LightsOff()
    {
        print("lights off");

        if (TurnOffLights != null)
        {
            TurnOffLights();
        }

        player.TurnOffLights();
    }

    public void RepairCar()
    {
        if (isPaused)
        {
            return;
        }

        // Only plays a repair sound; the index from Controller must lie within repairClips.
        int clipIndex = Controller.GetRepairClipIndex();

        repairSource.clip = repairClips[clipIndex];
        repairSource.Play();
    }

    public void ChangeCamera()
    {
        if (isPaused)
        {
            return;
        }

        Camera.main.gameObject.GetComponent<BikeCamera>().KTSwitchCamera();
    }

    /// <summary>
    /// Time.timeScale doubles as the pause state: pausing acts only at 1 and resuming only at 0, so
    /// repeated calls in the same direction do nothing. While it is 0, the countdown, Invoke timers
    /// and WaitForSeconds coroutines all freeze.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if (pause)
        {
            if (Time.timeScale == 1f)
            {
                Time.timeScale = 0f;
                isPaused = true;
                pausePanel.SetActive(true);
                player.MuteEngineSound(true);

                if (GamePaused != null)
                {
                    GamePaused();
                }

                backgroundMusic.mute = true;
            }
        }
        else if (Time.timeScale == 0f)
        {
            Time.timeScale = 1f;
            isPaused = false;
            pausePanel.SetActive(false);
            player.MuteEngineSound(false);

            if (GameResumed != null)
            {
                GameResumed();
            }

            backgroundMusic.mute = false;
        }
    }

    public void RestartGame()
    {
        Controller.ResetCoinsCount();
        // Time.timeScale is static and survives scene loads, so it is reset here; otherwise a
        // restart from the pause panel would begin frozen. QuitGame resets it for the same reason.
        Time.timeScale = 1f;
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void QuitGame()
    {
        Time.timeScale = 1f;
        Controller.ResetCoinsCount();
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("CarSelectionScene");
    }

    public void UpdateMoney()
    {
        cashLabel.text = "$ " + totalEarnedCash.ToString();
    }

    public void UpdateDistance(float val)
    {
        // Example: two calls with 250 add 0.5, shown as "0.5 km".
        distance = distance + (val / 1000f);
        totalDistanceLabel.text = distance.ToString("F1") + " km";
    }

    public void UpdateSpeed(int val)
    {
        if (val > maxSpeed)
        {
            maxSpeed = val;
        }

        // The else-if lets one call pay at most one bonus: going from 80 to 160 in one report pays
        // only the Speed Bonus, and the Double Speed Bonus follows on a later call still at 150 or
        // more. Both re-arm only below 90, so speeds hovering around 100 do not pay repeatedly.
        if (val >= 100 && canAwardSpeedBonus)
        {
            canAwardSpeedBonus = false;
            AwardSpeedBonus();
        }
        else if (val >= 150 && canAwardDoubleSpeedBonus)
        {
            canAwardDoubleSpeedBonus = false;
            AwardDoubleSpeedBonus();
        }

        if (val < 90 && !canAwardSpeedBonus)
        {
            canAwardSpeedBonus = true;
        }

        if (val < 90 && !canAwardDoubleSpeedBonus)
        {
            canAwardDoubleSpeedBonus = true;
        }
    }

    public void UpdateBonusCash(int val, string desc)
    {
        bonusCashLabel.text = "+$ " + val.ToString();

        if (!desc.Equals(string.Empty))
        {
            bonusCashLabel.text = bonusCashLabel.text + "\n" + desc;
        }

        bonusCashLabel.gameObject.SetActive(true);
        // Cancelling first restarts the one-second display, so an earlier pending hide cannot cut
        // a new bonus short. An empty desc shows only the amount.
        CancelInvoke("HideBonusCash");

        Invoke("HideBonusCash", 1f);
    }

    public void ShowExplosion()
    {
        // An effect that is still active is switched off before Activate is called on its
        // AutoDestruct.
        if (explosionEffect.activeSelf)
        {
            explosionEffect.SetActive(false);
        }

        explosionEffect.GetComponent<AutoDestruct>().Activate();
    }

    public void PlayHelicopterHitSound()
    {
        helicopterHitSource.Play();
    }

    /// <summary>
    /// Reuses the heliLabel blink sequence of the helicopter and plane announcements, resetting any
    /// count already running.
    /// </summary>
    public void ShowVehicleMessage(string msg)
    {
        heliLabel.text = msg;
        heliLabel.gameObject.SetActive(true);
        heliShowCounter = 4;
        Invoke("HideHeliLabel", 0.5f);
    }

    public void PlayVictorySound()
    {
        victorySource.Play();
    }

    public void PlayObjectiveCompleteSound()
    {
        objectiveCompleteSource.Play();
    }

    #region MISSION FUNCTIONS

    /// <summary>
    /// Plays the objective sound on every call. The victory sound plays once per session, when
    /// hitsCount first exceeds the record loaded in Start; recordValue then follows hitsCount.
    /// </summary>
    public void IncreaseScore(int val = 1)
    {
        hitsCount += val;
        PlayObjectiveCompleteSound();

        if (hitsCount > recordValue)
        {
            if (!isVictorySoundPlayed)
            {
                isVictorySoundPlayed = true;
                PlayVictorySound();
            }

            recordValue = hitsCount;
        }
    }

    #endregion MISSION FUNCTIONS

    #region COINS FUNCTIONS

    public void ShowGameCompleteLabel()
    {
        // Guarded by Controller's flag, so the label appears only while that flag is unset.
        if (!Controller.IsGameCompleteShown())
        {
            Controller.GameCompleteShown();
            isGameCompleteLabelShowing = true;
            gameCompleteLabel.text = "355!! 355!!\nYou Did it!";
            gameCompleteLabel.gameObject.SetActive(true);
            allCoinsCollectedSource.Play();
            InvokeRepeating("BlinkGameCompleteLabel", 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Toggles every 0.5 s and stops after 90 toggles, about 45 s. Clearing
    /// isGameCompleteLabelShowing lets achievement notifications show again.
    /// </summary>
    void BlinkGameCompleteLabel()
    {
        gameCompleteLabelCount++;
        gameCompleteLabel.gameObject.SetActive(!gameCompleteLabel.gameObject.activeSelf);

        if (gameCompleteLabelCount >= 90)
        {
            isGameCompleteLabelShowing = false;
            gameCompleteLabel.gameObject.SetActive(false);
            CancelInvoke("BlinkGameCompleteLabel");
        }
    }

    public void UpdateCoins(bool isStarting = false)
    {
        int count = Controller.GetCollectedCoins();

        // The shown count is capped at 355, whatever Controller reports.
        if (count > 355)
        {
            count = 355;
        }

        coinsCountLabel.text = count + "/355";

        if (!isStarting)
        {
            // Milestones fire only on an exact count match, so each appears when the coin reaching
            // that value is collected, never at Start.
            switch (count)
            {
                case 10:
                    ShowAchNotification("10 Coins!\nGetting it going", coinAchievementSource);
                    break;

                case 20:
                    ShowAchNotification("20 Coins!", coinAchievementSource);
                    break;

                case 50:
                    ShowAchNotification("50 Coins!", coinAchievementSource);
                    break;

                case 70:
                    ShowAchNotification("70 Coins!", coinAchievementSource);
                    break;

                case 90:
                    ShowAchNotification("Almost 100 Coins!", coinAchievementSource);
                    break;

                case 100:
                    ShowAchNotification("100 Coins!", coinAchievementSource);
                    break;

                case 120:
                    ShowAchNotification("Having Fun Yet?", coinAchievementSource);
                    break;

                case 160:
                    ShowAchNotification("160 Coins!\nMore than Halfway!", coinAchievementSource);
                    break;

                case 200:
                    ShowAchNotification("200 Coins!", coinAchievementSource);
                    break;

                case 210:
                    ShowAchNotification("Getting Harder!!", coinAchievementSource);
                    break;

                case 240:
                    ShowAchNotification("This is not easy!", coinAchievementSource);
                    break;

                case 270:
                    ShowAchNotification("Wow, well done!", coinAchievementSource);
                    break;

                case 300:
                    ShowAchNotification("300 Coins!\nAlmost there!", coinAchievementSource);
                    break;
            }
        }
    }

    #endregion COINS FUNCTIONS

    /// <summary>
    /// When an interstitial is available, starts the five-second on-screen countdown that ends in
    /// the ad, and returns true; otherwise it does nothing and returns false.
    /// </summary>
    public bool CheckForAds()
    {
        if (AdManager.IsInterstitialAvailable())
        {
            adShowCounter = 5;
            ShowAdLabel();

            return true;
        }

        return false;
    }

    #endregion Public API
}
