// Jobs 20-25 (pause, help, quit, rings, tutorial, sky and weather, wipers, sprayer, lights, cockpit buttons) and the
// rules they rest on (tutorial stages, ring milestones, minimap marker ranges), played on the start's scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	// A flight started as a player starts it: Play, then a control mode
	static Play Fly(Action<Play> Seed = null, string Controls = "SetButtonControls")
	{
		// Seed runs before the game starts, for example to preset saved data. Unlike the
		// FlightTests helper, this one leaves the engine off and the throttle untouched.
		Play P = new Play(Seed);
		// The control mode is clicked after the 2.5 s load, and 0.2 s more lets it take effect.
		P.Run("click IntroPlay\nwait 2.5\nclick " + Controls + "\nwait 0.2");
		return P;
	}

	static Action<Play> Saved(string Analytics)
	{
		// The JSON is written into the saved analytics entry before the game starts, so the flight
		// begins as if that progress were already saved.
		return p => PlayerPrefs.SetString("SavedData_Analytics", Analytics);
	}

	static string Text(string Label)
	{
		return Build.Get<UILabel>(Label).text;
	}

	static Transform Body()
	{
		return FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform;
	}

	static GameObject Ring(int i)
	{
		return LevelManager.Instance.CollectableRings[i];
	}

	static List<UISprite> Markers(string Sprite)
	{
		// Only active markers with the given sprite count, so a marker that is a child but hidden
		// is left out.
		return Build.Find("MinimapMarkers").GetComponentsInChildren<UISprite>().Where(s => s.gameObject.activeInHierarchy && s.spriteName == Sprite).ToList();
	}

	static void Near(float Expected, float Actual)
	{
		// The check passes within 0.01 either way, and a failure shows both values.
		Assert.True(Mathf.Abs(Expected - Actual) < 0.01f, "expected " + Expected + ", was " + Actual);
	}

	// Which of Count lights is lit, each frame: it must move on one light at a time, round and round
	static void Cycles(Play P, int Frames, int Count, Func<int> Lit)
	{
		List<int> Seen = new List<int> { Lit() };
		for (int f = 0; f < Frames; f++)
		{
			P.Run("wait 0.01");
			// A value is recorded only when it differs from the last one, so Seen lists each light
			// in the order it was lit.
			if (Seen[Seen.Count - 1] != Lit()) Seen.Add(Lit());
		}
		// More than three entries means at least three changes of light were seen.
		Assert.True(Seen.Count > 3, "lit: " + string.Join(",", Seen));
		for (int i = 1; i < Seen.Count; i++)
			Assert.Equal((Seen[i - 1] + 1) % Count, Seen[i]);
	}

	[Fact]
	public void Job20_PauseAndResumeRecalibratesTilt()
	{
		using (Play P = Fly())
		{
			// The device is tilted to a new pose while the game is paused.
			P.Run("click PauseButton\nwait 0.4\ntilt 0.3 -0.5 -0.8");
			Assert.StartsWith("Screens: PauseScreen, Ingame", P.Screen());
			Assert.Equal(0f, Time.timeScale);
			// Resume takes the pose at that moment as the new zero, so the tilt read afterwards is
			// near 0 on both x and y.
			P.Run("click ResumeGame\nwait 0.4");
			Assert.StartsWith("Screens: Ingame\n", P.Screen());
			Assert.Equal(1f, Time.timeScale);
			Vector3 Tilt = AccelerometerManager.Instance.GetAngle(true);
			Near(0f, Tilt.x);
			Near(0f, Tilt.y);
		}
	}

	[Fact]
	public void Job20_GameHelpReplaysTheTutorial()
	{
		// The saved data says the intro tutorial was already seen, so the flight starts without
		// it.
		using (Play P = Fly(Saved("{\"HasSeenIntroTutorial\":true}")))
		{
			Assert.DoesNotContain("Let's see what you've got pilot!", P.Screen());
			Assert.False(Build.Find("TutorialDarkBackground").activeSelf);
			P.Run("click PauseButton\nwait 0.4\nclick GameHelp");
			Assert.Contains("QuestionTitle: Replay Tutorial?", P.Screen());
			P.Run("click QuestionPopupYes");
			Assert.Contains("QuestionTitle: Confirm Replay Tutorial?", P.Screen());
			// Replay is asked for twice. Only the second yes restarts it, and after 3 s the flight
			// shows the tutorial's first message again.
			P.Run("click QuestionPopupYes\nwait 3");
			string Screen = P.Screen();
			Assert.StartsWith("Screens: Ingame\n", Screen);
			Assert.Contains("Let's see what you've got pilot!", Screen);
		}
	}

	[Fact]
	public void Job20_QuitToMenuAsksShowsRingsPlaysMusicAndCleansUp()
	{
		using (Play P = Fly())
		{
			AudioSource Music = Build.Get<AudioSource>("SoundMenuMusic");
			// The play count is taken before quitting, so a fresh start of the menu music can be
			// told from one already running.
			int Plays = Music.PlayCount;
			GameObject FirstRing = Ring(0);
			P.Run("click PauseButton\nwait 0.4\nclick QuitLevelToMenu");
			Assert.Contains("QuestionTitle: Quit to menu?", P.Screen());
			P.Run("click QuestionPopupYes\nwait 1");
			string Screen = P.Screen();
			Assert.StartsWith("Screens: Intro\n", Screen);
			// Quitting opens the ring popup with the total; none was collected, so it reads 0 of
			// 100.
			Assert.Contains("RingPopupTotal: :ring: [FFFFFF]0 / 100[-]", Screen);
			Assert.True(Music.isPlaying && Music.PlayCount > Plays && Music.volume == 1f);
			Assert.Equal(LevelManager.PlayerLevelStates.Menu, LevelManager.Instance.ActiveLevelState);
			Assert.False(Build.Find("MainMap").activeSelf);
			// The ring reference held from the flight compares equal to null once the level is
			// torn down, and every minimap marker is gone.
			Assert.True(FirstRing == null);
			Assert.Equal(0, Build.Find("MinimapMarkers").transform.childCount);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void Job20_CompleteScreenReturnsToMenu()
	{
		using (Play P = Fly())
		{
			// The complete screen as the end of a flight shows it
			Build.Find("CompleteScreen").SetActive(true);
			P.Run("click CompleteReturnToMenu\nwait 1");
			string Screen = P.Screen();
			Assert.StartsWith("Screens: Intro\n", Screen);
			Assert.Contains("RingPopupTotal:", Screen);
			// Leaving from the complete screen skips any rating screen.
			Assert.DoesNotContain("PilotRatingTitle", Screen);
			Assert.Equal(LevelManager.PlayerLevelStates.Menu, LevelManager.Instance.ActiveLevelState);
			Assert.False(Build.Find("MainMap").activeSelf);
		}
	}

	[Fact]
	public void Job21_FlyingThroughARingCountsSavesAndDisablesItsMarker()
	{
		using (Play P = Fly(Saved("{\"TotalRingsCollected\":24}")))
		{
			// Only the rings not yet collected are placed
			Assert.Equal(76, LevelManager.Instance.CollectableRings.Count);
			GameObject R = Ring(5);
			Assert.True(R.GetComponent<CollectableHandler>().Particles.activeSelf);
			// 50 units below the ring, its minimap marker shows but the ring is not yet collected.
			Body().position = R.transform.position + new Vector3(0f, -50f, 0f);
			P.Run("wait 0.2");
			Assert.Single(Markers("marker_goldring"));
			Body().position = R.transform.position;
			P.Run("wait 0.2");
			// Flying through the ring deactivates it and removes its marker, and the saved count
			// rises from 24 to 25 at once.
			Assert.False(R.activeSelf);
			Assert.Empty(Markers("marker_goldring"));
			Assert.Contains("\"TotalRingsCollected\":25", PlayerPrefs.GetString("SavedData_Analytics"));
			string Screen = P.Screen();
			Assert.Contains("Ring collected! (25 / 100)", Screen);
			Assert.Contains("MessageTitle: 25 Rings Collected!", Screen);
			Assert.Contains("RingPopupTotal: :ring: [FFFFFF]25 / 100[-]", Screen);
			// 25 brings up the milestone message and the ring popup, and the game pauses with time
			// scale 0.
			Assert.Equal(0f, Time.timeScale);
			// A count that is no milestone pops nothing up
			P.Run("click CloseRingPopup\nclick CloseMessagePopup");
			// Ring 6 brings the count to 26, which gets only the collected message.
			Body().position = Ring(6).transform.position;
			Screen = P.Run("wait 0.1\nprint");
			Assert.Contains("Ring collected! (26 / 100)", Screen);
			Assert.DoesNotContain("MessageTitle:", Screen);
			Assert.DoesNotContain("RingPopupTotal:", Screen);
		}
	}

	[Fact]
	public void Rule_RingsSpinAndShowParticlesOnlyAtHighQuality()
	{
		// Saved settings set QualityLevel 1. The ring's particles stay off, yet the ring still
		// turns within 0.2 s.
		using (Play P = Fly(p => PlayerPrefs.SetString("SavedData_Settings", "{\"QualityLevel\":1}")))
		{
			GameObject R = Ring(0);
			Assert.False(R.GetComponent<CollectableHandler>().Particles.activeSelf);
			Quaternion Before = R.transform.rotation;
			P.Run("wait 0.2");
			Assert.NotEqual(Before.eulerAngles.y, R.transform.rotation.eulerAngles.y);
		}
	}

	[Fact]
	public void Rule_MinimapShowsMarkersInZoomedRangeAndPinsWaypointToEdge()
	{
		using (Play P = Fly())
		{
			// The plane is placed 150 units to the side of ring 5 and 100 units below it.
			Body().position = Ring(5).transform.position + new Vector3(150f, -100f, 0f);
			P.Run("wait 0.2");
			// At the starting zoom, ring 5 is outside the minimap's range.
			Assert.Empty(Markers("marker_goldring"));
			P.Run("click MinimapZoomOut\nwait 0.2");
			// Zoomed out, the ring marker sits 100 units from the map centre. The off-screen
			// waypoint marker is held at 120, the edge.
			Near(100f, Assert.Single(Markers("marker_goldring")).transform.localPosition.magnitude);
			Near(120f, Assert.Single(Markers("marker_offscreen")).transform.localPosition.magnitude);
		}
	}

	[Fact]
	public void Job22_TutorialStagesInOrderWithTheirFocus()
	{
		using (Play P = Fly(null, "SetTiltControls"))
		{
			Assert.Contains("Let's see what you've got pilot!", P.Screen());
			Assert.True(Build.Find("TutorialDarkBackground").activeSelf);
			// Clicking the dark background moves the tutorial from its greeting to the engine
			// stage.
			P.Run("click TutorialDarkBackground\nwait 1");
			Assert.Contains("Start the engine!", P.Screen());
			Assert.Equal(Vector3.one, Build.Find("TutorialLightCircle").transform.localScale);
			P.Run("click EngineToggle\nwait 1.6");
			Assert.Contains("Increase throttle", P.Screen());
			// The throttle stage shows the hand pointer at full alpha.
			Assert.Equal(1f, Build.Get<UIWidget>("TutorialHandPointer").alpha);
			P.Run("slider MiddleThrottle 1\nwait 1.6");
			Assert.Contains("Tilt back your device!", P.Screen());
			// The tilt stage runs the multi-frame animation.
			Assert.True(Build.Get<UISpriteAnimation>("TutorialMultiFrame").enabled);
			// Joystick chosen in the options: its stage again, the hand near the end of its move at lift-off
			P.Run("click PauseButton\nwait 0.4\nclick PauseOptions\nclick OptionSetButtonControls\nclick OptionsBack\nclick ResumeGame\nwait 2.2");
			// Lifted off, then climbed
			Body().position += new Vector3(0f, 20f, 0f);
			P.Run("wait 1.5");
			Assert.Contains("Reach an altitude of 200FT", P.Screen());
			// 20 units up, the altitude stage shows the horizontal arrow and hides the hand.
			Assert.Equal(1f, Build.Get<UIWidget>("TutorialHorizontalArrow").alpha);
			Assert.Equal(0f, Build.Get<UIWidget>("TutorialHandPointer").alpha);
			// 200 more units pass the 200FT goal, and the stage moves on to the rings.
			Body().position += new Vector3(0f, 200f, 0f);
			P.Run("wait 1.5");
			Assert.Contains("Gold rings!", P.Screen());
		}
	}

	[Fact]
	public void Rule_TutorialStartsOverAfterQuit()
	{
		using (Play P = Fly())
		{
			P.Run("click TutorialDarkBackground\nwait 1");
			Assert.Contains("Start the engine!", P.Screen());
			// The plane quits to the menu, closes the ring popup the menu opens with, and plays
			// again. The 2.7 s covers the load, and the tutorial starts over from its greeting.
			P.Run("click PauseButton\nwait 0.4\nclick QuitLevelToMenu\nclick QuestionPopupYes\nwait 1\nclick CloseRingPopup\nclick IntroPlay\nwait 2.7");
			string Screen = P.Screen();
			Assert.Contains("Let's see what you've got pilot!", Screen);
			Assert.DoesNotContain("Start the engine!", Screen);
		}
	}

	[Fact]
	public void Job23_SkyTexturesAndLightingFollowTheTimeOfDay()
	{
		using (Play P = Fly())
		{
			SkyboxManager Sky = SkyboxManager.Instance;
			Material M = Sky.GetComponent<Renderer>().material;
			// The hour a flight starts at is random: set it, midday then night
			Sky.TimeOfDay = 12f;
			P.Run("wait 0.05");
			Sky.TimeOfDay = 23f;
			P.Run("wait 0.2");
			// At hour 23 the material shows Skybox_5 and blends toward Skybox_1, with the sun at
			// 0.6.
			Assert.Equal("Skyboxes/Skybox_5", M.GetTexture("_MainTex").name);
			Assert.Equal("Skyboxes/Skybox_1", M.GetTexture("_NextTex").name);
			Near(0.6f, Build.Get<Light>("Sun").intensity);
			Sky.TimeOfDay = 12f;
			P.Run("wait 0.2");
			// The clock keeps running: 0.2 s after being set to 12 it already reads more than 12.
			Assert.True(Sky.TimeOfDay > 12f);
			Assert.Equal("Skyboxes/Skybox_2", M.GetTexture("_MainTex").name);
			Assert.Equal("Skyboxes/Skybox_3", M.GetTexture("_NextTex").name);
			Near(1f, M.GetFloat("_Lighting"));
			Near(1f, Build.Get<Light>("Sun").intensity);
		}
	}

	[Fact]
	public void Job23_DebugThunderBringsRainAndSunnyStopsIt()
	{
		using (Play P = Fly())
		{
			// The debug weather buttons switch the rain particles and rain sound on and off
			// together.
			P.Run("click DebugThunder\nwait 0.1");
			Assert.Contains("Weather set to ThunderStorms", P.Screen());
			Assert.True(Build.Get<ParticleSystem>("RainWorld").emission.enabled);
			Assert.True(Build.Get<AudioSource>("SoundRainLoop").isPlaying);
			P.Run("click DebugSunny\nwait 0.1");
			Assert.Contains("Weather set to Sunny", P.Screen());
			Assert.False(Build.Get<ParticleSystem>("RainWorld").emission.enabled);
			Assert.False(Build.Get<AudioSource>("SoundRainLoop").isPlaying);
		}
	}

	[Fact]
	public void Job24_WipersTurnOnAndOff()
	{
		using (Play P = Fly())
		{
			Transform Wiper = Build.Find("CargoPlaneWiper").transform;
			// With the wipers on, the dial turns to 90 degrees, the wiper leaves its rest angle
			// and the windscreen sound has played.
			P.Run("click Wipers\nwait 0.3");
			Assert.Equal("ON", Text("WipersState"));
			Near(90f, Build.Find("WiperDial").transform.localEulerAngles.z);
			Assert.NotEqual(0f, Wiper.localEulerAngles.z);
			Assert.True(Build.Get<AudioSource>("SoundWindscreen").PlayCount > 0);
			// 1 s after switching off, the wiper is back at exactly 0 and the dial is at 0.
			P.Run("click Wipers\nwait 1");
			Assert.Equal("OFF", Text("WipersState"));
			Near(0f, Build.Find("WiperDial").transform.localEulerAngles.z);
			Assert.Equal(0f, Wiper.localEulerAngles.z);
		}
	}

	[Fact]
	public void Job24_SeaPlaneCollectsWaterOnTheLake()
	{
		using (Play P = new Play())
		{
			// This is the same plane choice as the twin-engine rule in FlightTests.
			P.Run("click BriefContinue\nwait 0.5\nclick PlaneSelectIconTemplate(Clone)#2\nclick RightPlaneSelectButton\nwait 2.5\nclick SetButtonControls");
			// A tank sprayed half empty
			WaterSprayerManager.Instance.WaterLevel = 0.5f;
			P.Run("wait 0.3");
			// On the runway the level holds at 0.5.
			Assert.Equal(0.5f, WaterSprayerManager.Instance.WaterLevel);
			// Moving the body 8900 along z from the spawn point puts it on the lake, and within
			// 0.3 s the tank rises past 0.6.
			Body().position += new Vector3(0f, 0f, 8900f);
			P.Run("wait 0.3");
			Assert.True(WaterSprayerManager.Instance.WaterLevel > 0.6f);
		}
	}

	[Fact]
	public void Job24_TowerAndRunwayLightsCycle()
	{
		using (Play P = Fly())
		{
			// Four tower flares and ten runway lights are fetched by name and index.
			List<ProFlare> Tower = Enumerable.Range(0, 4).Select(i => Build.Get<ProFlare>("TowerLight" + i)).ToList();
			List<Renderer> Runway = Enumerable.Range(0, 10).Select(i => Build.Get<Renderer>("SpawnAirportLight" + i)).ToList();
			Assert.Equal(Color.yellow, Runway[0].material.GetColor("_Color"));
			// The tower lights are watched for 60 frames, then the runway lights for 40 frames.
			Cycles(P, 60, 4, () => Tower.FindIndex(l => !l.DisabledPlayMode));
			Cycles(P, 40, 10, () => Runway.FindIndex(r => r.enabled));
			// After both runs, exactly one light of each set is lit.
			Assert.Single(Tower, l => !l.DisabledPlayMode);
			Assert.Single(Runway, r => r.enabled);
		}
	}

	[Fact]
	public void Job25_CockpitButtonsShowTheirStates()
	{
		using (Play P = Fly())
		{
			// These are the green and red backgrounds used for the toggle states.
			Color Green = new Color(0.168f, 0.741f, 0.168f), Red = new Color(0.7f, 0.168f, 0.168f);
			P.Run("wait 0.1");
			Assert.Equal("OFF", Text("EngineToggleState"));
			Assert.Equal(Red, Build.Get<UISprite>("EngineToggleStateBG").color);
			Assert.Equal("LOWERED", Text("LandingGearToggleState"));
			Assert.Equal(UIBasicSprite.Flip.Vertically, Build.Get<UISprite>("LandingGearToggleIcon").flip);
			// With the engine off on the runway, the special toggle is drawn at 0.4 alpha.
			Assert.Equal(0.4f, Build.Get<UIWidget>("ToggleSpecial").alpha);
			Assert.Equal("ON", Text("RadioState"));
			Assert.Equal("OPEN", Text("CargoDoorState"));
			P.Run("click EngineToggle\nclick ReverseToggle\nclick ToggleDoubleSpeed\nwait 0.1");
			Assert.Equal("ON", Text("EngineToggleState"));
			Assert.Equal(Green, Build.Get<UISprite>("EngineToggleStateBG").color);
			Assert.Equal("DarkButton2_press", Build.Get<UISprite>("EngineToggle").spriteName);
			Assert.Equal("REVERSE", Text("ReverseToggleState"));
			Assert.Equal("R", Text("ReverseToggleLabel"));
			// In reverse, the reverse toggle keeps its unpressed sprite, while the engine and
			// double-speed toggles show the pressed one.
			Assert.Equal("DarkButton2", Build.Get<UISprite>("ReverseToggle").spriteName);
			Assert.Equal("X2", Text("ToggleDoubleSpeedLabel"));
			Assert.Equal("DarkButton2_press", Build.Get<UISprite>("ToggleDoubleSpeed").spriteName);
		}
	}
}
