// Menus, popups, options, save data, HD map and plane selection (jobs 1-10), then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the menus through Play's typed commands and checks the printed screen, the log, the time
/// scale, the ad banner, the save data and the camera; each test gets a fresh game and save folder
/// from Play.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// The first printed line lists the open screens, e.g. "Screens: Intro, Options", so tests can
	/// compare the whole stack as one string.
	/// </summary>
	static string Screens(Play P)
	{
		return P.Screen().Split('\n')[0].Trim();
	}

	/// <summary>
	/// A toggle's state is read from its sprite name, which the tests expect to be "toggle_on" or
	/// "toggle_off".
	/// </summary>
	static string Sprite(string Name)
	{
		return Build.Get<UISprite>(Name).spriteName;
	}

	/// <summary>
	/// Reads an exposed mixer parameter; the tests expect -80 for a muted channel and 0 for the
	/// master channel while overall sound stays on.
	/// </summary>
	static float Mixer(string Name)
	{
		float Value;
		SoundManager.Instance.MainAudioMixer.GetFloat(Name, out Value);
		return Value;
	}

	/// <summary>
	/// The far clip plane shows which map and quality are in use: the tests expect 10000 at low
	/// quality or while the HD map downloads, and 50000 at high quality or once it is downloaded.
	/// </summary>
	static float FarClip()
	{
		return Build.Get<Camera>("MainCamera").farClipPlane;
	}

	// The download runs in the background: frames and short sleeps in turn until done
	static void Until(Play P, Func<bool> Done)
	{
		// At most 300 rounds of 0.05 game seconds plus 10 ms of real time, so about 15 game
		// seconds and at least 3 real seconds, give the background download time before the final
		// check fails the test.
		for (int i = 0; i < 300 && !Done(); i++)
		{
			P.Run("wait 0.05");
			Thread.Sleep(10);
		}
		Assert.True(Done());
	}

	// Serves one request on the HD map address: the first Pause bytes, then the rest once Gate is set
	static Thread Serve(int Status, int Length, int Pause, ManualResetEventSlim Gate)
	{
		HttpListener L = new HttpListener();
		// Only the port is taken from the HD map address, and the listener is on the loopback
		// host, so the game's request lands here whatever its path.
		L.Prefixes.Add("http://127.0.0.1:" + new Uri(Scenes.HDMapAddress).Port + "/");
		L.Start();
		// The thread answers exactly one request and then closes the listener.
		Thread T = new Thread(() =>
		{
			HttpListenerResponse R = L.GetContext().Response;
			R.StatusCode = Status;
			R.KeepAlive = false;
			// The declared length lets the game work out a percentage; with Serve(200, 1000, 460)
			// it sees 460 of 1000 bytes, shown as "(46%)".
			R.ContentLength64 = Length;
			R.OutputStream.Write(new byte[Pause], 0, Pause);
			// Flushing pushes the first bytes out before the wait, so the progress is visible
			// while the rest is held back.
			R.OutputStream.Flush();
			// The rest is sent once Gate is set, or after 20 seconds if it never is.
			Gate.Wait(20000);
			// Length must be at least Pause; Serve(404, 0, 0) writes no bytes here or above.
			R.OutputStream.Write(new byte[Length - Pause], 0, Length - Pause);
			R.Close();
			L.Close();
		});
		T.Start();
		return T;
	}

	[Fact]
	public void Job01_BootShowsLoadingProgressThenIntroWithMusicAndTopBar()
	{
		using (var P = new Play())
		{
			// Play has already booted once, so the engine is reset and the loading scene reloaded
			// to watch the boot from its start.
			Engine.Reset();
			Engine.LoadScene("scene_loading");
			UILabel Progress = Build.Get<UILabel>("LoadingProgress");
			HashSet<string> Seen = new HashSet<string>();
			// 120 samples, 0.01 seconds apart, collect each distinct label text so a passing
			// "Loading.. (n%)" value is caught.
			for (int i = 0; i < 120; i++) { P.Run("wait 0.01"); Seen.Add(Progress.text); }
			Assert.Contains(Seen, t => t.StartsWith("Loading.. (") && t.EndsWith("%)"));
			Assert.True(P.Logged("Analytics: session started") && P.Logged("AdMob: init"));
			string S = P.Screen();
			Assert.StartsWith("Screens: Intro\n", S);
			// A fresh save shows 0 stars and 0 of 100 rings.
			Assert.Contains("TotalStarsLabel: :star: [FFFFFF]0[-]", S);
			Assert.Contains("TotalRingsLabel: :ring: [FFFFFF]0 / 100[-]", S);
			Assert.True(Build.Get<AudioSource>("SoundMenuMusic").isPlaying);
		}
	}

	[Fact]
	public void Job02_BackOptionsEscapeAndBackscreenNoRateYes()
	{
		using (var P = new Play())
		{
			// Each "wait 1" lets the screen tween finish; requests made during a tween are queued,
			// as the first rule test shows.
			P.Run("click OptionsButton\nwait 1");
			Assert.Equal("Screens: Intro, Options", Screens(P));
			// Escape on Intro opens Backscreen, which stops time and hides the ad banner.
			P.Run("click OptionsBack\nwait 1\nkey Escape\nwait 1");
			Assert.Equal("Screens: Intro, Backscreen", Screens(P));
			Assert.Equal(0f, Time.timeScale);
			Assert.False(AdMob_Manager.Instance.BannerVisible);
			// Rate logs the store link with the bundle identifier; No then closes Backscreen and
			// restores time and the banner.
			P.Run("click BackscreenRate\nclick BackscreenNo\nwait 1");
			Assert.True(P.Logged("OpenURL: https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier));
			Assert.Equal("Screens: Intro", Screens(P));
			Assert.Equal(1f, Time.timeScale);
			Assert.True(AdMob_Manager.Instance.BannerVisible);
			// Yes on Backscreen asks the application to quit.
			P.Run("key Escape\nwait 1\nclick BackscreenYes");
			Assert.True(Application.QuitRequested);
		}
	}

	[Fact]
	public void Job03_MessageRingAndFeedbackPopupsAndLinks()
	{
		using (var P = new Play())
		{
			P.Run("click StarsTotalClicked");
			Assert.Contains("MessageTitle: Total stars earned!", P.Screen());
			P.Run("click CloseMessagePopup\nclick ExplainCashPerStar");
			Assert.Contains("MessageTitle: Cash per star earned!", P.Screen());
			// Opening the ring popup after closing the message leaves no message title on screen.
			P.Run("click CloseMessagePopup\nclick RingTotalClicked");
			string S = P.Screen();
			Assert.DoesNotContain("MessageTitle", S);
			Assert.Contains("RingPopupTotal: :ring: [FFFFFF]0 / 100[-]", S);
			P.Run("click CloseRingPopup\nclick GiveFeedback");
			Assert.DoesNotContain("RingPopupTotal", P.Screen());
			Assert.Contains("FeedbackText:", P.Screen());
			Assert.False(AdMob_Manager.Instance.BannerVisible);
			// The contact button opens a mail link, closing feedback brings the banner back, and
			// More Games opens the game manager's link.
			P.Run("click FeedbackContactButton\nclick CloseFeedbackPopup\nclick IntroMoreGames");
			Assert.True(AdMob_Manager.Instance.BannerVisible);
			Assert.True(P.Logged("OpenURL: mailto:admin%40studio.example"));
			Assert.True(P.Logged("OpenURL: " + GameManager.Instance.MoreGamesURL));
			// Pausing when asked has no caller in the menus
			FeedbackPopupHandler.Instance.ShowFeedbackPopup(true);
			Assert.Equal(0f, Time.timeScale);
			P.Run("click CloseFeedbackPopup");
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void Job04_QuestionPopupResetRateAndPoorPerformance()
	{
		using (var P = new Play())
		{
			QuestionPopupManager Q = QuestionPopupManager.Instance;
			// A progress reset takes two Yes answers: the first only moves to the second question,
			// and the settings key stays until the second one, which deletes it and quits.
			Q.SetValues("Reset progress?", "", QuestionPopupManager.QuestionTypes.ResetProgressPT1);
			P.Run("click QuestionPopupYes");
			Assert.Contains("QuestionTitle: Delete everything?!?", P.Screen());
			Assert.True(PlayerPrefs.HasKey("SavedData_Settings"));
			P.Run("click QuestionPopupYes");
			Assert.False(PlayerPrefs.HasKey("SavedData_Settings"));
			Assert.True(Application.QuitRequested);
			// Yes on the final rate question opens the store link.
			Q.SetValues("Rate?", "", QuestionPopupManager.QuestionTypes.FinalRateGame);
			P.Run("click QuestionPopupYes");
			Assert.True(P.Logged("OpenURL: https://play.google.com/store/apps/details?id="));
			// Yes on the poor performance question sets quality to Low, both in the save and on
			// the low-quality toggle.
			Q.SetValues("Slow?", "", QuestionPopupManager.QuestionTypes.AskPoorPerformance);
			P.Run("click QuestionPopupYes");
			Assert.Equal(GameManager.QualityLevels.Low, SaveDataManager.Instance.PlayerSettings.QualityLevel);
			Assert.Equal("toggle_on", Sprite("OptionSetQualityLow"));
			// No only logs an analytics event and closes the question.
			Q.SetValues("Slow?", "", QuestionPopupManager.QuestionTypes.AskPoorPerformance);
			P.Run("click QuestionPopupNo");
			Assert.True(P.Logged("Analytics event: Poor Performance/No Selected"));
			Assert.DoesNotContain("QuestionTitle", P.Screen());
		}
	}

	[Fact]
	public void Job05_RewardsWaitInQueueUntilTheOneBeforeIsClosed()
	{
		using (var P = new Play())
		{
			RewardNotifyManager R = RewardNotifyManager.Instance;
			// Three rewards are queued but only the first shows; each close brings up the next in
			// the order they were added.
			R.SetValues(RewardNotifyManager.RewardType.Coins, "500 coins");
			// A discount reward hides the gold icon and shows the given plane icon sprite and
			// discount text.
			R.SetValues(RewardNotifyManager.RewardType.Discount, "Sea plane discount", "seaplane_icon", "-20%");
			R.SetValues(RewardNotifyManager.RewardType.Coins, "900 coins");
			Assert.Contains("RewardDescription: 500 coins", P.Screen());
			Assert.True(R.GoldIcon.activeSelf);
			P.Run("click CloseRewardsNotify");
			string S = P.Screen();
			Assert.Contains("RewardDescription: Sea plane discount", S);
			Assert.Contains("RewardPlaneDiscount: -20%", S);
			Assert.False(R.GoldIcon.activeSelf);
			Assert.Equal("seaplane_icon", R.PlaneIconSprite.spriteName);
			P.Run("click CloseRewardsNotify");
			Assert.Contains("RewardDescription: 900 coins", P.Screen());
			P.Run("click CloseRewardsNotify");
			Assert.DoesNotContain("RewardDescription", P.Screen());
		}
	}

	[Fact]
	public void Job06_PlayerStatsFromSavedAnalytics()
	{
		// The analytics are seeded before boot: 93780 seconds is 86400 (1d) plus 7200 (2h) plus
		// 180 (3m).
		using (var P = new Play(p => PlayerPrefs.SetString("SavedData_Analytics", "{\"TotalPlayTime\":93780,\"TotalPlays\":7,\"TotalCrashes\":2}")))
			Assert.Contains("PlayerStats: [4BAC4E]Play Time:[-] 1d 2h 3m\n[4BAC4E]Total Plays:[-] 7\n[4BAC4E]Crashes:[-] 2", P.Screen());
	}

	[Fact]
	public void Job07_OptionsApplySaveAndShowAfterRestart()
	{
		using (var P = new Play())
		{
			// Music, effects and notifications are switched off while overall sound stays on, so
			// the master volume stays at 0.
			P.Run("click OptionsButton\nwait 1\nclick OptionToggleSoundMusic\nclick OptionToggleSoundEffects\nclick OptionToggleNotifications");
			// Choosing battery save shows a message; after the restart below it is not shown
			// again.
			P.Run("click OptionSetQualityLow\nclick OptionSetTiltControls\nclick OptionToggleBatterySave");
			Assert.Equal(-80f, Mixer("MusicVolume"));
			Assert.Equal(-80f, Mixer("EffectVolume"));
			Assert.Equal(0f, Mixer("MasterVolume"));
			Assert.Equal(10000f, FarClip());
			Assert.Equal("toggle_off", Sprite("OptionSetQualityHigh"));
			Assert.Contains("MessageTitle: Battery Save Mode", P.Screen());
			// The restart keeps the save folder, so every option is read back from the save and
			// applied again.
			P.Restart();
			Assert.Equal(-80f, Mixer("MusicVolume"));
			Assert.Equal(10000f, FarClip());
			string[] Off = { "OptionToggleSoundMusic", "OptionToggleSoundEffects", "OptionToggleNotifications", "OptionSetQualityHigh", "OptionSetButtonControls" };
			string[] On = { "OptionToggleSound", "OptionSetQualityLow", "OptionSetTiltControls", "OptionToggleBatterySave" };
			Assert.All(Off, n => Assert.Equal("toggle_off", Sprite(n)));
			Assert.All(On, n => Assert.Equal("toggle_on", Sprite(n)));
			Assert.DoesNotContain("MessageTitle", P.Screen());
		}
	}

	[Fact]
	public void Job08_UnreadableSaveShowsInvalidScreenWhoseButtonClearsIt()
	{
		// Settings that are not valid JSON sit beside readable analytics, showing that each saved
		// key is read on its own.
		using (var P = new Play(p => { PlayerPrefs.SetString("SavedData_Settings", "{not json"); PlayerPrefs.SetString("SavedData_Analytics", "{\"TotalPlays\":1}"); }))
		{
			// The readable analytics are kept beside the unreadable settings
			Assert.Contains("InvalidSaveLabel:", P.Screen());
			Assert.Contains("Total Plays:[-] 1\n", P.Screen());
			// Clearing resets both keys: Total Plays goes from 1 to 0.
			P.Run("click ClearSaveData");
			Assert.DoesNotContain("InvalidSaveLabel:", P.Screen());
			Assert.Contains("Total Plays:[-] 0\n", P.Screen());
			// A change made after clearing is saved again and outlasts the restart.
			P.Run("click OptionsButton\nwait 1\nclick OptionToggleSoundMusic");
			P.Restart();
			Assert.DoesNotContain("InvalidSaveLabel:", P.Screen());
			Assert.Equal("toggle_off", Sprite("OptionToggleSoundMusic"));
		}
	}

	[Fact]
	public void Job09_HDMapDownloadWithProgressThenRemoval()
	{
		using (var P = new Play())
		using (var Gate = new ManualResetEventSlim())
		{
			// The server sends 460 of 1000 bytes and then holds the rest until Gate is set.
			Thread Server = Serve(200, 1000, 460, Gate);
			P.Run("click OptionsButton\nwait 1\nclick HDMapButton");
			Assert.Contains("QuestionTitle: Download High Quality Map?", P.Screen());
			P.Run("click QuestionPopupYes");
			Until(P, () => Build.Get<UILabel>("DownloadProgressLabel").text.Contains("(46%)"));
			Assert.Equal(10000f, FarClip());
			// A second request while the download runs only shows a message.
			P.Run("click HDMapButton");
			Assert.Contains("MessageTitle: Already downloading!", P.Screen());
			Gate.Set();
			Until(P, () => !MapChunkManager.Instance.IsHDMapDownloading);
			Server.Join(5000);
			Assert.Equal(50000f, FarClip());
			Assert.Contains("HDMapButtonLabel: Remove HD map", P.Screen());
			// The downloaded map is kept in a Cache folder inside the save folder, and removing it
			// deletes that folder.
			Assert.True(Directory.Exists(Path.Combine(P.SaveFolder, "Cache")));
			P.Run("click HDMapButton\nclick QuestionPopupYes");
			Assert.Contains("HDMapButtonLabel: Download HD map", P.Screen());
			Assert.False(Directory.Exists(Path.Combine(P.SaveFolder, "Cache")));
			P.Restart();
			// The downloaded flag is false after the restart, so the removal was saved.
			Assert.False(SaveDataManager.Instance.PlayerAnalytics.HasDownloadedHDMap);
		}
	}

	[Fact]
	public void Job10_PlaneSelectionShowsInfoAndFliesWithIt()
	{
		using (var P = new Play())
		{
			P.Run("click BriefContinue\nwait 1");
			List<PlaneInternalData> Planes = PlaneManager.Instance.Planes;
			// The plane select screen shows one icon title for each plane the plane manager lists.
			Assert.Equal(Planes.Count, P.Screen().Split('\n').Count(l => l.StartsWith("IconPlaneTitle: ")));
			// The second icon clone stands for Planes[1]; the scroll value is taken after 0.1
			// seconds and must not move during the next second.
			P.Run("click PlaneSelectIconTemplate(Clone)#2\nwait 0.1");
			UIScrollBar Bar = Build.Get<UIScrollBar>("PlaneSelectScrollBar");
			float Scrolled = Bar.value;
			string S = P.Run("wait 1\nprint");
			Assert.Equal(Scrolled, Bar.value);
			Assert.Contains("PlaneSelectPlaneName: " + Planes[1].PlaneName, S);
			Assert.Contains("Speed: " + Planes[1].Speed, S);
			// Sorting by PlaneID lines up the icon indexes with the plane list, so Icons[1] is the
			// selected plane with the green border.
			PlaneSelectIconDataHandler[] Icons = UnityEngine.Object.FindObjectsOfType<PlaneSelectIconDataHandler>().OrderBy(i => i.PlaneID).ToArray();
			Assert.Equal(new Color(0.352f, 1f, 0.47f), Icons[1].Border.color);
			Assert.Equal(Color.white, Icons[0].Border.color);
			// Flying saves plane 1 as the last one used, so it is selected again after the
			// restart.
			P.Run("click RightPlaneSelectButton\nwait 0.5");
			Assert.Contains("LoadingPlaneName: [FFC928]" + Planes[1].PlaneName + "[-]", P.Screen());
			Assert.Equal(1, SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID);
			P.Restart();
			Assert.Contains("PlaneSelectPlaneName: " + Planes[1].PlaneName, P.Run("click BriefContinue\nwait 1\nprint"));
		}
	}

	[Fact]
	public void Rule_ScreenRequestsQueueWhileTweensRun()
	{
		using (var P = new Play())
		{
			// Both clicks come before any wait, so Options is queued behind the plane select tween
			// and both are open once it ends.
			P.Run("click BriefContinue\nclick OptionsButton");
			Assert.Equal("Screens: Intro", Screens(P));
			P.Run("wait 1");
			Assert.Equal("Screens: PlaneSelect, Options", Screens(P));
		}
	}

	[Fact]
	public void Rule_BackReturnsFromDeeperScreenAsksToQuitOnFirstOnlyOnce()
	{
		using (var P = new Play())
		{
			// Escape on a deeper screen goes back to Intro; on Intro it opens Backscreen, and a
			// second Escape leaves that single Backscreen open.
			P.Run("click BriefContinue\nwait 1\nkey Escape\nwait 1");
			Assert.Equal("Screens: Intro", Screens(P));
			P.Run("key Escape\nwait 1\nkey Escape\nwait 1");
			Assert.Equal("Screens: Intro, Backscreen", Screens(P));
			P.Run("click BackscreenNo\nwait 1");
			Assert.Equal("Screens: Intro", Screens(P));
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void Rule_PausingPopupRestoresEarlierPause()
	{
		using (var P = new Play())
		{
			// Escape has already paused through Backscreen, so closing the pausing popup leaves
			// time stopped.
			P.Run("key Escape");
			MessagePopupHandler.Instance.SetValues("Bonus Stars", "", "Tap to continue!", true);
			P.Run("click CloseMessagePopup");
			Assert.Equal(0f, Time.timeScale);
			P.Run("click BackscreenNo");
			// With no earlier pause, the popup stops time and closing it sets the time scale back
			// to 1.
			MessagePopupHandler.Instance.SetValues("Bonus Stars", "", "Tap to continue!", true);
			Assert.Equal(0f, Time.timeScale);
			P.Run("click CloseMessagePopup");
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void Rule_ActiveQualityButtonStaysOnWhenClicked()
	{
		using (var P = new Play())
		{
			// Clicking the quality that is already active keeps its toggle on and the far clip at
			// 50000.
			P.Run("click OptionsButton\nwait 1\nclick OptionSetQualityHigh");
			Assert.Equal("toggle_on", Sprite("OptionSetQualityHigh"));
			Assert.Equal(50000f, FarClip());
		}
	}

	[Fact]
	public void Rule_OptionsScrollLogsOnceEachOpening()
	{
		using (var P = new Play())
		{
			// The bottom is reached twice in one opening but logged once; opening Options again
			// allows one more log line.
			P.Run("click OptionsButton\nwait 1\nslider OptionsScrollBar 0.9\nslider OptionsScrollBar 0.5\nslider OptionsScrollBar 0.95");
			Assert.Single(P.Log, l => l.Contains("Options Scrolled Bottom"));
			P.Run("click OptionsBack\nwait 1\nclick OptionsButton\nwait 1\nslider OptionsScrollBar 0.85");
			Assert.Equal(2, P.Log.Count(l => l.Contains("Options Scrolled Bottom")));
		}
	}

	[Fact]
	public void Rule_QualityHintShowsThenFades()
	{
		using (var P = new Play())
		{
			// The drag hint shows after the slider is clicked and is gone 3 seconds later.
			P.Run("click OptionsButton\nwait 1\nclick QualitySlider\nwait 1");
			Assert.Contains("QualityDragHint: [FFFFFF]Drag the slider to change the quality![-]", P.Screen());
			P.Run("wait 3");
			Assert.DoesNotContain("QualityDragHint", P.Screen());
		}
	}

	[Fact]
	public void Rule_HDMapDownloadFailureSaysSoAndKeepsOffer()
	{
		using (var P = new Play())
		using (var Gate = new ManualResetEventSlim(true))
		{
			// Gate starts set and the length is 0, so the server answers 404 at once without
			// holding anything back.
			Thread Server = Serve(404, 0, 0, Gate);
			P.Run("click OptionsButton\nwait 1\nclick HDMapButton\nclick QuestionPopupYes");
			Until(P, () => !MapChunkManager.Instance.IsHDMapDownloading);
			Server.Join(5000);
			string S = P.Screen();
			Assert.Contains("MessageTitle: Download failed!", S);
			Assert.Contains("HDMapButtonLabel: Download HD map", S);
			// The failed download leaves the far clip at 50000 and the button offering the
			// download again.
			Assert.Equal(50000f, FarClip());
		}
	}
}
