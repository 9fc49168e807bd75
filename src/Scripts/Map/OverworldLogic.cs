using System;
using BELMEZA.Minigame;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.SceneManagement;

#pragma warning disable 0168
#pragma warning disable 0219

public class OverworldLogic : MonoBehaviour
{
    [SerializeField]
    private OverworldTrain train;
    [SerializeField]
    private NodeMap nodeMap;
    [SerializeField]
    private GameObject mapCamera;
    [SerializeField]
    private GameObject mapRoot;
    [SerializeField][ReadOnly]
    private TimeOfDay timeOfDay = TimeOfDay.Day;
    private PinchZoom cameraMovement;
    private TouchCamera cameraTouch;
    private PinchZoomTracking cameraTracking;
    public float tempSplineTension = 0.3f;

    public static OverworldLogic Instance;

    public Action TimeOfDayChangedDelegate;

    public PinchZoom CameraMovement { get { return cameraMovement; } }
    public TouchCamera CameraTouch { get { return cameraTouch; } }
    public PinchZoomTracking CameraTracking { get { return cameraTracking; } }
    public NodeMap NodeMap { get { return nodeMap; } }
    public GameObject MapRoot { get { return mapRoot; } }
    public OverworldTrain Train { get { return train; } }
    public OverworldStation lastStationDestination;
    public int blockInputRef = 0;
    public bool HasShownSafetyGame { get; set; }
    public bool IsInitialTrainMove { get; set; }
    public Node SafetyGameNode { get; set; }

    public TimeOfDay SystemTimeOfDay
    {
        get
        {
            int hour = System.DateTime.Now.Hour;
            if (hour >= 18 || hour < 6)
            {
                return TimeOfDay.Night;
            }
            return TimeOfDay.Day;
        }
    }

    public TimeOfDay TimeOfDay
    {
        get
        {
            return timeOfDay;
        }
        set
        {
            bool hasChanged = (timeOfDay != value);
            timeOfDay = value;

            if (hasChanged && TimeOfDayChangedDelegate != null)
            {
                TimeOfDayChangedDelegate();
            }
        }
    }

    void Awake()
    {
		Instance = this;
        HasShownSafetyGame = false;
        IsInitialTrainMove = true;
        SafetyGameNode = null;
        TimeOfDay = (TimeOfDay)PlayerPrefs.GetInt("TimeOfDayLast", (int)SystemTimeOfDay);
        cameraMovement = mapCamera.GetComponentInChildren<PinchZoom>();
        cameraTouch = mapCamera.GetComponentInChildren<TouchCamera>();
        cameraTracking = mapCamera.GetComponentInChildren<PinchZoomTracking>();
    }

    static public bool hasSeenSessionStartupBillboard = false;

    void OnEnable()
    {
        Analytics.areaTracker.Enter("overworld");

        // Preload billboards.
        Analytics.PrepareBillboardContent(Constants.Analytics.kAdForToken);
        Analytics.PrepareBillboardContent(Constants.Analytics.kAdForScoreMultiplier);
        Analytics.PrepareBillboardContent(Constants.Analytics.kSessionStartup);
        // First party billboards
        Analytics.PrepareBillboardContent(Constants.Analytics.kIapMenu);
        Analytics.PrepareBillboardContent(Constants.Analytics.kGenericRewardedAd);

        if (Analytics.config.GetBool("enable_videos_billboard"))
        {
            Analytics.PrepareBillboardContent(Constants.Analytics.kBillboardVideos);
        }

        if (Analytics.config.GetBool("enable_mall_billboard"))
        {
            Analytics.PrepareBillboardContent(Constants.Analytics.kBillboardMall);
        }

        // Show session startup billboard.
        if (!hasSeenSessionStartupBillboard)
        {
            Analytics.ShowBillboard(Constants.Analytics.kSessionStartup, null, delegate (string s, bool timedOut) {
                hasSeenSessionStartupBillboard = true;
            });
        }
    }

    void OnDisable()
    {
        Analytics.areaTracker.Exit("overworld");
        Analytics.DestroyBillboard(Constants.Analytics.kSessionStartup);
    }

    void Start()
	{
        Analytics.LogEvent(Constants.Analytics.kEvNavigateOverworld);

		AudioController.PlayMusic("Music_Map");

		if (GameStateManager.Instance.TravelRequest != null)
		{
			TryBlockInput();
            PanelManager.Instance.DisableScreen(PanelID.MapHUD);

			GameStateManager.Instance.TravelRequest.TravelFinished += TravelFinished;
		}
		else
		{
			if (!SaveState.GetBool("isKidsMode"))
				PanelManager.Instance.EnableScreen(PanelID.Inventory);
            PanelManager.Instance.EnableScreen(PanelID.MapHUD);
		}
		TryShowReleaseNotes();
	}

    private bool TryShowReleaseNotes()
    {
        string nameOfKey = string.Format("seen_release_notes_{0}", "super_heroes");
        bool hasSeenPopup = SaveState.GetBool(nameOfKey);
        if (hasSeenPopup)
        {
            return false;
        }

        PopupMessageBase.PopupInfo popupInfo = new PopupMessageBase.PopupInfo(string.Empty,
            null, string.Empty, "OK", PopupWindowContainer.PopupIDs.ReleaseNotesSuperHeroes);

        MapController.Instance.popupController.PopupOrQueue(popupInfo);

        SaveState.Save(nameOfKey, true);

        return true;
    }

    void TravelFinished(SeamlessTravelRequest _request)
	{
		TryUnblockInput();
		if (!SaveState.GetBool("isKidsMode"))
			PanelManager.Instance.EnableScreen(PanelID.Inventory);
        PanelManager.Instance.EnableScreen(PanelID.MapHUD);
    }

    void Update()
    {
        TimeOfDay lastTime = TimeOfDay;
        TimeOfDay = SystemTimeOfDay;

        if (lastTime != TimeOfDay)
        {
            PlayerPrefs.SetInt("TimeOfDayLast", (int)SystemTimeOfDay);
        }

		if (CameraTracking.IsTracking == false && Input.GetMouseButton(0) == false)
        {
            if (Train.Travelling == true && IsInitialTrainMove == false)
                TrackTrain(PinchZoomTracking.TrackingType.PanOnly);
        }
        else if (CameraTracking.IsTracking == true && Input.GetMouseButtonDown(0) == true)
        {
            StopCameraTracking();
        }

        if (PanelManager.Instance.IsScreenEnabled(PanelID.MapHUD))
        {
            bool arePopupsEnabled = PanelManager.Instance.IsScreenEnabled(PanelID.Popups);
            if (Input.GetKeyDown(KeyCode.Escape) && !arePopupsEnabled)
            {
                PopupMessageBase.PopupInfo quitInfo = new PopupMessageBase.PopupInfo("QUIT",
                                       null, "Are you sure that you want to quit?", "OK", PopupWindowContainer.PopupIDs.YesNo,
                                       () => {
                                                Application.Quit();
                                             },
                                       null);
                MapController.Instance.popupController.PopupOrQueue(quitInfo);
            }
        }
    }

    public static void StartMinigame(StationType stationType, bool logAnalytics = true)
    {
		RoundType roundType;
		MinigameType minigameType;
		StationUnlockables.GetMinigameStartInfo(stationType, out roundType, out minigameType);
        StartMinigame(roundType, minigameType, logAnalytics);
    }

    public static void StartMinigame(RoundType roundType, MinigameType minigameType, bool logAnalytics = true)
	{
		if (Instance == false)
			return;

        Analytics.LogEvent(Constants.Analytics.kEvLeaveOverworld, new System.Collections.Generic.Dictionary<string, object>() { { "quick_play", roundType == RoundType.QuickPlay }, {"minigame", minigameType.ToString().ToLower() } });

        bool isDaily = !GameStateManager.Instance.pledgedToday;
		// If quick play, this isn't a daily round.
		if (roundType == RoundType.QuickPlay)
			isDaily = false;

		MinigameManager.Instance.StartRound(new RoundStartParams
		{ 
			roundType = roundType,
			minigameType = minigameType, 
			onMinigameFinished = GameStateManager.Instance.OnMinigameFinished
		});
		
		MinigameManager.Instance.Hide();

		GameStateManager.Instance.SetGameState(GameState.InMinigame, true, isDaily);
	}

	public static void ShowSafetyGame()
	{
		if (Instance == false)
			return;

        Analytics.LogEvent(Constants.Analytics.kEvLeaveOverworld, new System.Collections.Generic.Dictionary<string, object>() { { "quick_play", false }, {"minigame", MinigameType.Train.ToString().ToLower() } });
        AudioController.StopMusic(0.1f);
		AudioController.Play("Map_SafetyGame");

		PanelManager.Instance.DisableScreen(PanelID.Settings);
		PanelManager.Instance.DisableScreen(PanelID.Shop);
        PanelManager.Instance.DisableScreenInstant(PanelID.MapHUD);
        PanelManager.Instance.DisableScreenInstant(PanelID.Inventory);

		MinigameManager.Instance.StartRound(new RoundStartParams
		{
			roundType = RoundType.Safety,
			minigameType = MinigameType.Train, 
			singleMinigameRound = true,
			onMinigameFinished = OnSafetyGameOver,
			onPauseExit = () =>
			{
                ResumeTrain();
				OnSafetyBonusOver();
				LocNotifier.instance.RefreshAllLocalizedText();
			}
		});
		
		Instance.MapRoot.SetActive(false);
		Instance.HasShownSafetyGame = true;

        PauseTrain();
	}

	static void OnSafetyGameOver(MinigameResults results)
	{
		if (Instance == false
            || results == null)
			return;

        Analytics.LogEvent(string.Format(results.won ? Constants.Analytics.kEvSafetyGameComplete : Constants.Analytics.kEvSafetyGameFail, results.gameName?.ToLower()),
            new System.Collections.Generic.Dictionary<string, object>() { { "safety_bonus", results.safetyBonus }, { "safety_difficulty", results.safetyBonusDifficulty }, { "minigame", results.gameName }, { "won", results.won }});

		// Do safety bonus to this.
		MapController.Instance.trainSafetyUI.Show(OnSafetyBonusOver);
        
        ResumeTrain();
	}

	static void OnSafetyBonusOver()
    {
        ZoomCameraOut();
        Instance.MapRoot.SetActive(true);
		PanelManager.Instance.EnableScreen(PanelID.MapHUD);
		PanelManager.Instance.EnableScreen(PanelID.Inventory);
		AudioController.StopAll();
		AudioController.PlayMusic("Music_Map");
	}

    public static void SetTrainDestination(Node _dest)
    {
        if (Instance == false)
            return;

        OverworldStation stationDest = _dest.GetComponent<OverworldStation>();
        foreach (OverworldStation station in Instance.NodeMap.TrainStations)
			station.Interactable = false;
        if (Instance.Train.SetDestination(_dest) == false)
            return;

		if (stationDest)
		{
			stationDest.SetActiveGeoPin(true);
			if (Instance.lastStationDestination != null && Instance.lastStationDestination != stationDest)
			{
				Instance.lastStationDestination.SetActiveGeoPin(false);
			}

            Instance.lastStationDestination = stationDest;

            if (stationDest.StationType != StationType.DumbestOfTheDumb)
            {
                MapController.Instance.minigamePopup.SetStationType(stationDest.StationType);
            }
		}

        if (Instance.IsInitialTrainMove == false)
            TrackTrain(PinchZoomTracking.TrackingType.Both);

        // Add the safety node if we can
        if (Instance.HasShownSafetyGame == false)
            Instance.AddSafetyNodeToPath();
    }

    public static void TrainPassedNode(Node _node)
	{
		if (Instance == false)
			return;
		
		if (_node == Instance.Train.Target)
		{
			foreach (OverworldStation trainStation in Instance.NodeMap.TrainStations)
				trainStation.Interactable = true;
			
			OverworldStation station = _node.GetComponent<OverworldStation>();
			if (station && Instance.IsInitialTrainMove == false)
			{
                switch (station.StationType)
                {
                    case StationType.DumbestOfTheDumb:
                        MapController.Instance.dotdPopup.Show();
                        break;
                    default:
                        MapController.Instance.minigamePopup.Show();
                        break;
                }

				ZoomCameraOut();
				StopCameraTracking();
			}
			Instance.IsInitialTrainMove = false;
		}
		else if (_node == Instance.SafetyGameNode && 
                Instance.IsInitialTrainMove == false)
		{
			ShowSafetyGame();
			Instance.SafetyGameNode = null;
		}
	}

    public static void TrackTrain(PinchZoomTracking.TrackingType _trackingType)
    {
        if (Instance == false)
            return;

        Instance.CameraTracking.TrackObject(Instance.Train.Leader.transform, _trackingType);
    }

    public static void StopCameraTracking()
    {
        if (Instance == false)
            return;

        Instance.CameraTracking.StopTracking();
    }

	public static void TryBlockInput()
	{
		if (Instance)
		{
			Instance.blockInputRef++;

            if (Instance.CameraMovement == null
                || Instance.CameraTouch == null)
                return;

            Instance.CameraMovement.enabled = false;
			Instance.CameraTouch.enabled = false;
		}
	}

	public static void TryUnblockInput()
	{
		if (Instance)
		{
			Instance.blockInputRef = Mathf.Max(Instance.blockInputRef - 1, 0);
			if (Instance.blockInputRef == 0)
			{
                if (Instance.CameraMovement == null
                    || Instance.CameraTouch == null)
                    return;

                Instance.CameraMovement.enabled = true;
				Instance.CameraTouch.enabled = true;
			}
		}
	}

    //sets camera zoom to its original zoom at the end of minigames
    public static void ZoomCameraOut()
    {
        if (Instance == false)
            return;

        Instance.CameraMovement.childCamera.fieldOfView = Instance.CameraMovement.maxZoom;
    }

	public void AddSafetyNodeToPath()
	{
		if (HasShownSafetyGame)
			return;
		
		// Randomly order the array of safety nodes
		Node[] availableNodes = NodeMap.SafetyNodes;
		availableNodes.Randomize();
		for (int i = 0 ; i < availableNodes.Length ; ++i)
		{
			// Check if the randomized node exists in the train path
			for (int j = 0 ; j < Train.NodeList.Count ; ++j)
				if (Train.NodeList[j].Node == availableNodes[i])
					SafetyGameNode = availableNodes[i];
		}
	}

    public static void PauseTrain()
    {
        if (Instance == false)
            return;

        Instance.Train.Stop();

    }

    public static void ResumeTrain()
    {
        if (Instance == false)
            return;

        Instance.Train.Resume();

    }

    public static GameObject SpawnUIBackground(Transform parent = null)
    {
        string path = "UI/OverworldBackground";
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError(string.Format("failed to load overworld ui background at '{0}'", path));
            return null;
        }

        return Instantiate(prefab, parent);
    }
}
