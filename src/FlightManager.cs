/*
 * Holds the shared flight state for the selected plane and applies the per-frame level rules.
 * StartLevel first calls ResetPlane, which moves planes back to their starts, clears flags,
 * counters and altitudes and re-applies the gear, engine, door and seatbelt setters. StartLevel
 * then marks the plane grounded, gear down and controllable. While the level state is Ingame,
 * Update switches gravity and wheel friction on IsControllable and tracks distance to
 * CurrentTargetDestination, the no-fly timer and random radio chatter. OnCrashed removes control
 * and starts DelayedFailLevel, which restores time scale, clears effects and reports the failure.
 * Most methods index FlightHandlerList with PlaneManager's CurrentPlane.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable so these values are edited in the inspector as part of FlightManager.PlaneSettings.
/// </summary>
[Serializable]
public class GlobalPlaneConfig
{
	[Header("Simple settings")]
	public float GroundHitForceForGroundCrash = 10000;

	public float MinLimitAltitude = 2000;
	public float MaxLimitAltitude = 10000;

	[Header("Cooldown before showing a new alert after a previous one")]
	public float AlertCooldownTime = 5f;
	public float PitchAutoResetSpeed = 1f;
	public float RollAutoResetSpeed = 1f;
}

public class FlightManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently woken FlightManager is the one other code reaches.
	/// CreatePooledExplosions also reads its pool settings through it.
	/// </summary>
	public static FlightManager Instance;

	public LayerMask GroundLayerMask;

	public Vector3 CurrentTargetDestination { get; set; }

	public bool IsCrashed { get; set; }

	public bool IsControllable { get; set; }
	public bool IsInNoFlyZone { get; set; }
	public bool IsOverWater { get; set; }
	public bool IsOnGround { get; set; }
	public bool IsEngineStarted { get; set; }
	public bool IsLowAltitudeAlertActive { get; set; }
	public bool IsInLandingZone { get; set; }

	public int CurFlightStage { get; set; }

	public bool IsDoorLocked { get; set; }
	public bool IsComsActive { get; set; }
	public bool IsSeatbeltActive { get; set; }
	public bool IsElectricEnabled { get; set; }
	public bool IsElectricLocked { get; set; }
	public bool IsBacklightEnabled { get; set; }
	public bool IsLandingGearDown { get; set; }
	public bool IsDrivingGearForward { get; set; }
	public bool HasLeftGround { get; set; }
	public bool HasTouchedJoystick { get; set; }

	public Material ActiveWaypointMaterial;
	public Material InactiveWaypointMaterial;
	public Material CollectedWaypointMaterial;

	public GlobalPlaneConfig PlaneSettings;
	public GameObject SplashEffect;
	public GameObject FireEffect;
	private float Angle;

	public float FlightSpeed { get; set; }
	public float GroundHitForce { get; set; }
	public List<FlightHandler> FlightHandlerList = new List<FlightHandler>();
	public bool BonusStarCollected { get; set; }
	public float Altitude { get; set; }
	public float PrevAltitude { get; set; }
	public float FixedAltitude { get; set; }
	public float PrevFixedAltitude { get; set; }
	public float TimeOffGround { get; set; }
	public float BreakForceMultiplier = 1f;
	/// <summary>
	/// Seconds the plane may stay 42000 units or more from the world origin before the level fails
	/// as out of bounds. The counter restarts when the plane comes back inside.
	/// </summary>
	public float NoFlyZoneTime = 10;

	/// <summary>
	/// TotalTimeInLevel grows with unscaled delta time, so double speed does not change it.
	/// TimeInNoFlyZone uses scaled time.
	/// </summary>
	public float TotalTimeInLevel { get; private set; }
	public float TimeInNoFlyZone { get; private set; }
	public float DistanceFromDest { get; private set; }

	public bool HasMadeValidLandingTouchDown { get; private set; }
	public int TotalChainedCrashes { get; set; }
	public bool IsMalfunctionActive { get; set; }

	public MenuButtonHandler SpecialButtonHandler;
	public PhysicMaterial FakeWheelPhysicsMaterial;

	private float TimeRemaningToGetAltitude;
	private float TargetAltitude;
	private float TimeSinceLastChatter;
	/// <summary>
	/// ResetPlane sets this to zero, so the first controllable Update passes the delay check
	/// without playing chatter and only picks a real 10 to 40 second delay.
	/// </summary>
	private float RandChatterDelay;

	// Explosion pool handling
	private int MaxExplosionPool = 5;
	public LevelDataHandler LoadedLevelPrefab { get; set; }
	public List<GameObject> ActiveSplashEffects { get; set; }

	public int CurExplosionPoolID { get; set; }
	/// <summary>
	/// Fire effects made once in Awake and left stopped. DelayedFailLevel detaches each of them
	/// from any parent.
	/// </summary>
	public List<GameObject> ExplosionPool { get; set; }

	/// <summary>
	/// The lists are created before CreatePooledExplosions because that method appends to
	/// ExplosionPool.
	/// </summary>
	private void Awake()
	{
		Instance = this;

		ActiveSplashEffects = new List<GameObject>();
		ExplosionPool = new List<GameObject>();
		CreatePooledExplosions();
	}
	/// <summary>
	/// Instantiates MaxExplosionPool (5) copies of FireEffect at the origin and stops each particle
	/// system together with its children, so the copies sit idle until used.
	/// </summary>
	private void CreatePooledExplosions()
	{
		for (var Count = 0; Count < Instance.MaxExplosionPool; Count++)
		{
			var NewExplosion = Instantiate(Instance.FireEffect, Vector3.zero, Quaternion.identity);
			NewExplosion.GetComponent<ParticleSystem>().Stop(true);
			Instance.ExplosionPool.Add(NewExplosion);
		}
	}

	/// <summary>
	/// Outside Ingame this returns early and keeps the last computed distance.
	/// </summary>
	public void UpdateDistanceFromDest()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
		{
			return;
		}

		DistanceFromDest = Vector3.Distance(FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position, CurrentTargetDestination);
	}

	/// <summary>
	/// Shown altitude is the stored value times four, rounded. For example, 312.4 gives 1249.6,
	/// which rounds to 1250.
	/// </summary>
	public int GetPublicFixedAltitude()
	{
		return Mathf.RoundToInt(FixedAltitude * 4);
	}

	public int GetPublicAltitude()
	{
		return Mathf.RoundToInt(Altitude * 4);
	}

	public PlaneConfig GetActivePlaneConfig()
	{
		return PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].PlaneSettings;
	}

	// Double speed
	public bool IsDoubleSpeedActive { get; set; }
	public void ToggleDoubleSpeed(bool Force)
	{
		IsDoubleSpeedActive = Force;
		UpdateTimescaleDoubleSpeed();
	}
	public void ToggleDoubleSpeed()
	{
		IsDoubleSpeedActive = !IsDoubleSpeedActive;
		UpdateTimescaleDoubleSpeed();
	}
	/// <summary>
	/// Changes timeScale only when it is 1 or more, so a pause or slow motion below 1 is left
	/// alone. Otherwise double speed gives 2 and normal speed gives 1.
	/// </summary>
	public void UpdateTimescaleDoubleSpeed()
	{
		if (Time.timeScale >= 1f)
		{
			Time.timeScale = IsDoubleSpeedActive ? 2 : 1;
		}
	}

	private void Update()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
		{
			return;
		}

		// While the plane is controllable it uses normal gravity and frictionless fake wheels.
		// Once control is lost, gravity doubles to -19.62 and wheel friction rises to 0.5.
		if (IsControllable)
		{
			Physics.gravity = new Vector3(0, -9.81f, 0);
			FakeWheelPhysicsMaterial.dynamicFriction = 0f;
		}
		else
		{
			Physics.gravity = new Vector3(0, -19.62f, 0);
			FakeWheelPhysicsMaterial.dynamicFriction = 0.5f;
		}

		UpdateDistanceFromDest();

		// The self marker moves only when CurrentPlane is zero or more.
		if (PlaneManager.Instance.CurrentPlane >= 0)
		{
			MinimapManager.Instance.SetMarkerLocation(MinimapManager.MarkerType.SelfMarker, 0, FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position);
		}

		if (IsControllable)
		{
			CheckInNoFlyZone();

			// Chatter plays after a random 10 to 40 seconds of scaled time, and the timer restarts
			// after each check that passes.
			TimeSinceLastChatter += Time.deltaTime;
			if (TimeSinceLastChatter >= RandChatterDelay)
			{
				// Skip the first chatter line
				if (RandChatterDelay > 0f)
				{
					SoundManager.Instance.PlayChatter();
				}

				RandChatterDelay = UnityEngine.Random.Range(10f, 40f);
				TimeSinceLastChatter = 0f;
			}

			TotalTimeInLevel += Time.unscaledDeltaTime;
			if (IsInNoFlyZone)
			{
				TimeInNoFlyZone += Time.deltaTime;
				// The message is re-added every frame with the rounded seconds spent outside. For
				// example, 3.6 seconds shows (4).
				MessageLogManager.Instance.AddMessage("You're leaving the map! Failure in (" + Mathf.RoundToInt(TimeInNoFlyZone) + ")", MessageLogManager.MessageType.Critical, false);
				// At NoFlyZoneTime (10 by default) the level fails and control is dropped, which
				// skips this whole block on later frames.
				if (TimeInNoFlyZone >= NoFlyZoneTime)
				{
					LevelManager.Instance.LevelFailed(LevelManager.FailureReason.OutOfBounds, true);
					IsControllable = false;
				}
			}

			// Counts only while the plane is controllable and airborne. Only ResetPlane sets it
			// back to zero.
			if (!IsOnGround)
			{
				TimeOffGround += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Order matters here. ResetPlane clears IsControllable, IsOnGround and the other flags before
	/// the level switches to Ingame, and the assignments below then override those reset values.
	/// Each call also adds one play to the saved analytics.
	/// </summary>
	public void StartLevel()
	{
		SaveDataManager.Instance.PlayerAnalytics.TotalPlays += 1;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);

		ResetPlane();

		LevelManager.Instance.SetLevelState(LevelManager.PlayerLevelStates.Ingame);

		GameManager.Instance.UpdateControlsIngame();
		GameManager.Instance.SetTopBarState(false);

		AccelerometerManager.Instance.SetCalibrationAngle();

		IsOnGround = true;
		IsLandingGearDown = true;

		IsControllable = true;
		IsEngineStarted = false;

		IsDoorLocked = false;

		IsDrivingGearForward = true;

		TargetAltitude = 0;

		FlightHandlerList[PlaneManager.Instance.CurrentPlane].StartLevel();

		MinimapManager.Instance.PlayerTransform = FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform;
		MinimapManager.Instance.UpdatingEnabled = true;

		CameraFollow.Instance.ResetCamera();

		JeepDropManager.Instance.SpawnJeep();
		MenuScreenManager.Instance.UpdateButtonStateHandlers();
	}

	/// <summary>
	/// Restores default state and plane positions without starting the level. StartLevel builds on
	/// top of this.
	/// </summary>
	public void ResetPlane()
	{
		GameManager.Instance.SetPrimaryRenderPlane(false);
		PlaneManager.Instance.ResetPlanePositions();

		IsCrashed = false;
		IsControllable = false;
		IsInNoFlyZone = false;
		IsOverWater = false;
		IsOnGround = false;
		IsInLandingZone = false;
		HasLeftGround = false;
		HasTouchedJoystick = false;
		HasMadeValidLandingTouchDown = false;
		IsMalfunctionActive = false;

		IsElectricLocked = false;
		IsElectricEnabled = true;
		IsBacklightEnabled = false;

		BonusStarCollected = false;
		CurFlightStage = 0;

		RandChatterDelay = 0f;

		Angle = 110;
		// Forcing double speed off also puts timeScale back to 1, unless it is below 1.
		ToggleDoubleSpeed(false);

		SoundManager.Instance.StopChatter();

		if (WaterSprayerManager.Instance != null)
		{
			WaterSprayerManager.Instance.SetWaterSpray(false);
			WaterSprayerManager.Instance.WaterLevel = 1.0f;
			WaterSprayerManager.Instance.HasLoggedOutOfWater = false;
		}

		FlightSpeed = 0;
		GroundHitForce = 0;
		Altitude = 0;
		PrevAltitude = 0;
		FixedAltitude = 0;
		PrevFixedAltitude = 0;
		TimeOffGround = 0;

		TotalTimeInLevel = 0;
		TimeInNoFlyZone = 0;

		// IsOnGround was cleared above, so SetDrivingGearState forces forward gear and logs
		// nothing. SetLandingGearState returns early if the gear flag already matches. SetEngine
		// with Manual false skips the control check and the message.
		SetComsState(false);
		SetDoorState(false, false);
		SetDrivingGearState(true);
		
		SetLandingGearState(true, false);
		SetSeatbeltState(false, false);
		SetEngine(false, false);

		if (ThrottleStateHandler.Instance != null)
		{
			ThrottleStateHandler.Instance.SetThrottle(0f, ThrottleStateHandler.ThrottleType.Left);
			ThrottleStateHandler.Instance.SetThrottle(0f, ThrottleStateHandler.ThrottleType.Right);
			ThrottleStateHandler.Instance.SetThrottle(0f, ThrottleStateHandler.ThrottleType.Middle);
		}

		if (PlaneManager.Instance.CurrentPlane >= 0)
		{
			FlightHandlerList[PlaneManager.Instance.CurrentPlane].ResetPlane();
			MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.SelfMarker, FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position, Vector3.one, Color.white, true, false, false, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.SelfMarker, MinimapManager.MarkerSprites.SelfMarker);

			// SendAgainOnRelease is set to the inverse of the plane's SpecialIsToggle.
			if (FlightHandlerList[PlaneManager.Instance.CurrentPlane].SpecialIsToggle)
			{
				SpecialButtonHandler.SendAgainOnRelease = false;
			}
			else
			{
				SpecialButtonHandler.SendAgainOnRelease = true;
			}

			MenuScreenManager.Instance.UpdateButtonStateHandlers();
		}

		RespawnButtonManager.Instance.SetRespawnButtonActive(false);
	}

	public Vector3 GetStartingPosition()
	{
		return LoadedLevelPrefab.GetStartingPosition();
	}

	public Quaternion GetStartingRotation()
	{
		return LoadedLevelPrefab.GetStartingRotation();
	}

	/// <summary>
	/// Maps the saved quality level to the camera far clip distance: Low 10000, Mid 17500, High
	/// 50000. Any other level leaves it unchanged.
	/// </summary>
	public void QualitySettingsChanged()
	{
		var CurrentQualitySetting = SaveDataManager.Instance.PlayerSettings.QualityLevel;
		switch (CurrentQualitySetting)
		{
			case GameManager.QualityLevels.Low:
				CameraFollow.Instance.SetFarClipRange(10000f);
				break;
			case GameManager.QualityLevels.Mid:
				CameraFollow.Instance.SetFarClipRange(17500f);
				break;
			case GameManager.QualityLevels.High:
				CameraFollow.Instance.SetFarClipRange(50000f);
				break;
		}
	}

	public void GivePlayerControl()
	{
		IsControllable = true;
	}

	public enum CrashTypes
	{
		Water,
		OutOfTime,
		ShotDown,
		Other
	}

	/// <summary>
	/// Because the guard also requires control, a crash reported after a level failure or reset
	/// does nothing.
	/// </summary>
	public void OnCrashed(CrashTypes CrashReason = CrashTypes.Other)
	{
		// Make sure the plane doesn't crash twice
		if (IsCrashed || !IsControllable)
		{
			return;
		}

		// The forced form always turns the engine off and logs "Engine stopped", whatever
		// IsControllable is.
		ToggleEngine(true);
		LevelManager.Instance.SetWaterTriggerMode(true);
		GameManager.Instance.SetPrimaryRenderPlane(true);

		GoogleAnalytics.Instance.LogScreen("Crash Popup");
		LevelManager.Instance.TotalFailsThisSession += 1;
		SaveDataManager.Instance.PlayerAnalytics.TotalCrashes += 1;
		GameManager.Instance.InterstitialWanted = true;

		RespawnButtonManager.Instance.SetRespawnButtonActive(true);
		LevelManager.Instance.SetWaterTriggerMode(true);

		MessageLogManager.Instance.AddMessage("Major collision! Plane wrecked!", MessageLogManager.MessageType.Critical, false);

		// These flags are set after the side effects above. The failure itself is reported later,
		// by the coroutine.
		IsCrashed = true;
		IsControllable = false;

		StartCoroutine(DelayedFailLevel(CrashReason));
	}

	/// <summary>
	/// Plays a sound for the crash type, then waits for the end of the frame. It then sets
	/// timeScale and the stored pre-pause scale to 1, destroys the tracked splash effects and
	/// detaches the pooled explosions. Last, it reports the failure. ShotDown plays no sound and
	/// reports no failure here.
	/// </summary>
	public IEnumerator DelayedFailLevel(CrashTypes CrashReason)
	{
		var RandVal = UnityEngine.Random.Range(0, 3);
		switch (CrashReason)
		{
			case CrashTypes.Other: break;
			case CrashTypes.OutOfTime: SoundManager.Instance.PlaySound(SoundManager.SoundList.ClockAlarm); break;
			case CrashTypes.Water: SoundManager.Instance.PlaySound(SoundManager.SoundList.WaterCrash); break;
			case CrashTypes.ShotDown: break;
		}

		yield return new WaitForEndOfFrame();

		Time.timeScale = 1f;
		GameManager.Instance.TimeScalePrePause = 1f;

		foreach (var CurSplashEffect in ActiveSplashEffects)
		{
			Destroy(CurSplashEffect);
		}

		foreach (var CurExplosionEffect in ExplosionPool)
		{
			CurExplosionEffect.transform.parent = null;
		}

		// The list is emptied only after every entry has been destroyed in the loop above.
		ActiveSplashEffects.Clear();

		switch (CrashReason)
		{
			case CrashTypes.Other: LevelManager.Instance.LevelFailed(LevelManager.FailureReason.Crashed); break;
			case CrashTypes.OutOfTime: LevelManager.Instance.LevelFailed(LevelManager.FailureReason.TimeUp); break;
			case CrashTypes.Water: LevelManager.Instance.LevelFailed(LevelManager.FailureReason.Crashed); break;
		}
	}

	/// <summary>
	/// Out of bounds means a straight-line distance of 42000 or more from the world origin. The
	/// exit handler runs only when the plane was flagged as outside.
	/// </summary>
	private void CheckInNoFlyZone()
	{
		if (Vector3.Distance(Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position, Vector3.zero) >= 42000f)
		{
			OnEnterNoFlyZone();
		}
		else if (IsInNoFlyZone)
		{
			OnExitNoFlyZone();
		}
	}

	/// <summary>
	/// Entering does not touch TimeInNoFlyZone, so time keeps adding up across frames until the
	/// plane exits.
	/// </summary>
	public void OnEnterNoFlyZone()
	{
		IsInNoFlyZone = true;
	}

	public void OnExitNoFlyZone()
	{
		IsInNoFlyZone = false;
		TimeInNoFlyZone = 0f;
	}

	/// <summary>
	/// Lowered gear plays a touch sound. Raised gear plays a scrape sound and logs a warning.
	/// </summary>
	public void OnPlaneGrounded()
	{
		IsOnGround = true;

		SoundManager.Instance.PlaySound(IsLandingGearDown ? SoundManager.SoundList.Touch : SoundManager.SoundList.ScrapeGround);

		if (!IsLandingGearDown)
		{
			MessageLogManager.Instance.AddMessage("Landed without lowering landing gear! Lower landing gear to allow ground turning!", MessageLogManager.MessageType.Warning, false);
		}

		MenuScreenManager.Instance.UpdateButtonStateHandlers();
	}

	public void OnPlaneLiftOff()
	{
		IsOnGround = false;
		MenuScreenManager.Instance.UpdateButtonStateHandlers();
	}

	/// <summary>
	/// A player toggle is ignored without control. ForceStoppedByScript always sets the engine off
	/// instead of flipping it.
	/// </summary>
	public void ToggleEngine(bool ForceStoppedByScript = false)
	{
		if (!ForceStoppedByScript && !IsControllable)
		{
			return;
		}

		IsEngineStarted = ForceStoppedByScript ? false : !IsEngineStarted;
		MessageLogManager.Instance.AddMessage(IsEngineStarted ? "Engine started" : "Engine stopped", MessageLogManager.MessageType.Normal);

		FlightHandlerList[PlaneManager.Instance.CurrentPlane].UpdateEngineSFXState();
	}

	/// <summary>
	/// Manual calls need control and log a message. Non-manual calls set the state silently and
	/// refresh the engine sound only when CurrentPlane is zero or more.
	/// </summary>
	public void SetEngine(bool State, bool Manual)
	{
		if (Manual && !IsControllable)
		{
			return;
		}

		IsEngineStarted = State;

		if (Manual)
		{
			MessageLogManager.Instance.AddMessage(IsEngineStarted ? "Engine started" : "Engine stopped", MessageLogManager.MessageType.Normal);
		}

		if (PlaneManager.Instance.CurrentPlane >= 0)
		{
			FlightHandlerList[PlaneManager.Instance.CurrentPlane].UpdateEngineSFXState();
		}
	}
	
	public void SetDoorState(bool State, bool Manual)
	{
		IsDoorLocked = State;
	}

	public void SetComsState(bool State)
	{
		IsComsActive = State;
	}

	public void SetSeatbeltState(bool State, bool Manual)
	{
		IsSeatbeltActive = State;
	}

	/// <summary>
	/// On the ground the requested gear is applied and logged. In the air the gear is always
	/// forward and nothing is logged, so State false while airborne still gives forward.
	/// </summary>
	public void SetDrivingGearState(bool State)
	{
		IsDrivingGearForward = !IsOnGround || State;

		if (IsOnGround)
		{
			MessageLogManager.Instance.AddMessage(State ? "Forward gear set" : "Reverse gear set", MessageLogManager.MessageType.Normal);
		}
	}

	/// <summary>
	/// Returns early when the flag already matches, so sound and the part update never repeat. A
	/// plane without retractable gear always ends with its gear down, and a manual request on it
	/// logs a warning.
	/// </summary>
	public void SetLandingGearState(bool State, bool Manual = true)
	{
		if (IsLandingGearDown == State)
		{
			return;
		}

		var HasLandingGear = PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].HasLandingGear;
		if (HasLandingGear)
		{
			if (Manual)
			{
				MessageLogManager.Instance.AddMessage(State ? "Landing gear lowered" : "Landing gear raised", MessageLogManager.MessageType.Normal);
			}

			if (Manual)
			{
				SoundManager.Instance.PlaySound(State ? SoundManager.SoundList.GearDown : SoundManager.SoundList.GearUp);
			}
		}
		else
		{
			if (Manual)
			{
				MessageLogManager.Instance.AddMessage("The landing gear of this plane cannot be raised!", MessageLogManager.MessageType.Warning, false);
			}
		}

		// The gear is down when the plane cannot raise it or when down was requested.
		FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfPlanePartHandler.SetLandingGear(!HasLandingGear || State);

		IsLandingGearDown = !HasLandingGear || State;
	}

	/// <summary>
	/// Passing Locked true applies State and freezes it until ResetPlane clears IsElectricLocked.
	/// </summary>
	public void SetElectricState(bool State, bool Locked = false)
	{
		// Once locked, the electric state can no longer be changed
		if (IsElectricLocked)
		{
			return;
		}

		IsElectricLocked = Locked;
		IsElectricEnabled = State;
	}

	public void SetBacklightState(bool State)
	{
		IsBacklightEnabled = State;
	}

	/// <summary>
	/// Wraps an angle into the range (-180, 180]. For example, -30 becomes 330 and then -30, 370
	/// becomes 10, 270 becomes -90, and 360 becomes 0 at the last step.
	/// </summary>
	public float GetFixedDegrees(float Angle)
	{
		while (Angle < 0)
		{
			Angle += 360;
		}
		while (Angle > 360)
		{
			Angle -= 360;
		}
		if (Angle > 180)
		{
			Angle -= 360;
		}
		return Angle;
	}

	public bool IsValidPitch(float XRotation)
	{
		return true;
	}

	/// <summary>
	/// The wrapped value is never above 180, so only a yaw that wraps to exactly 180 fails.
	/// </summary>
	public bool IsValidYaw(float YRotation)
	{
		return Mathf.Abs(GetFixedDegrees(YRotation)) < 180;
	}

	/// <summary>
	/// A Left move is valid while the wrapped roll is below MaxRoll. Any other direction is valid
	/// while the roll is above -MaxRoll.
	/// </summary>
	public bool IsValidRoll(float ZRotation, int Direction)
	{
		return Direction == CockpitControlHandler.ControlMovedType.Left ? GetFixedDegrees(ZRotation) < GetActivePlaneConfig().MaxRoll : GetFixedDegrees(ZRotation) > -GetActivePlaneConfig().MaxRoll;
	}

	/// <summary>
	/// Gives the share of MaxRoll reached in the move's direction, clamped to 0 to 1. With MaxRoll
	/// 45, a roll of 30 moving Left gives about 0.67, and -30 moving Left gives 0.
	/// </summary>
	public float GetRollPercent(float ZRotation, int Direction)
	{
		return Mathf.Clamp((Direction == CockpitControlHandler.ControlMovedType.Left ? GetFixedDegrees(ZRotation) / GetActivePlaneConfig().MaxRoll : GetFixedDegrees(ZRotation) / -GetActivePlaneConfig().MaxRoll), 0f, 1f);
	}
}
