/*
 * Flies one player aircraft by driving a Rigidbody from its per-frame Update and physics
 * FixedUpdate, sharing flight state with the FlightManager singleton (FM). Update detects ground
 * contact, tracks which collider each wheel touches, turns throttle input into an eased engine
 * output, raises altitude and terrain alerts, and records speed, altitude and velocity snapshots.
 * FixedUpdate turns smoothed player input into a target angular velocity, pulls the body back if
 * it passed through ground, and applies lift, damping and engine thrust. Collision and trigger
 * callbacks, plus per-part reference-counted entry points, route contacts to one tag-based handler
 * for waypoints, collectables and water. ResetPlane (run on enable) leaves the body frozen and
 * kinematic until StartLevel places and releases it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlightHandler : MonoBehaviour
{
	/// <summary>
	/// Wheel colliders used for ground detection, per-wheel contact tracking, altitude sampling and
	/// spawn placement; when empty, AlternativeColliderTransforms is used for grounding and
	/// altitude instead.
	/// </summary>
	public List<MeshCollider> WheelMeshColliders = new List<MeshCollider>();
	public List<Transform> AlternativeColliderTransforms = new List<Transform>();
	public Rigidbody SelfRigidbody;
	public Transform CenterOfMassTransform;
	public float CameraXAdjust;
	public float CameraYAdjust;
	public float CameraZAdjust;
	public AudioSource WindSource;
	public AudioSource EngineSource;
	public TrailRenderer LeftTrail;
	public TrailRenderer RightTrail;
	public Material TrailMaterial;
	/// <summary>
	/// Scratch hit reused by the altitude raycasts in CalculateAltitude.
	/// </summary>
	private RaycastHit GroundHit;
	/// <summary>
	/// Parallel to WheelMeshColliders: slot i holds the collider wheel i currently touches, or
	/// null. MonitorWheelForce grows it on demand, and its Count also scales the water collected by
	/// sea planes.
	/// </summary>
	private List<Collider> WheelCollisions = new List<Collider>();

	/// <summary>
	/// Cached in Start and OnEnable; PlaneCollisionEnter fetches it again if still unset, because
	/// trigger callbacks can arrive before either ran.
	/// </summary>
	private FlightManager FM;
	public List<Transform> ExtraCameraAngles = new List<Transform>();
	public ParticleSystem Special_SmokeTrail;
	/// <summary>
	/// Emission module is fetched in Awake, and only when a smoke trail particle system is
	/// assigned.
	/// </summary>
	private ParticleSystem.EmissionModule Special_SmokeTrailEmission;
	
	public ParticleSystem EngineMalfunctionFire;

	public PlanePartHandler SelfPlanePartHandler;
	public bool SpecialIsToggle = true;
	/// <summary>
	/// Engine output eased toward EngineTarget each Update; it scales the forward force, so a
	/// negative value pushes the plane backward.
	/// </summary>
	public float EnginePercent { get; set; }
	public float AntiGravityValue { get; set; }
	/// <summary>
	/// Desired engine output: throttle (or its average across engines), signed by gear direction,
	/// then overridden by braking and shifted by pitch when airborne; clamped to -2.5..2.0 in the
	/// airborne branch.
	/// </summary>
	public float EngineTarget { get; set; }
	/// <summary>
	/// Signed forward component of velocity in the plane's local space, so it goes negative when
	/// the plane moves backward.
	/// </summary>
	public float PlaneSpeed { get; set; }
	/// <summary>
	/// World-height lost since the previous Update, never below zero; it is a per-frame distance,
	/// not divided by time.
	/// </summary>
	public float FallingSpeed { get; set; }
	/// <summary>
	/// Smoothed roll angular velocity, carried between physics steps and added to the target
	/// rotation in DoRotations.
	/// </summary>
	public Vector3 PlaneRollValue { get; set; }
	/// <summary>
	/// Shared countdown that spaces out the low-altitude and terrain alerts; the losing-altitude
	/// alert ignores it.
	/// </summary>
	public float AlertCooldown { get; private set; }
	public float LowAltitudeTime { get; private set; }
	public float TerrainWarnTime { get; private set; }
	public float LosingAltitudeWarnTime { get; private set; }
	public bool IsTerrainHitAlertActive { get; private set; }
	public bool IsLowAltitudeAlertActive { get; private set; }
	public bool IsHighAltitudeAlertActive { get; private set; }
	public bool IsLosingAltitudeAlertActive { get; private set; }
	public bool IsStalled { get; set; }
	public bool IsBraking { get; set; }
	public bool SpecialEnabled { get; set; }
	public bool SpecialLocked { get; set; }
	/// <summary>
	/// Snapshots taken at the end of Update so RestorePreviousForces can roll the body back one
	/// frame.
	/// </summary>
	private Vector3 PrevForceDirection;
	private Vector3 PrevVelocity;
	private Vector3 PrevAngVelocity;
	private float PrevPlaneSpeed;
	/// <summary>
	/// Vector3.zero means no earlier sample, which makes RaycastCollisionTest skip its linecast for
	/// one step after a reset.
	/// </summary>
	private Vector3 PrevPlanePosition = Vector3.zero;
	/// <summary>
	/// Smoothed control input: x drives roll and ground steering, y drives pitch, each kept within
	/// -1..1.
	/// </summary>
	private Vector2 PlayerInput = Vector2.zero;
	
	/// <summary>
	/// Per-tag reference counts for contacts reported by plane parts, so a tag reaches
	/// PlaneCollisionEnter once when the first part touches it and PlaneCollisionExit once when the
	/// last part leaves.
	/// </summary>
	public List<CollisionTagData> PartCollisions = new List<CollisionTagData>();
	/// <summary>
	/// Tags already forwarded to PlaneCollisionStay; Update clears it, so each tag's stay is
	/// handled at most once between clears.
	/// </summary>
	public List<CollisionTagData> PartCollisionsStay = new List<CollisionTagData>();
	
	/// <summary>
	/// Toggles only when the current state differs from Force, so it behaves as a set-to call that
	/// still goes through the lock check in ToggleSpecial().
	/// </summary>
	public void ToggleSpecial(bool Force)
	{
		if (SpecialEnabled != Force)
		{
			ToggleSpecial();
		}
	}
	
	public bool PlaneHasSpecial()
	{
		return true;
	}
	
	public void ToggleSpecial()
	{
		if (!PlaneHasSpecial())
		{
			MessageLogManager.Instance.AddMessage("This plane does not have a special action!", MessageLogManager.MessageType.Normal);
			return;
		}
		
		// While locked the state is left unchanged; only plane index 0 gets an explanation, chosen
		// by whether the plane is on the ground.
		if (SpecialLocked)
		{
			switch (PlaneManager.Instance.CurrentPlane)
			{
				case 0:
				{
					if (FM.IsOnGround)
					{
						MessageLogManager.Instance.AddMessage("Must be off the ground to drop cargo!", MessageLogManager.MessageType.Warning);
					}
					else
					{
						MessageLogManager.Instance.AddMessage("Wait for the previous cargo to hit the ground!", MessageLogManager.MessageType.Warning);
					}
				
					break;
				}
			}
			
			return;
		}
		
		// For plane index 0 every accepted toggle drops a jeep and locks the special, and Update
		// keeps it locked while on the ground or while the jeep is still dropping.
		SpecialEnabled = !SpecialEnabled;
		
		switch (PlaneManager.Instance.CurrentPlane)
		{
			case 0:
			{
				JeepDropManager.Instance.DropJeep();
				SpecialLocked = true;
				break;
			}
		}
	}
	
	public Vector3 ForceDirection
	{
		get;
		set;
	}
	
	void Awake()
	{
		if (Special_SmokeTrail != null)
		{
			Special_SmokeTrailEmission = Special_SmokeTrail.emission;
		}
	}
	
	void Start()
	{
		FM = FlightManager.Instance;
	}
	
	/// <summary>
	/// OnEnable can run before Start, so FM is fetched here as well because ResetPlane depends on
	/// it.
	/// </summary>
	void OnEnable()
	{
		if (!FM)
		{
			FM = FlightManager.Instance;
		}
		
		ResetPlane();
	}
	
	/// <summary>
	/// Freezes and zeroes the body, clears engine, speed and alert state, stops audio and alarms,
	/// syncs the fire effect with the malfunction flag and retargets the camera. It ends kinematic
	/// and repaired, and stays that way until StartLevel runs.
	/// </summary>
	public void ResetPlane()
	{
		SelfRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		SelfRigidbody.velocity = Vector3.zero;
		SelfRigidbody.angularVelocity = Vector3.zero;
		PrevPlanePosition = Vector3.zero;
		FallingSpeed = PlaneSpeed = EngineTarget = AntiGravityValue = EnginePercent = LosingAltitudeWarnTime = TerrainWarnTime = LowAltitudeTime = AlertCooldown = 0.0f;
		IsLosingAltitudeAlertActive = IsHighAltitudeAlertActive = IsLowAltitudeAlertActive = IsTerrainHitAlertActive = IsStalled = IsBraking = false;
		WindSource.Stop();
		EngineSource.Stop();
		WheelCollisions.Clear();
		ToggleSpecial(false);
		SpecialLocked = false;
		
		// The alarms are stopped only when a SoundManager instance exists.
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm1);
			SoundManager.Instance.StopSound(SoundManager.SoundList.TooFast);
			SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm2);
			SoundManager.Instance.StopSound(SoundManager.SoundList.PullUpWarn);
			SoundManager.Instance.StopSound(SoundManager.SoundList.TerrainWarn);
			SoundManager.Instance.StopSound(SoundManager.SoundList.FireAlarm);
		}
		
		// Play and Stop are issued only when the effect's playing state disagrees with
		// FM.IsMalfunctionActive, so a running effect is not restarted.
		if (EngineMalfunctionFire != null)
		{
			if (FM.IsMalfunctionActive && !EngineMalfunctionFire.isPlaying)
			{
				EngineMalfunctionFire.Play(true);
			}
			else if (!FM.IsMalfunctionActive && EngineMalfunctionFire.isPlaying)
			{
				EngineMalfunctionFire.Stop(true);
			}
		}
		
		IsHighAltitudeAlertActive = false;
		IsLowAltitudeAlertActive = false;
		PartCollisions.Clear();
		CameraFollow.Instance.LookAtTransform = SelfPlanePartHandler.RootPart.GetComponent<Rigidbody>().transform;
		ResetPlaneUnfreeze();
	}
	
	/// <summary>
	/// Expects ResetPlane to have run first. Audio starts at zero volume; Update raises the wind
	/// volume and TweenEngineSFX fades the engine in. ForceDirection is set to the current nose so
	/// the first thrust step points forward.
	/// </summary>
	public void StartLevel()
	{
		SetPlanePosition(FM.GetStartingPosition(), FM.GetStartingRotation());
		SelfRigidbody.constraints = RigidbodyConstraints.None;
		WindSource.Play();
		EngineSource.Play();
		WindSource.volume = 0.0f;
		EngineSource.volume = 0.0f;
		ForceDirection = SelfRigidbody.transform.forward;
		SelfPlanePartHandler.UnfreezePlane();
		FM.IsCrashed = false;
		FM.IsControllable = true;
		SelfRigidbody.isKinematic = false;
		RespawnButtonManager.Instance.SetRespawnButtonActive(false);
	}
	
	/// <summary>
	/// Zeroes both velocities, makes the body kinematic and repairs all parts at once; ResetPlane
	/// calls it last.
	/// </summary>
	public void ResetPlaneUnfreeze()
	{
		SelfRigidbody.angularVelocity = Vector3.zero;
		SelfRigidbody.velocity = Vector3.zero;
		SelfRigidbody.isKinematic = true;
		SelfPlanePartHandler.InstantRepair();
	}
	
	/// <summary>
	/// Calls StartLevel and then sets the same crash, control, kinematic and respawn-button values
	/// again.
	/// </summary>
	public void DebugUnfreezePlane()
	{
		StartLevel();
		FM.IsCrashed = false;
		FM.IsControllable = true;
		SelfRigidbody.isKinematic = false;
		SelfPlanePartHandler.UnfreezePlane();
		RespawnButtonManager.Instance.SetRespawnButtonActive(false);
	}
	
	/// <summary>
	/// Runs only in the Ingame state. The order is special lock, center of mass, ground and wheel
	/// checks, engine target then engine percent, alerts and wind audio, and finally speed,
	/// altitude and snapshots.
	/// </summary>
	void Update()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
		{
			return;
		}
		
		// The special is forced off and locked while grounded or while a jeep is dropping, and
		// unlocked once airborne; button states are refreshed only on a change.
		if (FlightManager.Instance.IsOnGround || JeepDropManager.Instance.IsJeepDropping)
		{
			if (!SpecialLocked)
			{
				ToggleSpecial(false);
				SpecialLocked = true;
				MenuScreenManager.Instance.UpdateButtonStateHandlers();
			}
		}
		else if (SpecialLocked)
		{
			SpecialLocked = false;
			MenuScreenManager.Instance.UpdateButtonStateHandlers();
		}
		
		// Emptying the stay list lets PlanePartCollisionStay forward each tag again.
		if (PartCollisionsStay.Count > 0)
		{
			PartCollisionsStay.Clear();
		}
		
		// The custom center of mass applies only while controllable; otherwise ResetCenterOfMass
		// returns the body to the one Unity computes from its colliders.
		if (FM.IsControllable)
		{
			SelfRigidbody.centerOfMass = CenterOfMassTransform.localPosition;
		}
		else
		{
			SelfRigidbody.ResetCenterOfMass();
		}
		
		if (FM.IsControllable)
		{
			// The previous grounded state is captured before it is recomputed, so
			// MonitorWheelForce and the touchdown and lift-off events can see the transition
			// frame.
			var PrevGrounded = FM.IsOnGround;
			FM.IsOnGround = CheckPlaneGrounded();
			MonitorWheelForce(PrevGrounded);
			
			if (FM.IsOnGround && !PrevGrounded)
			{
				FM.OnPlaneGrounded();
			}
			else if (!FM.IsOnGround && PrevGrounded)
			{
				FM.OnPlaneLiftOff();
			}
			
			// EngineTarget must be updated before EnginePercent, which eases toward it in the same
			// frame.
			UpdateEngineTarget();
			UpdateEnginePercent();
			AltitudeAlertCheck();
			
			// Wind volume is the speed fraction plus a falling bonus capped at 0.2. For example,
			// PlaneSpeed 60 with MaxSpeed 120 gives 0.5, and FallingSpeed 10 adds 10/200 = 0.05,
			// for a volume of 0.55. Pitch is re-randomized every frame.
			WindSource.volume = Mathf.Clamp(PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed + Mathf.Clamp(FallingSpeed / 200, 0.0f, 0.2f), 0.0f, 1.0f);
			WindSource.pitch = Random.Range(0.9f, 1.2f);
		}
		
		// Speed and altitude are refreshed on every Ingame frame, even while uncontrollable,
		// before the snapshots are taken.
		CalculateSpeed();
		CalculateAltitude();
		PrevForceDirection = ForceDirection;
		PrevPlaneSpeed = PlaneSpeed;
		PrevVelocity = SelfRigidbody.velocity;
		PrevAngVelocity = SelfRigidbody.angularVelocity;
	}
	
	/// <summary>
	/// StartCoroutine cannot run on an inactive object, so the fade is started only while this
	/// component is active and enabled.
	/// </summary>
	public void UpdateEngineSFXState()
	{
		if (isActiveAndEnabled)
		{
			StartCoroutine(TweenEngineSFX(FM.IsEngineStarted));
		}
	}
	
	/// <summary>
	/// Moves volume toward 1 or 0 at one unit per second, with pitch equal to volume; a full fade
	/// takes about a second. It stops when the target is reached, when the engine state no longer
	/// matches State, or when the level leaves Ingame.
	/// </summary>
	private IEnumerator TweenEngineSFX(bool State)
	{
		while (EngineSource.volume != (State ? 1 : 0) && FM.IsEngineStarted == State && LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.Ingame)
		{
			var Volume = State ? ((EngineSource.volume + Time.deltaTime >= 1.0f) ? 1.0f : (EngineSource.volume + Time.deltaTime)) : ((EngineSource.volume - Time.deltaTime <= 0.0f) ? 0.0f : (EngineSource.volume - Time.deltaTime));
			EngineSource.volume = EngineSource.pitch = Volume;
			yield return null;
		}
	}
	
	/// <summary>
	/// Steering comes first so ForceDirection is current, then the ground-penetration check, lift,
	/// damping and thrust.
	/// </summary>
	void FixedUpdate()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
		{
			return;
		}
		
		if (FM.IsControllable)
		{
			DoRotations();
		}
		
		RaycastCollisionTest();
		CalculateUpLift();
		DampenPlane();
		
		if (FM.IsControllable)
		{
			// Acceleration mode ignores mass; in FixedUpdate, Time.deltaTime equals the fixed
			// step. A negative EnginePercent pushes against ForceDirection.
			SelfRigidbody.AddForce(ForceDirection * FM.GetActivePlaneConfig().ForwardForce * EnginePercent * Time.deltaTime, ForceMode.Acceleration);
		}
	}
	
	/// <summary>
	/// Puts back the force direction, velocities and speed captured at the end of the last Update.
	/// </summary>
	public void RestorePreviousForces()
	{
		ForceDirection = PrevForceDirection;
		SelfRigidbody.velocity = PrevVelocity;
		SelfRigidbody.angularVelocity = PrevAngVelocity;
		PlaneSpeed = PrevPlaneSpeed;
	}
	
	/// <summary>
	/// Linecasts from the last physics position to the current one against the ground mask. On a
	/// hit, the body is moved back to the previous position and fast speeds are cut to 10 units per
	/// second in the same direction. For example, a speed of 30 gives sqrMagnitude 900 &gt; 100, so
	/// it is rescaled to 10; speeds of 10 or less are kept.
	/// </summary>
	private void RaycastCollisionTest()
	{
		RaycastHit LineHit;
		
		if (PrevPlanePosition != SelfRigidbody.transform.position && PrevPlanePosition != Vector3.zero && Physics.Linecast(PrevPlanePosition, SelfRigidbody.transform.position, out LineHit, FM.GroundLayerMask, QueryTriggerInteraction.Ignore))
		{
			if (SelfRigidbody.velocity.sqrMagnitude > 100.0f)
			{
				SelfRigidbody.velocity = SelfRigidbody.velocity.normalized * 10.0f;
			}
			
			SelfRigidbody.transform.position = PrevPlanePosition;
		}
		
		PrevPlanePosition = SelfRigidbody.transform.position;
	}
	
	private void AltitudeAlertCheck()
	{
		// Counts down toward zero and never goes below it.
		AlertCooldown = AlertCooldown > 0.0f ? AlertCooldown - Time.deltaTime : 0.0f;
		
		// Low altitude means at or under 100 units, unless the landing gear is down over land;
		// with gear down over water it still counts.
		if (FM.GetPublicAltitude() <= 100.0f && ((FM.IsLandingGearDown && !FM.IsOverWater) == false))
		{
			LowAltitudeTime += Time.deltaTime;
			
			// The warning needs 3 seconds of accumulated low-altitude time and an expired
			// cooldown, and it replaces any active terrain warning.
			if (LowAltitudeTime >= 3.0f && !IsLowAltitudeAlertActive && AlertCooldown <= 0.0f)
			{
				AlertCooldown = FM.PlaneSettings.AlertCooldownTime;
				TerrainWarnTime = 0.0f;
				MessageLogManager.Instance.AddMessage("Low Altitude! (Pull up or lower landing gear)", MessageLogManager.MessageType.Warning);
				IsTerrainHitAlertActive = false;
				SoundManager.Instance.StopSound(SoundManager.SoundList.TerrainWarn);
				SoundManager.Instance.PlaySound(SoundManager.SoundList.PullUpWarn, 1.0f, 1.0f, true);
				IsLowAltitudeAlertActive = true;
			}
		}
		else
		{
			if (IsLowAltitudeAlertActive)
			{
				LowAltitudeTime = 0;
				SoundManager.Instance.StopSound(SoundManager.SoundList.PullUpWarn);
				IsLowAltitudeAlertActive = false;
			}
			
			// The terrain probe starts 20 units ahead and 8 up, and casts along ForceDirection
			// with its y set to 0 (Vector3.forward.y), out to 1500 units. It needs at least 30% of
			// max speed, airborne, and no low-altitude alert.
			if (FM.IsControllable && !IsLowAltitudeAlertActive && (PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed) >= 0.3f && Physics.Raycast(SelfRigidbody.transform.position + (ForceDirection * 20) + (SelfRigidbody.transform.up * 8), new Vector3(ForceDirection.x, Vector3.forward.y, ForceDirection.z), 1500, FM.GroundLayerMask) && !FlightManager.Instance.IsOnGround)
			{
				TerrainWarnTime += Time.deltaTime;
				
				// The terrain warning needs one second of continuous probe hits and shares the
				// alert cooldown.
				if (!IsTerrainHitAlertActive && TerrainWarnTime >= 1.0f && AlertCooldown <= 0.0f)
				{
					AlertCooldown = FM.PlaneSettings.AlertCooldownTime;
					IsTerrainHitAlertActive = true;
					MessageLogManager.Instance.AddMessage("Terrain Collision Warning! Pull away to avoid collision!", MessageLogManager.MessageType.Warning);
					SoundManager.Instance.PlaySound(SoundManager.SoundList.TerrainWarn, 1.0f, 1.0f, true);
				}
			}
			else
			{
				TerrainWarnTime = 0.0f;
				
				if (IsTerrainHitAlertActive)
				{
					SoundManager.Instance.StopSound(SoundManager.SoundList.TerrainWarn);
					IsTerrainHitAlertActive = false;
				}
			}
		}
		
		// Triggers when world height dropped at least one unit since the previous frame. This
		// threshold is per frame, so at 60 frames per second it means 60 units per second. The
		// alarm clears on the first frame with a smaller drop.
		if (FM.PrevFixedAltitude - FM.FixedAltitude >= 1.0f)
		{
			if (FM.GetPublicAltitude() <= 2000.0f)
			{
				LosingAltitudeWarnTime += Time.deltaTime;
				
				if (LosingAltitudeWarnTime >= 1.0f && !IsLosingAltitudeAlertActive)
				{
					SoundManager.Instance.PlaySound(SoundManager.SoundList.Alarm1);
					MessageLogManager.Instance.AddMessage("Altitude dropping quickly!", MessageLogManager.MessageType.Warning);
					IsLosingAltitudeAlertActive = true;
				}
			}
		}
		else if (IsLosingAltitudeAlertActive)
		{
			SoundManager.Instance.StopSound(SoundManager.SoundList.Alarm1);
			IsLosingAltitudeAlertActive = false;
		}
	}
	
	/// <summary>
	/// GroundHitForce decays toward zero with a lerp factor of 10×deltaTime, but on the first
	/// grounded frame it takes the current FallingSpeed if that is larger. Wheels are then matched
	/// to the colliders under them, firing enter, stay and exit, and the plane crashes once the
	/// peak crosses the threshold.
	/// </summary>
	private void MonitorWheelForce(bool GroundedLastFrame)
	{
		FM.GroundHitForce = Mathf.Lerp(FM.GroundHitForce, 0, 10 * Time.deltaTime);
		
		for (int i = 0; i < WheelMeshColliders.Count; i++)
		{
			// Grows the slot list to match the wheel count.
			if (WheelCollisions.Count <= i)
			{
				WheelCollisions.Add(null);
			}
			
			if (FM.IsOnGround)
			{
				var WheelHit = new RaycastHit();
				
				if (Physics.Raycast(WheelMeshColliders[i].transform.position, -WheelMeshColliders[i].transform.up, out WheelHit, 5, FM.GroundLayerMask, QueryTriggerInteraction.Ignore))
				{
					// On the touchdown frame each hit wheel is re-entered, even when the collider
					// matches its old slot.
					if (!GroundedLastFrame)
					{
						if (FallingSpeed > FM.GroundHitForce)
						{
							FM.GroundHitForce = FallingSpeed;
						}
						
						if (WheelCollisions[i] != null)
						{
							WheelCollisionExit(WheelCollisions[i].gameObject);
						}
						
						WheelCollisions[i] = WheelHit.collider;
						WheelCollisionEnter(WheelCollisions[i].gameObject);
					}
					else
					{
						// While staying grounded, the same collider means stay, and a different
						// one exits the old collider before entering the new. A wheel whose ray
						// misses keeps its old slot.
						if (WheelCollisions[i] == WheelHit.collider)
						{
							WheelCollisionStay(WheelCollisions[i].gameObject);
						}
						else
						{
							if (WheelCollisions[i] != null)
							{
								WheelCollisionExit(WheelCollisions[i].gameObject);
							}
							
							WheelCollisions[i] = WheelHit.collider;
							WheelCollisionEnter(WheelCollisions[i].gameObject);
						}
					}
				}
			}
			else if (WheelCollisions[i] != null)
			{
				WheelCollisionExit(WheelCollisions[i].gameObject);
				WheelCollisions[i] = null;
			}
		}
		
		// The crash threshold is scaled by gravity and halved with the gear up. For example, a
		// setting of 0.5 with gravity -9.81 gives 4.905 with gear down and 2.45 with gear up,
		// compared against a per-frame drop.
		if (FM.GroundHitForce >= FM.PlaneSettings.GroundHitForceForGroundCrash * Mathf.Abs(Physics.gravity.y) * (FM.IsLandingGearDown ? 1 : 0.5f))
		{
			GoogleAnalytics.Instance.LogEvent("Landed too hard", "ControlMode: " + GameManager.Instance.ActiveControlMode.ToString() + " Level: " + 0, "Landing gear down? " + (FM.IsLandingGearDown ? "YES" : "NO"), 0);
			FM.OnCrashed(FlightManager.CrashTypes.Other);
		}
	}
	
	/// <summary>
	/// Returns true on the first hit. Wheels cast straight down by their half-height plus the
	/// contact offset; alternative transforms cast 3 units along their own down. Entries with no
	/// parent are skipped, and with neither list set it logs and reports airborne.
	/// </summary>
	private bool CheckPlaneGrounded()
	{
		if (WheelMeshColliders.Count > 0)
		{
			for (int i = 0; i < WheelMeshColliders.Count; i++)
			{
				if (WheelMeshColliders[i].transform.parent == null)
				{
					continue;
				}
				
				if (Physics.Raycast(WheelMeshColliders[i].transform.position, Vector3.down, WheelMeshColliders[i].bounds.extents.y + Physics.defaultContactOffset, FM.GroundLayerMask))
				{
					return true;
				}
			}
		}
		else if (AlternativeColliderTransforms.Count > 0)
		{
			for (int i = 0; i < AlternativeColliderTransforms.Count; i++)
			{
				if (AlternativeColliderTransforms[i].parent == null)
				{
					continue;
				}
				
				if (Physics.Raycast(AlternativeColliderTransforms[i].position, -AlternativeColliderTransforms[i].up, 3.0f, FM.GroundLayerMask))
				{
					return true;
				}
			}
		}
		else
		{
			Debug.Log("This plane does not have WheelMeshColliders OR AlternativeColliderTransforms set! This plane does not know if it's on the ground and will fly incorrectly!");
		}
		
		return false;
	}
	
	public float PlayerRollInput
	{
		get;
		private set;
	}
	
	public float PlayerPitchInput
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Builds a target angular velocity from ground steering, roll, pitch, turbulence, coordinated
	/// yaw and throttle asymmetry, then lerps the body's angular velocity toward it with a factor
	/// of 20×deltaTime.
	/// </summary>
	private void DoRotations()
	{
		Vector3 finalRotateVelocity = Vector3.zero;
		// Authority scale is EnginePercent to the fourth power clamped to 0.2..0.45, normalized to
		// a 0.033 s step. For example, EnginePercent 0.8 gives 0.41, 1.0 gives 0.45 and 0.5 gives
		// 0.2; with a 0.02 s step each is multiplied by about 0.61.
		var Mod = Mathf.Clamp(Mathf.Pow(EnginePercent, 4), 0.2f, 0.45f) * (Time.deltaTime / 0.033f);
		var MovedLeft = false;
		var MovedRight = false;
		var MovedDown = false;
		var MovedUp = false;
		float RotateSpeed, RollSpeed, PitchSpeed;
		var ExpRollDirection = Vector3.zero;
		var CrashVerticalMove = false;
		
		switch (GameManager.Instance.ActiveControlMode)
		{
			default:
			case GameManager.ControlModes.Buttons:
			{
				// Input moves toward the raw axis by deltaTime/0.5 of the remaining gap each step,
				// so it responds smoothly rather than instantly.
				PlayerInput.x = Mathf.Lerp(PlayerInput.x, Mathf.Clamp(InputManager.Instance.GetAxis("Horizontal"), -1, 1), Time.deltaTime / 0.5f);
				PlayerInput.y = Mathf.Lerp(PlayerInput.y, Mathf.Clamp(InputManager.Instance.GetAxis("Vertical"), -1, 1), Time.deltaTime / 0.5f);
				RotateSpeed = (CrashVerticalMove ? 0.8f : FM.GetActivePlaneConfig().ButtonYawSpeed) * Mod;
				RollSpeed = (CrashVerticalMove ? 0.003f : FM.GetActivePlaneConfig().ButtonRollSpeed) * Mod;
				PitchSpeed = FM.GetActivePlaneConfig().ButtonPitchSpeed * Mod;
				break;
			}
			case GameManager.ControlModes.Accelerometer:
			{
				var AccelerometerAngle = AccelerometerManager.Instance.GetAngle(false);
				PlayerInput.x = Mathf.Lerp(PlayerInput.x, Mathf.Clamp(AccelerometerAngle.x * 2, -1, 1), Time.deltaTime / 0.5f);
				PlayerInput.y = Mathf.Lerp(PlayerInput.y, Mathf.Clamp(AccelerometerAngle.y * 4, -1, 1), Time.deltaTime / 0.5f);
				RotateSpeed = (CrashVerticalMove ? 0.8f : FM.GetActivePlaneConfig().AccelerometerYawSpeed) * Mod;
				RollSpeed = (CrashVerticalMove ? 0.003f : FM.GetActivePlaneConfig().AccelerometerRollSpeed) * Mod;
				PitchSpeed = FM.GetActivePlaneConfig().AccelerometerPitchSpeed * Mod;
				break;
			}
		}
		
		// Input is ignored for the first two seconds in a level.
		if (FM.TotalTimeInLevel < 2)
		{
			PlayerInput = Vector2.zero;
		}
		
		PlayerRollInput = PlayerInput.x;
		PlayerPitchInput = PlayerInput.y;
		var PitchDegrees = GetPitchDegrees();
		var MaxPitchAngle = CrashVerticalMove ? 360 : FM.GetActivePlaneConfig().MaxPitchAngle;
		var RollDegrees = GetRollDegrees();
		var MaxRoll = CrashVerticalMove ? 360 : FM.GetActivePlaneConfig().MaxRoll;
		var IsInvertedRoll = RollDegrees < -90 || RollDegrees > 90 ? true : false;
		var PlaneSpeedPercent = (PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed);
		var MalfunctionBias = 0.0f;
		
		// A malfunction adds a fresh random bias of 0.2..0.8 every step while airborne; it feeds
		// pitch, roll noise and yaw.
		if (FlightManager.Instance.IsMalfunctionActive && !FlightManager.Instance.IsOnGround)
		{
			MalfunctionBias += Random.Range(0.2f, 0.8f);
		}
		
		// Any nonzero x counts as roll input, while pitch has a 0.05 dead zone.
		MovedLeft = PlayerInput.x > 0.0f;
		MovedRight = PlayerInput.x < -0.0f;
		MovedUp = PlayerInput.y > 0.05f;
		MovedDown = PlayerInput.y < -0.05f;
		
		if (FM.IsOnGround)
		{
			if (FM.IsLandingGearDown || FM.IsOverWater)
			{
				// Ground yaw is about world up, reversed when EnginePercent is negative, with
				// magnitude min(|EnginePercent|×2, cap). The cap falls with speed: 0.3 when
				// stopped, (1-25/50)×0.3 = 0.15 at speed 25, and 0.05 from about 41.7 upward.
				// Multiplying by Quaternion.identity leaves a vector unchanged.
				finalRotateVelocity += (Quaternion.identity * ((EnginePercent < 0.0f ? -1 : 1) * Vector3.up * PlayerInput.x * Mathf.Clamp(Mathf.Abs(EnginePercent) * 2, 0.0f, Mathf.Clamp((1.0f - Mathf.Clamp01(PlaneSpeed / 50.0f)) * 0.3f, 0.05f, 0.3f))));
			}
		}
		else
		{
			// The roll target scales with the gap between the roll percent FM reports and the
			// input, so it shrinks as the bank approaches what the stick asks for.
			var PercentOfRoll = FM.GetRollPercent(SelfRigidbody.transform.localRotation.eulerAngles.z, MovedLeft ? CockpitControlHandler.ControlMovedType.Right : CockpitControlHandler.ControlMovedType.Left);
			
			if (MovedLeft)
			{
				// When inverted, rolling needs at least 0.4 input, and the input scales the roll
				// directly.
				if (!IsInvertedRoll || Mathf.Abs(PlayerInput.x) >= 0.4f)
				{
					ExpRollDirection = (Quaternion.identity * ForceDirection) * -MaxRoll * RollSpeed;
					
					if (IsInvertedRoll)
					{
						ExpRollDirection *= PlayerInput.x;
					}
					else
					{
						ExpRollDirection *= PercentOfRoll >= PlayerInput.x ? -(PercentOfRoll - PlayerInput.x) : (PlayerInput.x - PercentOfRoll);
					}
				}
			}
			else if (MovedRight)
			{
				if (!IsInvertedRoll || Mathf.Abs(PlayerInput.x) >= 0.4f)
				{
					ExpRollDirection = (Quaternion.identity * ForceDirection) * MaxRoll * RollSpeed;
					
					if (IsInvertedRoll)
					{
						ExpRollDirection *= PlayerInput.x;
					}
					else
					{
						ExpRollDirection *= PercentOfRoll >= PlayerInput.x ? -(PercentOfRoll - Mathf.Abs(PlayerInput.x)) : (Mathf.Abs(PlayerInput.x) - PercentOfRoll);
					}
				}
			}
		}
		
		if (FM.IsDrivingGearForward)
		{
			if (FM.IsOnGround)
			{
				// On the ground, pitch authority grows with speed until the speed fraction reaches
				// UpliftFactor.
				finalRotateVelocity += Quaternion.identity * (SelfRigidbody.transform.right * PitchSpeed * PlayerInput.y) * Mathf.InverseLerp(0.0f, FM.GetActivePlaneConfig().UpliftFactor, PlaneSpeedPercent);
			}
			else
			{
				// Both inner branches give the same result, so this is true whenever input is down
				// while inverted, or up otherwise; such pitch gets 1.2× authority.
				var IsPitchFixing = IsInvertedRoll ? ((PitchDegrees >= 0.00f && MovedDown) ? true : ((PitchDegrees < 0.0f && MovedDown) ? true : false)) : ((PitchDegrees >= 0.00f && MovedUp) ? true : ((PitchDegrees < 0.0f && MovedUp) ? true : false));
				var RotateForceAdjust = Vector3.zero;
				RotateForceAdjust += (Quaternion.identity * SelfRigidbody.transform.right) * PitchSpeed * (PlayerInput.y + (MalfunctionBias / 3));
				RotateForceAdjust *= IsPitchFixing ? 1.2f : 1.0f;
				RotateForceAdjust *= PlaneSpeedPercent;
				
				// Below a 90° limit, pitch authority fades linearly near the limit. For example,
				// with MaxPitchAngle 60 and a pitch of 30, the factor is 0.5.
				if (MaxPitchAngle < 90)
				{
					RotateForceAdjust *= !IsPitchFixing && PitchDegrees < 0.0f ? (1.0f - Mathf.Clamp01(Mathf.Abs(PitchDegrees) / MaxPitchAngle)) : 1.0f;
					RotateForceAdjust *= IsPitchFixing && PitchDegrees > 0.0f ? (1.0f - Mathf.Clamp01(Mathf.Abs(PitchDegrees) / MaxPitchAngle)) : 1.0f;
				}
				
				// Under a third of max speed and below 60° pitch, an extra pitch term is added,
				// with its sign flipped when inverted. It is 0.625×PitchSpeed when stopped and
				// fades to zero at one third of max speed.
				if (PlaneSpeedPercent <= 0.333f)
				{
					if (IsInvertedRoll)
					{
						if (PitchDegrees < 60)
						{
							RotateForceAdjust -= (Quaternion.identity * SelfRigidbody.transform.right) * (PitchSpeed * 1.25f) * ((1 - PlaneSpeedPercent * 3)) / 2;
						}
					}
					else
					{
						if (PitchDegrees < 60)
						{
							RotateForceAdjust += (Quaternion.identity * SelfRigidbody.transform.right) * (PitchSpeed * 1.25f) * ((1 - PlaneSpeedPercent * 3)) / 2;
						}
					}
				}
				
				finalRotateVelocity += RotateForceAdjust;
			}
		}
		
		// Turbulence amplitude is the weather state index × 0.2 × speed fraction. For example,
		// state 2 at half speed gives ±0.2, applied along ForceDirection together with the
		// negative malfunction bias.
		var WeatherTurbulence = ((int)SkyboxManager.Instance.CurrentWeatherState * 0.2f * PlaneSpeedPercent);
		ExpRollDirection = Vector3.Lerp(ExpRollDirection, ExpRollDirection + ForceDirection * (Random.Range(-WeatherTurbulence, WeatherTurbulence) - MalfunctionBias), 5.0f * Time.deltaTime);
		PlaneRollValue = Vector3.Lerp(PlaneRollValue, ExpRollDirection, 5.0f * Time.deltaTime);
		
		if (!IsInvertedRoll)
		{
			// Upright banking yaws the plane in proportion to -(roll/MaxRoll) plus the malfunction
			// bias.
			finalRotateVelocity += (Quaternion.identity * (Vector3.up * RotateSpeed * (-(RollDegrees/ MaxRoll) + MalfunctionBias)));
		}
		
		if (PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines > 1)
		{
			float LeftThrottle = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Left), RightThrottle = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Right);
			// On multi-engine planes, a throttle difference adds yaw about local up and opposite
			// roll about local forward, both scaled by speed fraction.
			finalRotateVelocity += (Quaternion.identity * (SelfRigidbody.transform.up * 0.25f * (LeftThrottle - RightThrottle) * PlaneSpeedPercent));
			finalRotateVelocity -= (Quaternion.identity * (SelfRigidbody.transform.forward * 0.18f * (LeftThrottle - RightThrottle) * PlaneSpeedPercent));
		}
		
		// The smoothed roll is added only when FM accepts the current roll angle for the input
		// side.
		finalRotateVelocity = FM.IsValidRoll(SelfRigidbody.transform.localRotation.eulerAngles.z, MovedLeft ? CockpitControlHandler.ControlMovedType.Right : CockpitControlHandler.ControlMovedType.Left) ? finalRotateVelocity + PlaneRollValue : finalRotateVelocity;
		SelfRigidbody.angularVelocity = Vector3.Lerp(SelfRigidbody.angularVelocity, finalRotateVelocity, 20 * Time.deltaTime);
		
		if (FM.IsControllable)
		{
			// Thrust follows the nose only while controllable; otherwise the last direction is
			// kept.
			ForceDirection = SelfRigidbody.transform.forward;
		}
	}
	
	/// <summary>
	/// Picks the easing rate by gear, by band of EngineTarget (0.8, 0.5, 0.1), by whether output
	/// must rise or fall, and by ground state. Falling rates use the IsSlower curve only while
	/// airborne. In reverse, a target at or below EnginePercent means speeding up backward.
	/// </summary>
	private void UpdateEnginePercent()
	{
		if (!FM.IsDrivingGearForward)
		{
			if (EngineTarget <= EnginePercent)
			{
				EnginePercent = CalculateEnginePercent(FM.GetActivePlaneConfig().AccelSpeedUpReverseGrounded);
			}
			else
			{
				EnginePercent = CalculateEnginePercent(FM.GetActivePlaneConfig().AccelSlowDownReverseGrounded, !FM.IsOnGround);
			}
		}
		else if (EngineTarget >= 0.8f)
		{
			if (EngineTarget >= EnginePercent)
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSpeedUpMaxGrounded : FM.GetActivePlaneConfig().AccelSpeedUpMax);
			}
			else
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSlowDownMaxGrounded : FM.GetActivePlaneConfig().AccelSlowDownMax, !FM.IsOnGround);
			}
		}
		else if (EngineTarget >= 0.5f)
		{
			if (EngineTarget >= EnginePercent)
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSpeedUpMidHighGrounded : FM.GetActivePlaneConfig().AccelSpeedUpMidHigh);
			}
			else
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSlowDownMidHighGrounded : FM.GetActivePlaneConfig().AccelSlowDownMidHigh, !FM.IsOnGround);
			}
		}
		else if (EngineTarget >= 0.1f)
		{
			if (EngineTarget >= EnginePercent)
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSpeedUpMidLowGrounded : FM.GetActivePlaneConfig().AccelSpeedUpMidLow);
			}
			else
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSlowDownMidLowGrounded : FM.GetActivePlaneConfig().AccelSlowDownMidLow, !FM.IsOnGround);
			}
		}
		else if (EngineTarget < 0.1f)
		{
			if (EngineTarget >= EnginePercent)
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSpeedUpMinGrounded : FM.GetActivePlaneConfig().AccelSpeedUpMin);
			}
			else
			{
				EnginePercent = CalculateEnginePercent(FM.IsOnGround ? FM.GetActivePlaneConfig().AccelSlowDownMinGrounded : FM.GetActivePlaneConfig().AccelSlowDownMin, !FM.IsOnGround);
			}
		}
		else
		{
			EnginePercent = CalculateEnginePercent(1.0f);
		}
	}
	
	/// <summary>
	/// Only while controllable: throttle and braking set the base target, then above 50 units of
	/// altitude and airborne, pitch shifts it and may trigger a stall.
	/// </summary>
	private void UpdateEngineTarget()
	{
		if (FM.IsControllable)
		{
			if (FM.IsEngineStarted)
			{
				if (PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines == 1)
				{
					float Middle = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Middle);
					EngineTarget = (FM.IsDrivingGearForward ? 1.0f : -1.0f) * Middle;
				}
				else
				{
					float LeftThrottle = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Left), RightThrottle = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Right);
					EngineTarget = (FM.IsDrivingGearForward ? 1.0f : -1.0f) * ((LeftThrottle + RightThrottle) / 2.0f);
				}
				
				if (IsBraking)
				{
					if (PlaneSpeed > 0)
					{
						// Braking at 10% of max speed or more asks for full reverse. When
						// PlaneSpeed is zero or negative the ratio cannot reach 0.1, so both
						// branches give 0.
						EngineTarget = (PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed) >= 0.1f ? -1.0f : 0.0f;
					}
					else
					{
						EngineTarget = (PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed) >= 0.1f ? 1.0f : 0.0f;
					}
				}
			}
			else
			{
				if (FM.IsOnGround)
				{
					EngineTarget = 0.0f;
				}
				else
				{
					EngineTarget = IsBraking && ((PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed) >= 0.1f) ? -1.0f : 0.0f;
				}
			}
			
			if (FM.GetPublicAltitude() >= 50.0f && !FM.IsOnGround)
			{
				var AdjustPower = 0.0f;
				var RollDegrees = GetRollDegrees();
				var PitchDegrees = GetPitchDegrees();
				var MaxPitchAngle = FM.GetActivePlaneConfig().MaxPitchAngle;
				var IsInvertedRoll = RollDegrees < -90 || RollDegrees > 90 ? true : false;
				
				// Beyond -20° pitch the target drops from 0 to -1.5 across 20°..MaxPitchAngle. For
				// example, with MaxPitchAngle 60 a pitch of -40 gives -0.75. At 50 units of speed
				// or less, a stall is latched once, with alarm and message.
				if (PitchDegrees < -20)
				{
					AdjustPower = Mathf.Lerp(0.0f, -1.5f, Mathf.InverseLerp(20.0f, MaxPitchAngle, Mathf.Abs(PitchDegrees)));
					
					if (PlaneSpeed <= 50)
					{
						if (!IsStalled)
						{
							IsStalled = true;
							SoundManager.Instance.PlaySound(SoundManager.SoundList.TooFast, 1.0f, 1.0f, true);
							MessageLogManager.Instance.AddMessage("Engine Stalled! Lower pitch and restart engine!", MessageLogManager.MessageType.Warning);
							
							FM.ToggleEngine(true);
							MenuScreenManager.Instance.UpdateButtonStateHandlers();
						}
					}
					else if (IsStalled)
					{
						IsStalled = false;
						SoundManager.Instance.StopSound(SoundManager.SoundList.TooFast);
					}
				}
				else if (PitchDegrees > 20)
				{
					if (IsStalled)
					{
						IsStalled = false;
						SoundManager.Instance.StopSound(SoundManager.SoundList.TooFast);
					}
					
					// Between 20° and 45° the target gains 0..0.5 (0.25 with gear down); 30° gives
					// 0.2 with gear up. From 45° to 60° it gains 0.5..1.5.
					if (PitchDegrees <= 45)
					{
						AdjustPower = Mathf.Lerp(0.0f, FM.IsLandingGearDown ? 0.25f : 0.5f, Mathf.InverseLerp(20.0f, 45.0f, PitchDegrees));
					}
					else
					{
						AdjustPower = Mathf.Lerp(0.5f, 1.5f, Mathf.InverseLerp(45.0f, 60.0f, PitchDegrees));
					}
				}
				
				EngineTarget += AdjustPower;
				EngineTarget = Mathf.Clamp(EngineTarget, -2.5f, 2.0f);
			}
		}
	}
	
	/// <summary>
	/// Lerp factor = AccelerationSpeed × rate × deltaTime; IsSlower also multiplies by
	/// EnginePercent×(1-EngineTarget), so slowing eases off as output falls. For example,
	/// EnginePercent 1 with target 0.5 halves the factor. Mathf.Lerp clamps the factor to 0..1, so
	/// a negative product holds the value.
	/// </summary>
	private float CalculateEnginePercent(float ThrottleAcceleration, bool IsSlower = false)
	{
		if (IsSlower)
		{
			return Mathf.Lerp(EnginePercent, EngineTarget, FM.GetActivePlaneConfig().AccelerationSpeed * (ThrottleAcceleration * (EnginePercent - EnginePercent * EngineTarget)) * Time.deltaTime);
		}
		else
		{
			return Mathf.Lerp(EnginePercent, EngineTarget, FM.GetActivePlaneConfig().AccelerationSpeed * ThrottleAcceleration * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Multiplies velocities on every physics step, which dominates over drag. For example, 0.96
	/// per step at 50 Hz leaves about 13% of velocity after a second without thrust. Crashed or
	/// uncontrollable bodies only lose angular velocity.
	/// </summary>
	private void DampenPlane()
	{
		if (FM.IsCrashed || !FM.IsControllable)
		{
			SelfRigidbody.angularVelocity *= 0.98f;
		}
		else
		{
			if (FM.IsOnGround)
			{
				SelfRigidbody.angularVelocity *= 0.99f;
				SelfRigidbody.velocity *= 0.96f;
			}
			else
			{
				SelfRigidbody.angularVelocity *= 0.99f;
				SelfRigidbody.velocity *= 0.96f;
			}
			
			if (FM.IsOnGround)
			{
				// On the ground, gear up drags ten times harder than gear down.
				if (!FM.IsLandingGearDown)
				{
					SelfRigidbody.drag = 2.0f;
				}
				else
				{
					SelfRigidbody.drag = 0.2f;
				}
				
				SelfRigidbody.angularDrag = 0.0f;
			}
			else if (FM.IsLandingGearDown && PlaneSpeed >= 0)
			{
				SelfRigidbody.drag = 0.2f;
				SelfRigidbody.angularDrag = 0.0f;
			}
			else
			{
				SelfRigidbody.drag = 0;
				SelfRigidbody.angularDrag = 0;
			}
		}
	}
	
	private void CalculateSpeed()
	{
		// Reads velocity in local space, so z is speed along the nose.
		var TempSpeedCheck = SelfRigidbody.transform.InverseTransformDirection(SelfRigidbody.velocity);
		PlaneSpeed = Mathf.Clamp(TempSpeedCheck.z, float.MinValue, float.MaxValue);
		
		if (LeftTrail != null && RightTrail != null)
		{
			var SpeedPercent = PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed;
			// Trail alpha is the speed fraction minus 0.4, clamped to 0..0.5; for example, 70%
			// speed gives 0.3. It is set on the shared TrailMaterial, and only when both trails
			// are assigned.
			TrailMaterial.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp(SpeedPercent - 0.4f, 0.0f, 0.5f)));
		}
	}
	
	private void CalculateAltitude()
	{
		// Must run before FallingSpeed is derived, since it reads the previous FixedAltitude.
		FM.PrevFixedAltitude = FM.FixedAltitude;
		FM.FixedAltitude = SelfRigidbody.transform.position.y;
		FallingSpeed = (FM.PrevFixedAltitude - FM.FixedAltitude);
		
		if (FallingSpeed < 0)
		{
			FallingSpeed = 0;
		}
		
		// PrevAltitude is a smoothed trail of Altitude, approaching it with a factor of
		// 5×deltaTime.
		FM.PrevAltitude = Mathf.Lerp(FM.PrevAltitude, FM.Altitude, 5 * Time.deltaTime);
		FM.Altitude = 0;
		FM.IsOverWater = false;
		int NumRays = 0;
		
		// Height above ground comes from a ray straight down from the first wheel, or from the
		// first alternative transform. Water hits only set IsOverWater. With neither list set,
		// Altitude stays 0.
		if (WheelMeshColliders.Count > 0 || AlternativeColliderTransforms.Count > 0)
		{
			if (WheelMeshColliders.Count > 0)
			{
				for (int i = 0; i < WheelMeshColliders.Count; i++)
				{
					if (Physics.Raycast(WheelMeshColliders[i].transform.position, Vector3.down, out GroundHit, FM.PlaneSettings.MaxLimitAltitude, FM.GroundLayerMask))
					{
						if (GroundHit.collider.tag == "Water")
						{
							FM.IsOverWater = true;
						}
						else
						{
							FM.Altitude += GroundHit.distance;
							NumRays++;
						}
					}
					
					break;
				}
			}
			else
			{
				for (int i = 0; i < AlternativeColliderTransforms.Count; i++)
				{
					if (Physics.Raycast(AlternativeColliderTransforms[i].position, Vector3.down, out GroundHit, FM.PlaneSettings.MaxLimitAltitude, FM.GroundLayerMask))
					{
						if (GroundHit.collider.tag == "Water")
						{
							FM.IsOverWater = true;
						}
						else
						{
							FM.Altitude += GroundHit.distance;
							NumRays++;
						}
					}
					
					break;
				}
			}
			
			if (NumRays > 0)
			{
				// Grounded reads 0; otherwise the average hit distance minus 0.05, never below 0.
				FM.Altitude = Mathf.Clamp(FM.IsOnGround ? 0 : FM.Altitude / NumRays - 0.05f, 0, int.MaxValue);
			}
			else
			{
				// With no ground hit, world height is used instead. Only this fallback can go
				// below zero, so the crash below fires when the plane is more than 10 units under
				// world zero.
				FM.Altitude = FM.FixedAltitude;
			}
			
			if (FM.Altitude < -10.00f)
			{
				FM.OnCrashed(FlightManager.CrashTypes.Other);
			}
			
			if (FM.Altitude <= 50.0f)
			{
				CameraFollow.Instance.SetNearClipRange(0.0f, false);
			}
			else
			{
				// Near clip is 10% of altitude above 50 units; for example, an altitude of 200
				// gives 20.
				CameraFollow.Instance.SetNearClipRange(FM.Altitude * 0.1f, false);
			}
		}
		
		// Latched once the plane is airborne at 30 units or more, and not cleared here.
		if (!FM.HasLeftGround && FM.GetPublicAltitude() >= 30.0f && !FM.IsOnGround)
		{
			FM.HasLeftGround = true;
		}
	}
	
	private void CalculateUpLift()
	{
		if (FM.IsControllable)
		{
			// Lift is the weight scaled by InverseLerp(0, UpliftFactor, speed fraction). For
			// example, with UpliftFactor 0.4 and speed fraction 0.2, lift is half the weight; at
			// or above the factor it equals the weight.
			float Uplift = Mathf.InverseLerp(0.0f, FM.GetActivePlaneConfig().UpliftFactor, PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed) * Mathf.Abs(Physics.gravity.y * SelfPlanePartHandler.TotalRigidbodyMass);
			
			if (Uplift > Mathf.Abs(Physics.gravity.y * SelfPlanePartHandler.TotalRigidbodyMass))
			{
				Uplift = Mathf.Abs(Physics.gravity.y * SelfPlanePartHandler.TotalRigidbodyMass);
			}
			
			if (FM.HasMadeValidLandingTouchDown)
			{
				// After a valid touchdown, or when slow above 6000 units, lift becomes a
				// full-weight downward force.
				Uplift = -1 * Mathf.Abs(Physics.gravity.y * SelfPlanePartHandler.TotalRigidbodyMass);
			}
			
			if ((PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed) < 0.3f && FM.GetPublicAltitude() > 6000.0f)
			{
				Uplift = -1 * Mathf.Abs(Physics.gravity.y * SelfPlanePartHandler.TotalRigidbodyMass);
			}
			
			// Extra downward force grows with FallingSpeed and with slowness, vanishing at one
			// third of max speed and capped at 150000. For example, a speed fraction of 0.1 gives
			// InverseLerp(1, 0, 0.3) = 0.7.
			var AntiGravityForce = Mathf.Clamp(FallingSpeed * Mathf.Abs(Physics.gravity.y * SelfPlanePartHandler.TotalRigidbodyMass) * Mathf.InverseLerp(1.0f, 0.0f, Mathf.Clamp((PlaneSpeed / FM.GetActivePlaneConfig().MaxSpeed) * 3.0f, 0.0f, 1.0f)) * 10.0f, 0.0f, 150000.0f);
			
			if (FM.IsDrivingGearForward)
			{
				// Lift and the extra downward force are applied only in the forward gear.
				SelfRigidbody.AddForce((Vector3.down * AntiGravityForce) + (Vector3.up * Uplift), ForceMode.Force);
			}
		}
	}
	
	/// <summary>
	/// Sets the pose, casts 50 units down from every wheel and alternative transform, and lowers
	/// the root to the lowest ground point found (plus the wheel's half-height for wheels). With no
	/// hit, Position is kept as given.
	/// </summary>
	public void SetPlanePosition(Vector3 Position, Quaternion Rotation)
	{
		transform.position = Position;
		transform.rotation = Rotation;
		
		RaycastHit Hit;
		float NearestGround = float.MaxValue;
		
		for (int i = 0; i < WheelMeshColliders.Count; i++)
		{
			if (Physics.Raycast(WheelMeshColliders[i].transform.position, Vector3.down, out Hit, 50, FM.GroundLayerMask))
			{
				float Current = Hit.point.y + WheelMeshColliders[i].bounds.extents.y;
				
				if (Current < NearestGround)
				{
					NearestGround = Current;
				}
			}
		}
		
		for (int i = 0; i < AlternativeColliderTransforms.Count; i++)
		{
			if (Physics.Raycast(AlternativeColliderTransforms[i].position, Vector3.down, out Hit, 50, FM.GroundLayerMask))
			{
				float Current = Hit.point.y;
				
				if (Current < NearestGround)
				{
					NearestGround = Current;
				}
			}
		}
		
		if (NearestGround < float.MaxValue)
		{
			transform.position = new Vector3(Position.x, NearestGround, Position.z);
		}
	}
	
	public void OnCollisionEnter(UnityEngine.Collision CollisionData)
	{
		// Solid collisions pass their first contact point and impulse; trigger callbacks below
		// pass neither.
		PlaneCollisionEnter(CollisionData.gameObject, CollisionData.contacts[0].point, CollisionData.impulse);
	}
	
	public void OnCollisionExit(UnityEngine.Collision CollisionData)
	{
		PlaneCollisionExit(CollisionData.gameObject);
	}
	
	public void OnCollisionStay(UnityEngine.Collision CollisionData)
	{
		PlaneCollisionStay(CollisionData.gameObject);
	}
	
	public void OnTriggerEnter(Collider CollisionData)
	{
		PlaneCollisionEnter(CollisionData.gameObject);
	}
	
	public void OnTriggerExit(Collider CollisionData)
	{
		PlaneCollisionExit(CollisionData.gameObject);
	}
	
	public void OnTriggerStay(Collider CollisionData)
	{
		PlaneCollisionStay(CollisionData.gameObject);
	}
	
	/// <summary>
	/// Sea planes on water collect an amount scaled by the number of wheel slots and by deltaTime.
	/// </summary>
	public void WheelCollisionStay(GameObject CollisionObj)
	{
		if (!FM.IsControllable)
		{
			return;
		}
		
		switch (CollisionObj.tag)
		{
			case "Water":
			{
				if (PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].IsSeaPlane)
				{
					WaterSprayerManager.Instance.CollectWater(WheelCollisions.Count * Time.deltaTime);
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// A non-sea plane whose wheel touches water crashes at once and spawns a splash at the closest
	/// point; unlike stay, this has no controllable check.
	/// </summary>
	public void WheelCollisionEnter(GameObject CollisionObj)
	{
		switch (CollisionObj.tag)
		{
			case "Water":
			{
				if (!PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].IsSeaPlane)
				{
					FM.OnCrashed(FlightManager.CrashTypes.Water);
					FM.ActiveSplashEffects.Add(Instantiate(FM.SplashEffect, CollisionObj.GetComponent<Collider>().ClosestPointOnBounds(SelfRigidbody.transform.position), Quaternion.Euler(new Vector3(-90, 0, 0))));
				}
				
				break;
			}
		}
	}
	
	public void WheelCollisionExit(GameObject CollisionObj)
	{
		if (!FM.IsControllable)
		{
			return;
		}
	}
	
	/// <summary>
	/// Linear search by tag; the first matching entry wins.
	/// </summary>
	private bool GetPartActiveCollision(string CollisionObjTag, List<CollisionTagData> DataList)
	{
		for (int i = 0; i < DataList.Count; i++)
		{
			if (CollisionObjTag == DataList[i].TagName)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private int GetPartActiveCollisionCount(string CollisionObjTag, List<CollisionTagData> DataList)
	{
		for (int i = 0; i < DataList.Count; i++)
		{
			if (CollisionObjTag == DataList[i].TagName)
			{
				return DataList[i].TotalActive;
			}
		}
		
		return 0;
	}
	
	private void PartActiveCollisionCountChange(string CollisionObjTag, int Amount, List<CollisionTagData> DataList)
	{
		for (int i = 0; i < DataList.Count; i++)
		{
			if (CollisionObjTag == DataList[i].TagName)
			{
				DataList[i].TotalActive += Amount;
				break;
			}
		}
	}
	
	public void PartActiveCollisionRemove(string CollisionObjTag, List<CollisionTagData> DataList)
	{
		for (int i = 0; i < DataList.Count; i++)
		{
			if (CollisionObjTag == DataList[i].TagName)
			{
				DataList.RemoveAt(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Only the first part touching a tag is forwarded. For example, two parts entering Water make
	/// the count 2; the exits bring it back to 0, and only then is PlaneCollisionExit called.
	/// </summary>
	public void PlanePartCollisionEnter(GameObject CollisionObj, Vector3 ImpactPoint = default(Vector3), Vector3 Impulse = default(Vector3), bool WeakPart = false)
	{
		if (!GetPartActiveCollision(CollisionObj.tag, PartCollisions))
		{
			PartCollisions.Add(new CollisionTagData(CollisionObj.tag, 1));
			PlaneCollisionEnter(CollisionObj, ImpactPoint, Impulse, WeakPart);
		}
		else
		{
			PartActiveCollisionCountChange(CollisionObj.tag, 1, PartCollisions);
		}
	}
	
	public void PlanePartCollisionExit(GameObject CollisionObj, bool WeakPart = false)
	{
		// An exit with no recorded enter only logs a warning.
		if (GetPartActiveCollision(CollisionObj.tag, PartCollisions))
		{
			PartActiveCollisionCountChange(CollisionObj.tag, -1, PartCollisions);
			
			if (GetPartActiveCollisionCount(CollisionObj.tag, PartCollisions) <= 0)
			{
				PartActiveCollisionRemove(CollisionObj.tag, PartCollisions);
				PlaneCollisionExit(CollisionObj, WeakPart);
			}
		}
		else
		{
			Debug.LogWarning("PlanePartCollisionExit called without entering first!");
		}
	}
	
	public void PlanePartCollisionStay(GameObject CollisionObj, bool WeakPart = false)
	{
		// Forwarded only once per tag until Update clears the stay list.
		if (!GetPartActiveCollision(CollisionObj.tag, PartCollisionsStay))
		{
			PartCollisionsStay.Add(new CollisionTagData(CollisionObj.tag, 1));
			PlaneCollisionStay(CollisionObj, WeakPart);
		}
	}
	
	public void PlaneCollisionStay(GameObject CollisionObj, bool WeakPart = false)
	{
		// Skips stays before FM exists or while uncontrollable.
		if (!FM || !FM.IsControllable)
		{
			return;
		}
		
		switch (CollisionObj.tag)
		{
			case "Water":
			{
				if (PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].IsSeaPlane)
				{
					WaterSprayerManager.Instance.CollectWater(WheelCollisions.Count * Time.deltaTime);
				}
				
				break;
			}
		}
	}

	public void PlaneCollisionEnter(GameObject CollisionObj, Vector3 ImpactPoint = default(Vector3), Vector3 Impulse = default(Vector3), bool WeakPart = false)
	{
		if (!FM)
		{
			FM = FlightManager.Instance;
		}
		
		switch (CollisionObj.tag)
		{
			case "Waypoint":
			{
				if (FM.IsControllable)
				{
					FM.LoadedLevelPrefab.WaypointHit(CollisionObj.GetComponent<WaypointHandler>());
				}
				
				break;
			}
			case "Collectable":
			{
				
				var CollectableType = CollisionObj.GetComponent<CollectableHandler>().Type;
				
				switch (CollectableType)
				{
					case CollectableHandler.CollectableType.Star:
					{
						// The bonus star can be collected only once per level flag; the object is
						// hidden and marker 0 is disabled.
						if (FlightManager.Instance.BonusStarCollected || !FM.IsControllable)
						{
							return;
						}
						
						SoundManager.Instance.PlaySound(SoundManager.SoundList.StarCollected);
						FlightManager.Instance.BonusStarCollected = true;
						CollisionObj.SetActive(false);
						MessagePopupHandler.Instance.SetValues("Bonus Stars", "[c][FF8800]all missions have bonus stars.[-][/c]\nCollect them and you'll earn an extra star at the end of the flight! (Allowing you to earn up to 3 stars!)", "Tap to continue!", true);
						MessageLogManager.Instance.AddMessage("Bonus star collected!", MessageLogManager.MessageType.Success);
						MinimapManager.Instance.SetMarkerState(MinimapManager.MarkerType.Collectable, MinimapManager.MarkerStates.Disabled, 0);
						break;
					}
					case CollectableHandler.CollectableType.Ring:
					{
						if (!FM.IsControllable)
						{
							return;
						}
						
						// Touching a starting ring clears all starting rings instead of hiding
						// just this one.
						if (CollisionObj.GetComponent<CollectableHandler>().IsStartingRing)
						{
							LevelManager.Instance.CleanupStartingRings();
						}
						else
						{
							CollisionObj.SetActive(false);
						}
						
						// Drops this ring tag's part-collision count; at zero the entry is
						// removed, so a later ring contact through PlanePartCollisionEnter is
						// forwarded again.
						PlanePartCollisionExit(CollisionObj, WeakPart);
						SoundManager.Instance.PlaySound(SoundManager.SoundList.StarCollected);
						// The lifetime ring count is saved immediately; milestone popups and
						// analytics events fire only at exactly 1, 25, 50, 75 and 100.
						SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected++;
						SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
						
						if (SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected == 1)
						{
							RingPopupHandler.Instance.ShowRingPopup(true);
							MessagePopupHandler.Instance.SetValues("Collectable Rings!", "There's [c][FF8800]100 rings[-][/c] hidden around the world, can you collect them all?", "Tap to view progress!", false);
							
							GoogleAnalytics.Instance.LogEvent("Ring Collection Milestones", "First ring collected", "CLIENT_ID", 0);
						}
						else if (SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected == 25)
						{
							RingPopupHandler.Instance.ShowRingPopup(true);
							MessagePopupHandler.Instance.SetValues("25 Rings Collected!", "You've collected [c][FF8800]25 rings[-][/c] keep exploring and collect them all!", "Tap to view progress!", false);
							
							GoogleAnalytics.Instance.LogEvent("Ring Collection Milestones", "25 rings collected", "CLIENT_ID", 0);
						}
						else if (SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected == 50)
						{
							RingPopupHandler.Instance.ShowRingPopup(true);
							MessagePopupHandler.Instance.SetValues("50 Rings Collected!", "You've collected [c][FF8800]50 rings[-][/c] you're half way there to collecting them all!", "Tap to continue!", false);
							
							GoogleAnalytics.Instance.LogEvent("Ring Collection Milestones", "50 rings collected", "CLIENT_ID", 0);
						}
						else if (SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected == 75)
						{
							RingPopupHandler.Instance.ShowRingPopup(true);
							MessagePopupHandler.Instance.SetValues("75 Rings Collected!", "You've collected [c][FF8800]75 rings[-][/c] and you've almost collected them all!", "Tap to continue!", false);
							
							GoogleAnalytics.Instance.LogEvent("Ring Collection Milestones", "75 rings collected", "CLIENT_ID", 0);
						}
						else if (SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected == 100)
						{
							RingPopupHandler.Instance.ShowRingPopup(true);
							MessagePopupHandler.Instance.SetValues("100 Rings Collected!", "Congratulations! You've collected all collectable rings!", "Tap to continue!", false);
							
							GoogleAnalytics.Instance.LogEvent("Ring Collection Milestones", "100 rings collected", "CLIENT_ID", 0);
						}
						
						int RingID = CollisionObj.GetComponent<CollectableHandler>().RingID;
						MinimapManager.Instance.SetMarkerState(MinimapManager.MarkerType.Collectable, MinimapManager.MarkerStates.Disabled, RingID);
						MessageLogManager.Instance.AddMessage("Ring collected! (" + SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected + " / 100)", MessageLogManager.MessageType.Success, true);
						break;
					}
				}
				
				break;
			}
			case "Ground":
			{
				break;
			}
			case "Water":
			{
				if (!PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].IsSeaPlane)
				{
					// The splash is spawned only if OnCrashed left the plane crashed. An impact
					// point equal to the zero vector counts as missing, so the closest bounds
					// point is used instead.
					FM.OnCrashed(FlightManager.CrashTypes.Water);
					
					if (FM.IsCrashed)
					{
						if (ImpactPoint != default(Vector3))
						{
							FM.ActiveSplashEffects.Add(Instantiate(FM.SplashEffect, ImpactPoint, Quaternion.Euler(new Vector3(-90, 0, 0))));
						}
						else
						{
							FM.ActiveSplashEffects.Add(Instantiate(FM.SplashEffect, CollisionObj.GetComponent<Collider>().ClosestPointOnBounds(SelfRigidbody.transform.position), Quaternion.Euler(new Vector3(-90, 0, 0))));
						}
					}
				}
				
				break;
			}
		}
	}
	
	public void PlaneCollisionExit(GameObject CollisionObj, bool WeakPart = false)
	{
		if (!FM || !FM.IsControllable)
		{
			return;
		}
		
		switch (CollisionObj.tag)
		{
			case "Waypoint":
			{
				break;
			}
		}
	}
	
	public float GetRollDegrees()
	{
		// Both angles go through FM.GetFixedDegrees; roll reads local Euler z and pitch reads
		// local Euler x.
		return FM.GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.z);
	}
	
	public float GetPitchDegrees()
	{
		return FM.GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.x);
	}
}
