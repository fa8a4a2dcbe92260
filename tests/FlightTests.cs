// Flight jobs 11-19 played through the start's commands, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own Play and ends it through using. The helpers below read the managers'
/// static Instance singletons, so they always see the game the current Play has loaded.
/// </summary>
public class FlightTests
{
	static FlightManager FM => FlightManager.Instance;
	/// <summary>
	/// The property is evaluated on every access. After a retry, a respawn or a change of plane it
	/// therefore returns the handler of the plane that is current at that moment, not one captured
	/// earlier.
	/// </summary>
	static FlightHandler FH => FM.FlightHandlerList[PlaneManager.Instance.CurrentPlane];

	// A fresh game on the runway: Play, joystick chosen, engine on, full throttle, then the given commands
	static Play Fly(string Then = "")
	{
		Play P = new Play();
		// The engine is switched on before the throttle moves, because Job13 shows that moving the
		// throttle with the engine off only brings a warning. The 2.5 s wait covers the loading
		// screen, which Job11 still sees at 0.5 s. The commands in Then are added after a newline
		// and run in the same script, and the caller disposes the returned Play.
		P.Run("click IntroPlay\nwait 2.5\nclick SetButtonControls\nclick EngineToggle\nslider MiddleThrottle 1\n" + Then);
		return P;
	}

	// Off the ground and climbing: stick pulled back for 3 s
	static Play Airborne(string Then = "")
	{
		// Vertical -1 is back stick. Job14 finds a negative pitch label after this input, with the
		// plane off the ground.
		return Fly("axis Vertical -1\nwait 3\n" + Then);
	}

	[Fact]
	public void Job11_PlayLoadsLevelAndPlane_AsksForControlsFirst()
	{
		using (Play P = new Play())
		{
			// The 0.5 s wait stops inside the loading phase. The 2 s that follows brings the total
			// to the same 2.5 s that Fly waits.
			string Loading = P.Run("click IntroPlay\nwait 0.5\nprint");
			Assert.Contains("Screens: Loading", Loading);
			Assert.Contains("Cargo Plane", Loading);
			string Hud = P.Run("wait 2\nprint");
			Assert.Contains("Screens: Ingame, ControlSelection", Hud);
			Assert.Contains("Entering[-] Free Flight", Hud);
			Assert.Contains("Select your controls!", Hud);
			// The tutorial stays hidden while the control choice is open. Job12 sees it return
			// once tilt controls are chosen.
			Assert.DoesNotContain("TutorialHeading", Hud);
			Assert.True(Build.Find("MainMap").activeSelf && Build.Find("SpawnAirport").activeSelf);
			Assert.Equal(Color.yellow, Build.Get<Renderer>("SpawnAirportLight0").material.GetColor("_Color"));
			Assert.Equal(100, LevelManager.Instance.CollectableRings.Count);
			// The 100 rings account for 100 markers, so at least two more markers must exist.
			Assert.True(Build.Find("MinimapMarkers").transform.childCount >= 102);
			// After about 2.5 s of play, the remaining time must lie between 595 and 600 s.
			Assert.InRange(TimerManager.Instance.TimeRemaining, 595f, 600f);
			// Precision 0 compares the values rounded to whole units. The spawn point at z -900 is
			// the same spot that Job19 and the respawn rule expect after a retry.
			Assert.Equal(-900f, FH.SelfRigidbody.transform.position.z, 0);
		}
	}

	[Fact]
	public void Job12_TiltChosen_ShowsTiltHudResumesTutorial_AndTiltFromCalibratedPoseLifts()
	{
		// The seed runs before the game starts, so the device already rests at 0 -0.3 -0.95 when
		// tilt controls are chosen. Tilt is then measured from that pose.
		using (Play P = new Play(p => p.Run("tilt 0 -0.3 -0.95")))
		{
			P.Run("click IntroPlay\nwait 2.5\nclick SetTiltControls\nclick EngineToggle\nslider MiddleThrottle 1\nwait 3");
			string Hud = P.Screen();
			// The newline straight after Ingame proves that no other screen, such as
			// ControlSelection, is still listed.
			Assert.Contains("Screens: Ingame\n", Hud);
			Assert.Contains("TiltControlsLabel", Hud);
			Assert.False(Build.Find("JoystickControls").activeSelf);
			Assert.Contains("Let's see what you've got pilot!", Hud);
			// Held still at the calibrated pose, 3 s at full throttle is not enough to leave the
			// ground.
			Assert.True(FM.IsOnGround);
			// Tilting the device further back than the calibrated pose pitches the nose to
			// negative degrees, and the plane lifts off within 1 s.
			P.Run("tilt 0 -0.6 -0.8\nwait 1");
			Assert.False(FM.IsOnGround);
			Assert.True(FH.GetPitchDegrees() < -1f);
		}
	}

	[Fact]
	public void Job13_EngineOnOff_SoundPropellerExhaustLeverBars()
	{
		using (Play P = new Play())
		{
			// A press and release of the lever with the engine off only brings the warning.
			P.Run("click IntroPlay\nwait 2.5\nclick SetButtonControls\npress MiddleThrottle\nrelease MiddleThrottle");
			Assert.Contains("Engine must be started to increase throttle!", P.Screen());
			Transform Prop = Build.Find("CargoPlaneEnginePropeller").transform;
			ParticleSystem Exhaust = Build.Get<ParticleSystem>("CargoPlaneEngineExhaust");
			// The engine goes on and the lever goes to 0.6. Then 1.5 s passes so the sound,
			// propeller and exhaust can pick up.
			string On = P.Run("click EngineToggle\nslider MiddleThrottle 0.6\nwait 1.5\nprint");
			Assert.Contains("Engine started", On);
			Assert.Contains("EngineToggleState: ON", On);
			Assert.True(FH.EngineSource.isPlaying && FH.EngineSource.volume == 1f);
			Assert.NotEqual(Quaternion.identity, Prop.localRotation);
			Assert.True(Exhaust.emission.enabled && Exhaust.startLifetime > 0f);
			// On this plane the middle lever also drives the left bar. The bar's top anchor sits
			// at the lever value, 0.6 to three decimals.
			Assert.Equal(0.6f, Build.Get<UISprite>("LeftThrottleBar").topAnchor.relative, 3);
			string Off = P.Run("click EngineToggle\nwait 0.5\nprint");
			Assert.Contains("Engine stopped", Off);
			Assert.Contains("EngineToggleState: OFF", Off);
			// Half a second after the stop, the volume has fallen below 0.6 but need not be zero,
			// and exhaust emission has already stopped.
			Assert.True(FH.EngineSource.volume < 0.6f && !Exhaust.emission.enabled);
		}
	}

	[Fact]
	public void Job14_ThrottleAndStick_LiftOffClimbTurn_HudFollows()
	{
		using (Play P = Fly("wait 2"))
		{
			// Speed is sampled after 2 s of full-throttle roll, and the later climb must exceed
			// it.
			float Slow = FH.PlaneSpeed;
			// On the runway: altitude 0 above ground, and in brackets the body's height
			Assert.Matches(@"DistanceLabel: 0\.0FT \([1-9]", P.Screen());
			// One more second of roll, then 3 s of back stick to lift off, then 7 s of right stick
			// (Horizontal 1). That input gives the negative roll checked below.
			string Hud = P.Run("wait 1\naxis Vertical -1\nwait 3\naxis Horizontal 1\nwait 7\nprint");
			Assert.True(FH.PlaneSpeed > Slow && !FM.IsOnGround && FM.Altitude > 3f);
			Assert.NotEqual(Quaternion.identity, Build.Find("CargoPlaneTailWingFlapLeft").transform.localRotation);
			// Banked, but no further than MaxRoll, and turning: the compass strip left North (747)
			Assert.InRange(FH.GetRollDegrees(), -FM.GetActivePlaneConfig().MaxRoll, -1f);
			Assert.True(Build.Find("CompassStrip").transform.localPosition.x < 740f);
			Assert.DoesNotContain("GROUNDED", Hud);
			// The pattern needs at least two digits, so the speed must read 10 or more.
			Assert.Matches("SpeedometerLabel: [1-9][0-9]+\n", Hud);
			Assert.Contains("PitchAngleLabel: -", Hud);
			// Once airborne, the altimeter's first digit must be nonzero.
			Assert.Matches("AltimeterLabel: [1-9][0-9]* FT", Hud);
		}
	}

	[Fact]
	public void Job15_GearUpLow_LowAltitudeAlertWithSoundUntilGearDown()
	{
		// The gear goes up just after lift-off and the stick is released, so the plane stays low
		// with the gear up for 3.5 s.
		using (Play P = Airborne("click LandingGearToggle\naxis Vertical 0\nwait 3.5"))
		{
			AudioSource PullUp = Build.Get<AudioSource>("SoundPullUpWarn");
			Assert.Contains("Low Altitude! (Pull up or lower landing gear)", P.Screen());
			// The warning sound loops, so it keeps playing until something stops it.
			Assert.True(PullUp.isPlaying && PullUp.loop);
			// Lowering the gear alone, with no climb, silences the alert within 0.2 s.
			P.Run("click LandingGearToggle\nwait 0.2");
			Assert.False(PullUp.isPlaying);
		}
	}

	[Fact]
	public void Job16_DragCameraReverseDoubleSpeedCamerasLandingGear()
	{
		using (Play P = Fly("wait 0.5"))
		{
			Transform Cam = Build.Find("MainCamera").transform;
			float X = Cam.position.x;
			// A drag of 100 toward positive x must carry the camera more than 3 units toward
			// negative x.
			P.Run("drag CameraDragArea 100 0\nwait 0.5");
			Assert.True(Cam.position.x < X - 3f);
			// Both reverse and double speed are accepted while the plane is still on the runway.
			string Ground = P.Run("click ReverseToggle\nclick ToggleDoubleSpeed\nwait 0.2\nprint");
			Assert.Contains("Reverse gear set", Ground);
			Assert.Contains("ReverseToggleState: REVERSE", Ground);
			Assert.Contains("ToggleDoubleSpeedLabel: X2", Ground);
			Assert.Equal(2f, Time.timeScale);
			// The first click takes reverse off again. Three NextCamera presses from the main
			// camera reach the sky camera, and a fourth (checked below) returns to the main one.
			string Cams = P.Run("click ReverseToggle\nclick NextCamera\nclick NextCamera\nclick NextCamera\nwait 0.1\nprint");
			Assert.Contains("Switched to sky camera!", Cams);
			// The main camera is placed at the sky camera's exact position, not merely moved
			// toward it.
			Assert.Equal(Build.Find("CargoPlaneCameraSky").transform.position, Cam.position);
			Assert.Contains("Switched to main camera!", P.Run("click NextCamera\nprint"));
			Transform Gear = Build.Find("CargoPlaneLandingGearLeft").transform;
			Vector3 Down = Gear.localPosition;
			// The gear is raised only after 2 s of climbing, and 1.2 s is allowed for it to
			// travel.
			string Raised = P.Run("axis Vertical -1\nwait 2\nclick LandingGearToggle\nwait 1.2\nprint");
			Assert.Contains("Landing gear raised", Raised);
			Assert.Contains("LandingGearToggleState: RAISED", Raised);
			// Raised, the gear sits exactly one local unit above its lowered position.
			Assert.Equal(Down + Vector3.up, Gear.localPosition);
		}
	}

	[Fact]
	public void Job17_CargoDrop_LockedOnGround_WaitUntilLanded_CountsDown()
	{
		// ToggleSpecial is pressed during the runway roll, so the drop is refused.
		using (Play P = Fly("click ToggleSpecial\nwait 0.1"))
		{
			Assert.Contains("Must be off the ground to drop cargo!", P.Screen());
			// 6 s of back stick puts the plane well off the ground before the drop is tried again.
			string Wait = P.Run("axis Vertical -1\nwait 6\nclick ToggleSpecial\nwait 0.1\nprint");
			Assert.Contains("ToggleSpecialState: WAIT", Wait);
			Assert.Contains("Total Units: [55DDDD]2[-]", Wait);
			Assert.Contains("Weight: [55DDDD]3.00[-]", Wait);
			// The drop spawns exactly one cargo clone.
			Assert.Single(GameObject.AllObjects, o => o != null && o.name == "CargoJeep(Clone)");
			// A second press while that cargo is still falling is refused with a message.
			Assert.Contains("Wait for the previous cargo to hit the ground!", P.Run("click ToggleSpecial\nprint"));
			// 4 s later the button is back in its drop state. Its label spans two lines, DROP and
			// then CARGO.
			Assert.Contains("ToggleSpecialState: DROP\nCARGO", P.Run("wait 4\nprint"));
		}
	}

	[Fact]
	public void Job18_StrengthMultiplierLabel_HardLandingBreaksGearOff()
	{
		using (Play P = Airborne())
		{
			Assert.Contains("StrengthMultiplier: X1.5", P.Run("click RaisePlaneStrengthMultiplier\nprint"));
			Assert.Contains("StrengthMultiplier: X0.5", P.Run("click LowerPlaneStrengthMultiplier\nclick LowerPlaneStrengthMultiplier\nclick LowerPlaneStrengthMultiplier\nprint"));
			Transform Gear = Build.Find("CargoPlaneLandingGearFront").transform;
			// Pushed down onto the runway step by step; the last step is nudged to end 5 mm above it, inside the contact offset
			Collider GearBox = Gear.GetComponent<Collider>();
			// Fall is the drop of the gear's lowest point over the last frame that moved it.
			// NextFall is the guess for the frame after that.
			float Fall = 0f, NextFall = 0f;
			P.Run("axis Vertical 1");
			// At least three moving frames are measured, so Fall holds a real drop before the
			// guess is used. The loop goes on while the gear would still be more than 0.3 above y
			// 0 after the guessed drop.
			for (int Steps = 0; Steps < 3 || GearBox.bounds.min.y - NextFall > 0.3f;)
			{
				float Y = GearBox.bounds.min.y;
				P.Run("wait 0");
				// A zero wait may leave the plane where it was. Such calls are skipped here and
				// not counted as steps.
				if (GearBox.bounds.min.y == Y)
					continue;
				// This extrapolates at constant acceleration: the next drop exceeds this one by as
				// much as this one exceeded the last. For example, drops of 0.2 then 0.3 give
				// NextFall = 2 * 0.3 - 0.2 = 0.4.
				NextFall = 2f * (Y - GearBox.bounds.min.y) - Fall;
				Fall = Y - GearBox.bounds.min.y;
				Steps++;
			}
			// The whole body moves, not just the gear. For example, a lowest point of 0.9 with
			// NextFall 0.4 shifts it by 0.005 + 0.4 - 0.9 = -0.495, which leaves the lowest point
			// at 0.405.
			FH.SelfRigidbody.transform.position += Vector3.up * (0.005f + NextFall - GearBox.bounds.min.y);
			P.Run("wait 4");
			// The hard touchdown breaks off the front gear and unparents it, yet the plane is not
			// counted as crashed.
			Assert.True(FH.SelfPlanePartHandler.IsPartBroken(Gear.gameObject));
			Assert.Null(Gear.parent);
			Assert.False(FM.IsCrashed);
		}
	}

	[Fact]
	public void Job19_WaterCrash_FailScreenWithReasonAndTips_RetryFliesAgain()
	{
		// Double speed is on when the crash happens. The check below shows that the Fail screen
		// puts the time scale back to 1.
		using (Play P = Airborne("click ToggleDoubleSpeed"))
		{
			// The plane is placed 20 units up at z 7000, and the stick is then pushed forward into
			// the surface below.
			FH.SelfRigidbody.transform.position = new Vector3(0f, 20f, 7000f);
			string Fail = P.Run("axis Vertical 1\nwait 3\nprint");
			Assert.Contains("Screens: Ingame, Fail", Fail);
			Assert.Contains("FailReason: Crashed!", Fail);
			Assert.Contains("Crash Prevention Tips!", Fail);
			Assert.Contains("RespawnButtonLabel: Respawn", Fail);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(P.Logged("Level Failed"));
			// Back leaves the Fail screen up
			Assert.Contains("Screens: Ingame, Fail", P.Run("key Escape\nwait 1\nprint"));
			// Retry returns the plane to the spawn point at z -900 after the same 2.5 s as the
			// first start.
			string Again = P.Run("click RetryLevel\nwait 2.5\nprint");
			Assert.Contains("Screens: Ingame\n", Again);
			Assert.True(FM.IsControllable && !FM.IsCrashed);
			Assert.Equal(-900f, FH.SelfRigidbody.transform.position.z, 0);
			// Flown level into the mountain's side: the hit breaks the nose off and crashes
			P.Run("click EngineToggle\nslider MiddleThrottle 1\naxis Vertical -1\nwait 3\naxis Vertical 0\nwait 2");
			FH.SelfRigidbody.transform.position = new Vector3(0f, 240f, 15960f);
			Assert.Contains("FailReason: Crashed!", P.Run("wait 1\nprint"));
			Assert.True(FH.SelfPlanePartHandler.IsPartBroken(Build.Find("CargoPlaneBodyFront")));
		}
	}

	[Fact]
	public void Rule_TimeUp_FailsWithTimeReasonAndTips_NoRespawn()
	{
		using (Play P = Fly("wait 0.5"))
		{
			// With 0.2 s left, the 0.5 s wait runs the clock out.
			TimerManager.Instance.TimeRemaining = 0.2f;
			string Fail = P.Run("wait 0.5\nprint");
			Assert.Contains("FailReason: Ran out of time!", Fail);
			Assert.Contains("Time Management Tips!", Fail);
			// Unlike the crash in Job19, running out of time offers no respawn, and the plane
			// stays uncontrollable.
			Assert.DoesNotContain("RespawnButton", Fail);
			Assert.False(FM.IsControllable);
		}
	}

	[Fact]
	public void Rule_LeavingMap_CountdownOnOneLine_ThenFails()
	{
		using (Play P = Airborne())
		{
			// The time allowed outside the map is cut to 2 s so the test can wait it out.
			FM.NoFlyZoneTime = 2f;
			// x 42500 is far enough out to set off the leaving-map warning.
			FH.SelfRigidbody.transform.position = new Vector3(42500f, 300f, 0f);
			string Away = P.Run("wait 1.2\nprint");
			// The warning and its countdown share one line, and exactly one line holds the
			// warning.
			Assert.Single(Away.Split('\n'), l => l.Contains("You're leaving the map!"));
			// After 1.2 s of the 2 s, about 0.8 s is left, and the countdown reads 1.
			Assert.Contains("Failure in (1)", Away);
			string Fail = P.Run("wait 1\nprint");
			Assert.Contains("Screens: Ingame, Fail", Fail);
			// After 2.2 s in total the 2 s limit has passed. The screen gives the general Failed!
			// reason, while the log records OutOfBounds.
			Assert.Contains("FailReason: Failed!", Fail);
			Assert.True(P.Logged("OutOfBounds"));
		}
	}

	[Fact]
	public void Rule_StallNoseHighAndSlow_StopsEngineWithWarning()
	{
		// 3 s of lift-off plus 7 s more of back stick raise the nose high. The throttle is then
		// cut and 2.5 s passes.
		using (Play P = Airborne("wait 7\nslider MiddleThrottle 0\nwait 2.5"))
		{
			string Stall = P.Screen();
			Assert.Contains("Engine Stalled! Lower pitch and restart engine!", Stall);
			Assert.Contains("EngineToggleState: OFF", Stall);
			// The stall flag is set, and the SoundTooFast source plays along with it.
			Assert.True(FH.IsStalled && Build.Get<AudioSource>("SoundTooFast").isPlaying);
		}
	}

	[Fact]
	public void Rule_TerrainAhead_WarnsWithSound()
	{
		using (Play P = Airborne())
		{
			// The plane is placed 300 units up at z 15000, short of the z 15960 where Job19 hits
			// the mountain.
			FH.SelfRigidbody.transform.position = new Vector3(0f, 300f, 15000f);
			Assert.Contains("Terrain Collision Warning!", P.Run("wait 1.5\nprint"));
			Assert.True(Build.Get<AudioSource>("SoundTerrainWarn").isPlaying);
		}
	}

	[Fact]
	public void Rule_QuickRetryAfterCrashCountsNoExtraFail_UnfreezeClearsCrash()
	{
		using (Play P = Airborne())
		{
			// The plane is placed two units above the surface at z 7000, so it hits within 0.5 s.
			FH.SelfRigidbody.transform.position = new Vector3(0f, 2f, 7000f);
			P.Run("wait 0.5");
			Assert.True(FM.IsCrashed && Build.Find("RespawnButton").activeInHierarchy);
			Assert.Contains("Screens: Ingame\n", P.Run("click RespawnButton\nwait 2.5\nprint"));
			Assert.Equal(-900f, FH.SelfRigidbody.transform.position.z, 0);
			// The crash counts one fail, and the respawn adds none.
			Assert.Equal(1, LevelManager.Instance.TotalFailsThisSession);
			FH.SelfRigidbody.transform.position = new Vector3(0f, 2f, 7000f);
			// Unfreezing instead of respawning clears the crash in place, makes the body
			// non-kinematic and hides the respawn button.
			P.Run("wait 0.5\nclick UnFreezePlane");
			Assert.True(FM.IsControllable && !FM.IsCrashed && !FH.SelfRigidbody.isKinematic);
			Assert.False(Build.Find("RespawnButton").activeSelf);
		}
	}

	[Fact]
	public void Rule_ThrottleLock_BlocksLevers_SingleEngineUsesMiddleOnly()
	{
		using (Play P = Fly("slider MiddleThrottle 0.4"))
		{
			ThrottleStateHandler T = ThrottleStateHandler.Instance;
			// This plane has one engine. Both side levers' colliders are off, and only the middle
			// lever can be touched.
			Assert.False(Build.Get<BoxCollider2D>("LeftThrottle").enabled || Build.Get<BoxCollider2D>("RightThrottle").enabled);
			Assert.True(Build.Get<BoxCollider2D>("MiddleThrottle").enabled);
			T.SetThrottleLocked(true);
			// While locked, the middle collider is gone too, so the touch command finds nothing
			// and the throttle stays at 0.4.
			Assert.Contains("Nothing to touch named MiddleThrottle", P.Run("slider MiddleThrottle 0.9"));
			Assert.Equal(0.4f, T.GetThrottle(ThrottleStateHandler.ThrottleType.Middle), 3);
			T.SetThrottleLocked(false);
			P.Run("slider MiddleThrottle 0.9");
			// Once unlocked, the middle lever sets the right engine's throttle as well.
			Assert.Equal(0.9f, T.GetThrottle(ThrottleStateHandler.ThrottleType.Right), 3);
		}
	}

	[Fact]
	public void Rule_TwinEngineLevers_SplitAndRejoin_SeaplaneGearCannotRise()
	{
		using (Play P = new Play())
		{
			// From the brief, the second plane icon is picked and confirmed. That plane has two
			// throttle levers and gear that cannot rise, as the checks below show.
			P.Run("click BriefContinue\nwait 1\nclick PlaneSelectIconTemplate(Clone)#2\nclick RightPlaneSelectButton\nwait 2.5\nclick SetButtonControls");
			ThrottleStateHandler T = ThrottleStateHandler.Instance;
			// Moving only the left lever splits the pair: the joint flag drops, the middle lever
			// is disabled and the right throttle stays at 0.
			P.Run("slider LeftThrottle 0.5");
			Assert.False(T.IsThrottleJoint || Build.Get<BoxCollider2D>("MiddleThrottle").enabled);
			Assert.Equal(0f, T.GetThrottle(ThrottleStateHandler.ThrottleType.Right));
			// Released at 0.45, close to the left lever's 0.5, the right lever rejoins it and
			// takes the value 0.5.
			P.Run("slider RightThrottle 0.45\nrelease RightThrottle");
			Assert.True(T.IsThrottleJoint && Build.Get<BoxCollider2D>("MiddleThrottle").enabled);
			Assert.Equal(0.5f, T.GetThrottle(ThrottleStateHandler.ThrottleType.Right), 3);
			// Once the levers are joined again, the middle lever drives the left engine too.
			P.Run("slider MiddleThrottle 0.8");
			Assert.Equal(0.8f, T.GetThrottle(ThrottleStateHandler.ThrottleType.Left), 3);
			string Gear = P.Run("click LandingGearToggle\nwait 0.1\nprint");
			Assert.Contains("The landing gear of this plane cannot be raised!", Gear);
			Assert.Contains("LandingGearToggleState: LOWERED", Gear);
		}
	}

	[Fact]
	public void Rule_PartHits_WingBreaksOnlyAboveBreakForce_AndCrashes()
	{
		using (Play P = Airborne())
		{
			GameObject Wing = Build.Find("CargoPlaneWingLeft");
			Collider Ground = Build.Get<Collider>("Ground");
			// A hit is faked by sending OnCollisionEnter to the body with an upward impulse. Its
			// one contact names the wing as the body's own collider.
			System.Action<float> Hit = f => FH.SelfRigidbody.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = Ground, impulse = new Vector3(0f, f, 0f),
				contacts = new[] { new ContactPoint { thisCollider = Wing.GetComponent<Collider>(), otherCollider = Ground } } });
			// 9000 leaves the wing whole with no crash, while 11000 breaks it off, unparents it
			// and crashes the plane. The wing's limit therefore lies between the two.
			Hit(9000f);
			Assert.False(FH.SelfPlanePartHandler.IsPartBroken(Wing) || FM.IsCrashed);
			Hit(11000f);
			Assert.True(FH.SelfPlanePartHandler.IsPartBroken(Wing) && Wing.transform.parent == null);
			Assert.True(FM.IsCrashed);
			Assert.Contains("FailReason: Crashed!", P.Run("wait 0.2\nprint"));
		}
	}
}
