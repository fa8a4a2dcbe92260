using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelManager : MonoBehaviour
{
	// Public Static References
	public static LevelManager Instance;
	
	// Manage Player Level State
    public enum PlayerLevelStates { Menu, PlaneSelection, Loading, Ingame, Win, Fail };
    public PlayerLevelStates ActiveLevelState { get; private set; }
	public enum TimeOfDay { Morning, Midday, Afternoon, Dusk, Night }
	public enum WeatherStates { Sunny, Clear, Cloudy, MinRain, MidRain, HeavyRain, ThunderStorms	}
	
	// Other
	public bool DebugUnlockAllLevels;
	public int DistanceFromDebug;
	public ProFlareBatch PrimaryProFlaresBatch;
	public ProFlareBatch MinimapProFlaresBatch;
	public int LastBriefLevel { get; set; }
	public int ActiveLevelStage { get; set; }
	
	// Level Handling
	public int LevelsPerPage = 4;
    public List<LevelData> Levels = new List<LevelData>();
    public List<string> PageNames = new List<string>();
    public LevelDataHandler CurLevelDataHandler;
	public int LastDestinationAirportID { get; set; }
	public int SelectedSpawnAirportID { get; set; }
	
	// Collectables
	public bool CollectableEnabled;
	public GameObject CollectableRing;
	public LayerMask RingCollisionLayers;
	private GameObject RingContainer;
	public List<Vector3> CollectableRingPositions = new List<Vector3>();
	public List<GameObject> CollectableRings = new List<GameObject>();
	public List<GameObject> StartingCollectableRings = new List<GameObject>();
	public List<GameObject> DebugRingsInScene = new List<GameObject>();
	
	// Fail reason
	public enum FailureReason { Unknown, Crashed, TimeUp, OutOfBounds }
	public int TotalFailsThisSession { get; set; }
	public bool DifficultyChangedDuringLevel { get; set; }
	
	
	void Awake()
	{
		Instance = this;
	}
	
	public void SetLevelState(PlayerLevelStates NewLevelState)
	{
		if (NewLevelState == PlayerLevelStates.Ingame)
		{
			GoogleAnalytics.Instance.LogScreen("Ingame");
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		}
		else
		{
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
		}
		
		ActiveLevelState = NewLevelState;
	}
	
	// Enable/Disable mission water heights
	public void SetWaterTriggerMode(bool IsTrigger)
	{
		if (MenuScreenManager.Instance.MainMap == null)
		{
			return;
		}
		
		WaterReferences WaterRef = MenuScreenManager.Instance.MainMap.GetComponent<WaterReferences>();
		if (WaterRef != null)
		{
			foreach (BoxCollider WaterBounds in WaterRef.WaterColliders)
			{
				WaterBounds.isTrigger = IsTrigger;
			}
		}
	}
	
	// Quit Level
	public void QuitLevel()
	{
		// Update Analytics Data and save
		SaveDataManager.Instance.PlayerAnalytics.TotalPlayTime += FlightManager.Instance.TotalTimeInLevel;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		
		// Disable spawn parents
		for (int i = 0; i < Instance.CurLevelDataHandler.SpawnPoints.Count; i++)
		{
			if (Instance.CurLevelDataHandler.SpawnPoints[i] != null)
				Instance.CurLevelDataHandler.SpawnPoints[i].parent.gameObject.SetActive(false);
		}
		
		// Set state to Menu
		Instance.SetLevelState(PlayerLevelStates.Menu);
		// Close Ingame screens (Muted since many things use this function)
		MenuScreenManager.Instance.CloseScreen(MenuScreenManager.ScreenNames.Ingame);
		// Enable controls
		GameManager.Instance.UpdateControlsIngame();
		// Show Top bar
		GameManager.Instance.SetTopBarState(true);
		
		// Hide planes
		PlaneManager.Instance.HideAllPlaneSelectPlanes();
		
		// Hide all gauges
		FlightManager.Instance.ResetPlane();
		
		// Hide brief screens, tutorial messages, and reactivate music script
		TutorialManager.Instance.ResetTutorials();
		
		// Clear all minimap markers
		MinimapManager.Instance.ClearAllMarkers();
		
		// Unload Current Plane
        PlaneManager.Instance.CurrentPlane = -1;
		
		// Play menu music
		SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuMusic, 1.0f, 1.0f, true);
		
		// Unload and hide all level objects
		if (MenuScreenManager.Instance.MainMap != null)
		{
			MenuScreenManager.Instance.MainMap.SetActive(false);
		}
		
		// Disable all ingame only objects
        List<GameObject> IngameObjects = MenuScreenManager.Instance.IngameOnlyObjects;
		foreach (var CurObj in IngameObjects)
		{
			if (CurObj != null)
			{
				CurObj.SetActive(false);
			}
		}
		
		// Remove all collectable rings from level
		if (CollectableRings.Count > 0)
		{
			for (int id = 0; id < CollectableRings.Count; id++)
			{
				if (CollectableRings[id] != null)
				{
					Destroy(CollectableRings[id]);
				}
			}
			CollectableRings.Clear();
		}
		CleanupStartingRings();
        
		// Delete Jeep
		JeepDropManager.Instance.CleanupJeep();
		
		GameManager.Instance.TogglePause(false);
	}
	
	// Retry Level
	public void RetryLevel(bool CountAsFail = false)
	{
		// Store current plane
		int LastPlaneID = PlaneManager.Instance.CurrentPlane;
		
		// Quit/Reload
		if (CountAsFail)
		{
			Instance.TotalFailsThisSession += 1;
			GameManager.Instance.InterstitialWanted = true;
		}
        
		if (GameManager.Instance.InterstitialWanted)
		{
			AdMob_Manager.Instance.LoadInterstitial(true);
			GameManager.Instance.TimeSinceLastInterstitial = 0.0f;
			GameManager.Instance.InterstitialWanted = false;
		}
				
		QuitLevel();
		
		// Select Level
		PrepareMission(LastPlaneID);
		
		PlaneManager.Instance.SelectPlane(LastPlaneID, true);
		
		// Reset time to saved setting
		SkyboxManager.Instance.ReSetTime();
		
		// Save Date of last played level
		SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID = LastPlaneID;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
	}
	
	// Adds rings from collectable positions
    [ContextMenu("Add Ring Positions to scene")]
    public void AddRingsToScene()
    {
		if (RingContainer == null)
		{
	        RingContainer = new GameObject("Ring Container");
		}
		for (int i = 0; i < CollectableRingPositions.Count; i++)
		{
			DebugRingsInScene.Add(Instantiate(CollectableRing, CollectableRingPositions[i], Quaternion.identity));
			DebugRingsInScene[DebugRingsInScene.Count - 1].transform.parent = RingContainer.transform;
		}
    }
	
	// Copies collectable positions from rings in scene
    [ContextMenu("Copy Ring Positions from scene")]
    public void CopyRingsFromScene()
    {
        if (DebugRingsInScene.Count != CollectableRingPositions.Count)
        {
            Debug.Log("Ring count does not match debug ring count in scene!");
            return;
        }
		for (int i = 0; i < DebugRingsInScene.Count; i++)
		{
			CollectableRingPositions[i] = DebugRingsInScene[i].transform.position;
		}
    }
	
	// Removes debug rings (Manually added rings) from scene
    [ContextMenu("Remove Rings from scene")]
    public void RemoveRingsFromScene()
    {
		for (int i = 0; i < DebugRingsInScene.Count; i++)
		{
	        DestroyImmediate(RingContainer);
	        RingContainer = null;
		}
        // Clear list
        DebugRingsInScene.Clear();
		
		// Remove
        if (RingContainer != null)
        {
            DestroyImmediate(RingContainer);
            RingContainer = null;
        }
    }
	
    // Generates a set number of valid collectable ring positions
    [ContextMenu("Generate Random Ring Positions")]
	public void GenerateRandomRingPositions()
	{
		CollectableRingPositions.Clear();
		for (int i = 0; i < 250; i++)
		{
			bool HasInvalidPos = false;
			Vector3 RingPos = new Vector3(Random.Range(-30000, 30000), Random.Range(100, 2000), Random.Range(-30000, 30000));
			
			// Detect any obstacles
			HasInvalidPos = Physics.CheckSphere(RingPos, 10.0f, RingCollisionLayers, QueryTriggerInteraction.Collide);
			
			// Detect if below ground
			if (!HasInvalidPos)
			{
				HasInvalidPos = !Physics.Raycast(RingPos, Vector3.down, 100000.0f, RingCollisionLayers, QueryTriggerInteraction.Collide);
			}
			
			// Finally, check if valid
			if (!HasInvalidPos)
			{
				CollectableRingPositions.Add(RingPos);
			}
			if (HasInvalidPos)
			{
				i--;
			}
		}
	}
	
	// Randomizes collectable positions
    public void RandomizeRingPositions(int LimitSorting = -1)
    {
        List<Vector3> TempList = new List<Vector3>();
        int Len = CollectableRingPositions.Count;
        int Cur = 0;
        while (Cur < ((LimitSorting >= 0) ? LimitSorting : Len))
        {
            int RandomID = Random.Range(0, CollectableRingPositions.Count);
            TempList.Add(CollectableRingPositions[RandomID]);
            CollectableRingPositions.RemoveAt(RandomID);
            Cur += 1;
        }
        TempList.AddRange(CollectableRingPositions);

        CollectableRingPositions = TempList;
    }
	
	// Cleanup any starting rings from last level
	public void CleanupStartingRings()
	{
		if (!Instance.CollectableEnabled)
		{
			return;
		}
		
		for (int i = 0; i < StartingCollectableRings.Count; i++)
		{
			Destroy(StartingCollectableRings[i]);
		}
		StartingCollectableRings.Clear();
	}
	
	// When selecting missions, fade out music and prepare to load mission
    public void PrepareMission(int PlaneID)
    {
        PlaneManager.Instance.CurrentPlane = PlaneID;
        // Pause the tutorial manager
        TutorialManager.Instance.ResetTutorials();
        // Fadeout menu music
        SoundManager.Instance.FadeOutAudio(SoundManager.SoundList.MenuMusic);
        StartCoroutine(LoadMission());
    }

    IEnumerator LoadMission()
    {
        // Ensure that the game is unpaused
        Time.timeScale = 1.0f;
        yield return new WaitForEndOfFrame();
        
        // Show loading menu
        MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Loading, true);
        yield return new WaitForSeconds(1.5f);
		
		// Show State
        Instance.SetLevelState(PlayerLevelStates.Loading);

		// Preload Interstitial
		if (GameManager.Instance.InterstitialWanted && AdMob_Manager.Instance.IntIsReady)
		{
			AdMob_Manager.Instance.LoadInterstitial(true, true);
			GameManager.Instance.InterstitialWanted = false;
		}

        yield return new WaitForEndOfFrame();
		
		// Pre-Load Map Skybox
		SkyboxManager.Instance.SetTimeAsWanted();
		
        // Instantiate the Level
        MenuScreenManager.Instance.MainMap.SetActive(true);
        yield return new WaitForEndOfFrame();
		
        // Pre-load plane model and gauges
        PlaneManager.Instance.SelectPlane(PlaneManager.Instance.CurrentPlane);
        yield return new WaitForEndOfFrame();

        // Allow all ingame only objects to be active
        List<GameObject> IngameObjects = MenuScreenManager.Instance.IngameOnlyObjects;
        foreach (var CurIngameObj in IngameObjects)
        {
            if (CurIngameObj != null)
			{
                CurIngameObj.SetActive(true);
			}
            else
            {
                Debug.Log("MenuScreenManager has a null object in the IngameObjects list!");
            }
        }
		
		
		// Create and activate any needed collectable rings
		if (CollectableEnabled)
		{
			RandomizeRingPositions(100 - SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected);
			// Set Container Object
			if (RingContainer == null)
			{
			    RingContainer = new GameObject("Ring Container");
			}
			for (int i = 0; i < (100 - SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected); i++)
			{
				CollectableRings.Add(Instantiate(CollectableRing, CollectableRingPositions[i], Quaternion.identity));
			    CollectableRings[i].transform.parent = RingContainer.transform;
				CollectableRings[i].GetComponent<CollectableHandler>().RingID = i;
			}
			// Fill Markers
			MinimapManager.Instance.CreateMarkerPool(MinimapManager.MarkerType.Collectable, (100 - SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected), CollectableRingPositions, MinimapManager.MarkerSprites.GoldRing);
		}

        // Take the spawn positions and move them to the spawn points array
        List<Transform> SpawnPositions = new List<Transform>();
        int SpawnAirportID = 0;
        while (SpawnAirportID < Levels[0].SpawnAirports.Count)
        {
            Levels[0].SpawnAirports[SpawnAirportID].Obj.SetActive(false);
            Levels[0].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayData>().RunwayPos.gameObject.SetActive(false);
            switch (Levels[0].SpawnAirports[SpawnAirportID].RunwayMode)
            {
                default:
                    SpawnPositions.Add(Levels[0].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayData>().SpawnPosFwd);
                    break;
                case RunwayLightFlash.RunwayModes.Reverse:
                    SpawnPositions.Add(Levels[0].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayData>().SpawnPosBkwd);
                    break;
            }
            Levels[0].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayLightFlash>().SetColor(Levels[0].SpawnAirports[SpawnAirportID].RunwayLightColor);
            Levels[0].SpawnAirports[SpawnAirportID].Obj.GetComponent<RunwayLightFlash>().SetRunwayMode(Levels[0].SpawnAirports[SpawnAirportID].RunwayMode);
            SpawnAirportID += 1;
        }
		
        CurLevelDataHandler.SpawnPoints = SpawnPositions;
		CurLevelDataHandler.SelectSpawnPoint();
		
        // Register Level Prefab
        FlightManager.Instance.LoadedLevelPrefab = CurLevelDataHandler;

        // Setup Level Timers
        TimerManager.Instance.TimeRemaining = FlightManager.Instance.LoadedLevelPrefab.TotalLevelTime;
        if (FlightManager.Instance.LoadedLevelPrefab.IsLevelTimed)
        {
            TimerManager.Instance.SetTimerRunning(true);
        }
        else
        {
            TimerManager.Instance.SetTimerRunning(false);
        }
		
        // Water Collider mode
		Instance.SetWaterTriggerMode(!PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].IsSeaPlane);
		
		// Force trigger intertitial
		if (AdMob_Manager.Instance.IntWantedVisible)
		{
			GameManager.Instance.InterstitialWanted = true;
			AdMob_Manager.Instance.CancelInterstitial();
		}

        // Reset ProFlare Batches
        PrimaryProFlaresBatch.ForceRefresh(true);
        MinimapProFlaresBatch.ForceRefresh(true);

        // Finally close loading window and open ingame
        yield return new WaitForEndOfFrame();
        MenuScreenManager.Instance.CloseAllScreens();
        MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Ingame);
		
		// Reset Plane
		FlightManager.Instance.StartLevel();
		
		// Check if control method isn't selected
		if (GameManager.Instance.ActiveControlMode == GameManager.ControlModes.None)
		{
			// Open Menu and mute tutorial
			MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.ControlSelection, false);
			TutorialManager.Instance.SetTutorialsPaused(true);
		}

    }
	
	// Out of Time
	public void OutOfTime()
	{
		// Disable Plane Control
		FlightManager.Instance.IsControllable = false;
		LevelFailed(FailureReason.TimeUp);
	}
	
    // The player has failed the level
    public void LevelFailed(FailureReason FailReason = FailureReason.Unknown, bool ShowScreen = true)
    {
        // Failure Zone
        if (Instance.ActiveLevelState != PlayerLevelStates.Ingame)
            return;

		// Send analytics event
		GoogleAnalytics.Instance.LogEvent("Level Failed", "(" + ((GameManager.Instance.ActiveControlMode == GameManager.ControlModes.Accelerometer) ? "tilt" : "joystick") + ") (" + ((FlightManager.Instance.HasMadeValidLandingTouchDown) ? "touchdown true" : "touchdown false") + ")", FailReason.ToString(), 0);
		
		if (ShowScreen)
		{
	        GameManager.Instance.SetTopBarState(true);
		}
		
        SoundManager.Instance.StopSound(SoundManager.SoundList.PullUpWarn);
        SoundManager.Instance.StopSound(SoundManager.SoundList.FireAlarm);
        SoundManager.Instance.StopSound(SoundManager.SoundList.ClockAlarm);
        SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm1);
        SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm2);
        SoundManager.Instance.StopSound(SoundManager.SoundList.TerrainWarn);

        // Stop the plane from moving
        if (FlightManager.Instance != null)
            FlightManager.Instance.IsControllable = false;
		
        // Finally pull up fail screen
		if (ShowScreen)
		{
	        Instance.SetLevelState(PlayerLevelStates.Fail);
		}
		
		// Open the screen
		if (ShowScreen)
		{
	        MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Fail);
		}
		
		// Save
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		
		
		// Update failure reason label for short fail
		if (ShowScreen)
		{
			DisplayShortFailureReason.Instance.SetShortFailReason(FailReason);
			// Update Fail Tips
			DisplayFailTips.Instance.SetFailTipsReason(FailReason);
		}
    }
}
