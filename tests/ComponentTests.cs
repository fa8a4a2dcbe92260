// Jobs 26-28: the remaining components in the scene, the public calls no flow reaches, the inventory example.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	// From the Intro into a flight with button controls, the tutorial waiting
	static void Fly(Play P)
	{
		P.Run("click IntroPlay\nwait 3\nclick SetButtonControls\nwait 1");
	}

	static Transform T(string Name)
	{
		return Build.Find(Name).transform;
	}

	// An active minimap marker of that colour (fires red, the landing zone faint white)
	static bool Marker(Color C)
	{
		Transform M = T("MinimapMarkers");
		// Only direct children that are active themselves count, and each such child must carry a
		// UISprite or the lookup throws.
		return Enumerable.Range(0, M.childCount).Select(M.GetChild).Any(c => c.gameObject.activeSelf && c.GetComponent<UISprite>().color == C);
	}

	[Fact]
	public void Job26_LoadingScene_PlaneWobblesAndPluginsOutliveIt()
	{
		using (var P = new Play())
		{
			// The plug-in objects are checked in the opening scene. The engine is then reset and
			// the loading scene loaded on its own, and after five steps the plane must have moved
			// off its local origin.
			Assert.NotNull(GameObject.Find("AdMob_Manager"));
			Assert.NotNull(GameObject.Find("GoogleAnalytics"));
			Engine.Reset();
			Engine.LoadScene("scene_loading");
			Transform Plane = T("LoadingPlane");
			Engine.Step(5);
			Assert.NotEqual(Vector3.zero, Plane.localPosition);
		}
	}

	[Fact]
	public void Job26_MenuScreens_BriefPaperBannerDebugTweenOptionsMarginPlaneSelect()
	{
		using (var P = new Play())
		{
			Assert.True(AdMob_Manager.Instance.BannerVisible);
			// 720 px at 320 dpi is 360 dp high, under 400 dp: the 32 dp banner, 16 units at twice the density
			Assert.Equal(-16, Build.Get<UIWidget>("BannerSpace").bottomAnchor.absolute);
			// The brief paper is dragged by (0, 10) before the help button is pressed. The
			// contents must then sit at a local y of 42.5, to two decimals, and the help page must
			// show in place of the mission page.
			P.Run("drag BriefPaper 0 10\nclick BriefHelpButton");
			Assert.Equal(42.5f, T("BriefPaperContents").localPosition.y, 2);
			Assert.True(Build.Find("BriefHelp").activeSelf && !Build.Find("BriefMission").activeSelf);
			// Return brings the mission page back. The debug tween panel is expected at y -200
			// after key Y and at 0 after key U, each given 0.6 to run.
			P.Run("click BriefReturnButton\nkey Y\nwait 0.6");
			Assert.True(Build.Find("BriefMission").activeSelf && !Build.Find("BriefHelp").activeSelf);
			Assert.Equal(-200f, T("DebugTweenPanel").localPosition.y, 1);
			P.Run("key U\nwait 0.6\nclick OptionsButton\nwait 0.5");
			Assert.Equal(0f, T("DebugTweenPanel").localPosition.y, 1);
			// Opening the options must leave the list's bottom anchor 10 units above its target
			// edge.
			Assert.Equal(10, Build.Get<UIWidget>("OptionsList").bottomAnchor.absolute);
			P.Run("click OptionsBack\nwait 0.5\nclick BriefContinue\nwait 4");
			// After continuing, the unlock lock must be hidden and the spinner scaled past 1.1.
			Assert.False(Build.Find("PlaneUnlockLock").activeSelf);
			Assert.True(T("PlaneUnlockSpinner").localScale.x > 1.1f);
			UIScrollBar Bar = Build.Get<UIScrollBar>("PlaneSelectScrollBar");
			float Swept = Bar.value;
			// The stub's UIScrollView.MoveRelative moves only the view and its clip offset, never
			// a scroll bar, so dragging the view must leave the bar at the value it already had,
			// which must lie between 0.5 and 0.999.
			P.Run("drag PlaneSelectScrollView 0 10\nwait 0.5");
			Assert.InRange(Swept, 0.5f, 0.999f);
			Assert.Equal(Swept, Bar.value);
		}
	}

	[Fact]
	public void Job26_CamerasAndWorld_FollowCopyCullAndRun()
	{
		using (var P = new Play())
		{
			// 3000 is Unity's Transparent render queue; the main camera must also cull the
			// Buildings layer beyond 2000 units.
			Assert.Equal(3000, Build.Find("Lake").GetComponent<Renderer>().sharedMaterial.renderQueue);
			Camera Main = Build.Get<Camera>("MainCamera");
			Assert.Equal(2000f, Main.layerCullDistances[LayerMask.NameToLayer("Buildings")]);
			Fly(P);
			Transform Cam = Main.transform;
			// Once the plane is flying, the overlay camera must sit and turn with the main camera
			// within 0.01, while the listener and the skybox camera are held to looser 0.5 limits.
			Assert.True(Vector3.Distance(Cam.position, T("OverlayCamera").position) < 0.01f);
			Assert.True(Quaternion.Angle(Cam.rotation, T("OverlayCamera").rotation) < 0.01f);
			Assert.True(Vector3.Distance(Cam.position, T("AudioListener").position) < 0.5f);
			Assert.True(Quaternion.Angle(Cam.rotation, T("SkyboxCamera").rotation) < 0.5f);
			Vector3 Probe = T("ReflectionProbe").localPosition;
			// The reflection probe must mirror the camera's local position in z: the same x and y
			// with z negated, within 0.5.
			Assert.True(Vector3.Distance(new Vector3(Cam.localPosition.x, Cam.localPosition.y, -Cam.localPosition.z), Probe) < 0.5f);
			Assert.True(Build.Get<AmIVisible>("ControlTower").IsVisible);
			// The ground crew pitches to face the plane
			Vector3 ToPlane = (FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position - T("GroundCrew").position).normalized;
			// Only the y components are compared, to three decimals, so the crew's pitch is
			// checked but not its yaw.
			Assert.Equal(ToPlane.y, T("GroundCrew").forward.y, 3);
			AudioSource Cabin = Build.Get<AudioSource>("CargoPlaneCabinSound");
			Assert.True(Cabin.isPlaying && Build.Get<PlayRandomSoundLoop>("CargoPlaneCabinSound").AudioLoops.Contains(Cabin.clip));
			// After 0.1, exactly one of the ten lights must be lit, and it must not be the first
			// light found lit before the wait.
			List<Renderer> Lights = Enumerable.Range(0, 10).Select(i => Build.Get<Renderer>("SpawnAirportLight" + i)).ToList();
			int Lit = Lights.FindIndex(r => r.enabled);
			P.Run("wait 0.1");
			Assert.Equal(1, Lights.Count(r => r.enabled));
			Assert.NotEqual(Lit, Lights.FindIndex(r => r.enabled));
			// Switching to dock point 1 must put the main camera at that point's local position
			// and leave CurActiveCam at 2.
			DockToCameraPoint.Instance.SwitchToDockPoint(1);
			Assert.Equal(T("CameraDockPoint1").localPosition, Cam.localPosition);
			Assert.Equal(2, DockToCameraPoint.Instance.CurActiveCam);
		}
	}

	[Fact]
	public void Job26_Debug_FpsAndMemoryLabelsInGame()
	{
		using (var P = new Play())
		{
			Fly(P);
			string Screen = P.Screen();
			Assert.Contains("DebugFPS: fps: 60", Screen);
			Assert.Contains("DebugInfo: TOTAL FREE: ", Screen);
			Assert.Contains("USED: ", Screen);
		}
	}

	[Fact]
	public void Job27_CompleteScreenCalls_ReviewKeepsBestRatingAndHints()
	{
		using (var P = new Play())
		{
			// The complete screen is opened by hand, without a flight.
			Build.Find("Ingame").SetActive(true);
			Build.Find("CompleteScreen").SetActive(true);
			BetterList<string> Feedback = new BetterList<string>();
			Feedback.Add("Smooth take off");
			// The two reviews carry the same feedback. The label shows the later 50%, while
			// PilotRating_0 keeps the higher 80; the -1 default makes a missing key fail.
			FlightReview.Instance.UpdateValues(Feedback, 0.8f);
			FlightReview.Instance.UpdateValues(Feedback, 0.5f);
			DisplayStarsUnlockedLabel.Instance.SetDisplayStarsUnlocked(2, 0.5f);
			Display5StarsHint.Instance.UpdateMessage(false, 2);
			string Screen = P.Screen();
			Assert.Contains("PilotRatingLabel: 50%", Screen);
			// In the UI library's label markup, [000000] opens a colour and [-] closes it.
			Assert.Contains("FeedbackLabel: [000000]- Smooth take off\n[-]", Screen);
			Assert.Equal(80, PlayerPrefs.GetInt("PilotRating_0", -1));
			// Two newly unlocked stars and a 0.5 score must read "(2 new!)", followed by the score
			// in [55FF33] markup.
			Assert.Contains("(2 new!) [55FF33](Score: 50%)", Screen);
			Assert.Contains("FiveStarsHint: Collect the bonus star during a 2 star flight", Screen);
		}
	}

	[Fact]
	public void Job27_FlightCalls_FiresInTurnThenLandingZoneSoundFadesAndMutesMessageLog()
	{
		using (var P = new Play())
		{
			Fly(P);
			// A Warning message must show in [FFC928] colour markup.
			MessageLogManager.Instance.AddMessage("Hello pilot", MessageLogManager.MessageType.Warning);
			Assert.Contains("[FFC928]Hello pilot[-]", P.Screen());
			// Putting out fire 0 must hide Fire0 and show the extinguished message, while red
			// markers for the remaining fires stay. After fires 1 and 2 are out, no red marker is
			// left, and the landing zone's faint white marker and the destination airport appear.
			FireManager.Instance.FirePutOut(0);
			P.Run("wait 0.2");
			Assert.False(Build.Find("Fire0").activeSelf);
			Assert.Contains("Fire extinguished!", P.Screen());
			Assert.True(Marker(Color.red));
			FireManager.Instance.FirePutOut(1);
			FireManager.Instance.FirePutOut(2);
			P.Run("wait 0.2");
			Assert.False(Marker(Color.red));
			Assert.True(Marker(new Color(1f, 1f, 1f, 0.8f)));
			Assert.True(Build.Find("DestinationAirport").activeSelf);
			SoundManager SM = SoundManager.Instance;
			// The rain fades in while the sound is temporarily muted. After a second, the rain
			// must play at a volume of 0.2 to 0.4, while the mixer's MasterVolume reads -80, the
			// mixer's lowest level.
			SM.FadeInAudio(SoundManager.SoundList.RainLoop, 1f, 1f, true);
			SM.TempMuteSound();
			P.Run("wait 1");
			AudioSource Rain = Build.Get<AudioSource>("SoundRainLoop");
			Assert.True(Rain.isPlaying);
			Assert.InRange(Rain.volume, 0.2f, 0.4f);
			float Volume;
			SM.MainAudioMixer.GetFloat("MasterVolume", out Volume);
			Assert.Equal(-80f, Volume);
			// After unmuting and fading out, and a further 1.2, MasterVolume must be back at 0 and
			// the rain stopped.
			SM.TempUnmuteSound();
			SM.FadeOutAudio(SoundManager.SoundList.RainLoop, true);
			P.Run("wait 1.2");
			SM.MainAudioMixer.GetFloat("MasterVolume", out Volume);
			Assert.Equal(0f, Volume);
			Assert.False(Rain.isPlaying);
		}
	}

	[Fact]
	public void Job28_Inventory_EquipAtStartRandomOnClickSlotsSwapAttachmentHoldsPrefab()
	{
		using (var P = new Play())
		{
			InvEquipment Eq = Build.Get<InvEquipment>("InvEquipment");
			UILabel Weapon = Build.Get<UILabel>("InvEquipSlotWeaponLabel");
			Transform Attach = T("InvAttachWeapon");
			// At start a sword and a shield are equipped, and the weapon attachment point holds a
			// clone of the sword prefab.
			Assert.EndsWith(" Sword", Weapon.text);
			Assert.EndsWith(" Shield", Build.Get<UILabel>("InvEquipSlotShieldLabel").text);
			Assert.Equal("InvSwordPrefab", Attach.GetChild(0).name.Replace("(Clone)", ""));
			InvBaseItem.Slot[] Slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body };
			InvGameItem[] Before = Slots.Select(Eq.GetItem).ToArray();
			P.Run("click EquipRandomItem");
			// Exactly one of the three watched slots must hold a different item after the random
			// equip.
			Assert.Single(Slots.Where((s, i) => Eq.GetItem(s) != Before[i]));
			// UIItemSlot.OnClick keeps the carried item in a static field shared by every slot, so
			// clicking the weapon slot lifts the sword and clicking storage slot 0 drops it there.
			// InvEquipment.Replace with null passes null to the weapon attachment points, after
			// which the test expects no child on them.
			P.Run("click InvEquipSlotWeapon\nclick InvStorageSlot0\nwait 0.1");
			Assert.Equal("", Weapon.text);
			Assert.EndsWith(" Sword", Build.Get<UILabel>("InvStorageSlot0Label").text);
			Assert.Equal(0, Attach.childCount);
			// The reverse clicks carry the sword back; Replace passes the item's attachment
			// prefab, and one child is expected again.
			P.Run("click InvStorageSlot0\nclick InvEquipSlotWeapon\nwait 0.1");
			Assert.EndsWith(" Sword", Weapon.text);
			Assert.Equal(1, Attach.childCount);
		}
	}
}
