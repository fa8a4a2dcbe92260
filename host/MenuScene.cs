// Part of scene_menu, built in code: the UI root, the nine screens, popups, options, plane selection, the top bar
// and the game's managers (game, save data, screens, sound, options, HD map), the complete screen and the inventory example.
using System;
using UnityEngine;
using UnityEngine.Audio;
using A = MenuButtonHandler.ButtonAction;
using B = Build;
using OA = OptionsButtonManager.ButtonAction;

/// <summary>
/// Keeps the UI root, the game manager and the screen manager so the helpers and Link can reach
/// them after Build returns.
/// </summary>
public static class MenuScene
{
	static Transform Root;
	static GameManager GM;
	static MenuScreenManager Screens;

	/// <summary>
	/// Must run before HudScene.Build, which looks up the screens, UIRoot and PauseButton
	/// registered here. The map chunk manager reads its HD map address from Scenes.
	/// </summary>
	public static void Build()
	{
		Root = B.Add<UIRoot>("UIRoot").transform;
		GameObject M = B.Go("GameManager");
		// The GameManager object also carries the save data, HD map and screen managers.
		// OptionsButtonManager and RespawnButtonManager are added to it later.
		GM = M.AddComponent<GameManager>();
		GM.MoreGamesURL = "https://play.google.com/store/search?q=flight%20simulator&c=apps";
		M.AddComponent<SaveDataManager>();
		M.AddComponent<MapChunkManager>().HDMapURL = Scenes.HDMapAddress;
		Screens = M.AddComponent<MenuScreenManager>();

		// Screens in ScreenNames order, each sliding in with its panel
		Transform[] P = new Transform[9];
		// P has nine slots and is indexed by each value cast to int, so this loop needs every
		// ScreenNames value to lie between 0 and 8. The sections below use P[0] to P[7] by those
		// numbers.
		foreach (MenuScreenManager.ScreenNames N in Enum.GetValues(typeof(MenuScreenManager.ScreenNames)))
		{
			// The fail screen's labels wake with the scene (their Instances are used before it first opens)
			GameObject S = B.Go(N.ToString(), Root, N == MenuScreenManager.ScreenNames.Fail);
			// Each screen gets a child Panel widget that carries the slide tween from -800 below.
			// HudScene's Panel reads it back through TweenObjects[0].
			P[(int)N] = B.Add<UIWidget>(N + "Panel", S.transform).transform;
			S.AddComponent<ScreenTweenHandler>().TweenObjects.Add(B.SlideTween(P[(int)N].gameObject));
			// Screens are added to the manager's list in enum order.
			Screens.Screens.Add(S);
		}

		// Intro: play, plane selection, options, more games, feedback, player stats, banner space, briefing paper
		Transform T = P[0];
		Btn(A.IntroPlay, T, "Play");
		Btn(A.BriefContinue, T, "Select plane");
		Btn(A.Options, T, "Options", "OptionsButton");
		Btn(A.IntroMoreGames, T, "More games");
		Btn(A.GiveFeedback, T, "Feedback");
		Btn(A.ExplainCashPerStar, T, "Cash per star");
		LabelWith<DisplayPlayerStats>("PlayerStats", T);
		// An empty widget whose position is set by the banner component added to it.
		B.Add<UIWidget>("BannerSpace", T).gameObject.AddComponent<DisplayGoogleBannerSelfPos>();
		// The paper texture gets a box collider so it can be touched and dragged. Both objective
		// labels live under PaperContents, which DragPaper also holds.
		UITexture Paper = B.Add<UITexture>("BriefPaper", T);
		Paper.gameObject.AddComponent<BoxCollider>();
		DragPaper Drag = Paper.gameObject.AddComponent<DragPaper>();
		Drag.PaperSprite = Paper;
		Drag.PaperContents = B.Go("BriefPaperContents", Paper.transform).transform;
		BriefObjectiveManager Brief = Paper.gameObject.AddComponent<BriefObjectiveManager>();
		Brief.MissionObjective = B.Label("BriefMission", Drag.PaperContents, "Free flight: find the 100 rings hidden around the world!").gameObject;
		Brief.HelpObjective = B.Label("BriefHelp", Drag.PaperContents, "Start the engine, raise the throttle and pull back to take off.").gameObject;
		// The help text starts hidden, while the mission text stays visible. Two clickable sprites
		// carry the help and return switch handlers.
		Brief.HelpObjective.SetActive(false);
		Clickable("BriefHelpButton", Drag.PaperContents).AddComponent<BriefObjectiveSwitchHandler>().CurrentButton = BriefObjectiveSwitchHandler.ButtonTypes.HelpButton;
		Clickable("BriefReturnButton", Drag.PaperContents).AddComponent<BriefObjectiveSwitchHandler>().CurrentButton = BriefObjectiveSwitchHandler.ButtonTypes.ReturnButton;

		// Plane selection: icons in a scroll view, the template icon, the info panel, the auto scrolling bar
		T = P[1];
		// The scroll view gets its own UIPanel. Icons go in a container that carries
		// UICenterOnChild and UITable.
		UIScrollView View = B.Add<UIScrollView>("PlaneSelectScrollView", T);
		View.gameObject.AddComponent<UIPanel>();
		GameObject Icons = B.Go("PlaneSelectIconContainer", View.transform);
		Icons.AddComponent<UICenterOnChild>();
		Icons.AddComponent<UITable>();
		// The icon template is built inactive beside the scroll view, outside the container, with
		// its border, image, title and discount parts.
		GameObject Icon = Clickable("PlaneSelectIconTemplate", T, false);
		PlaneSelectIconDataHandler IH = Icon.AddComponent<PlaneSelectIconDataHandler>();
		IH.Border = B.Sprite("IconBorder", Icon.transform, "icon_border");
		IH.PlaneImage = B.Sprite("IconPlaneImage", Icon.transform);
		IH.PlaneTitle = B.Label("IconPlaneTitle", Icon.transform);
		IH.DiscountOverlay = B.Sprite("IconDiscountOverlay", Icon.transform, "discount").gameObject;
		IH.DiscountLabel = B.Label("IconDiscountLabel", IH.DiscountOverlay.transform);
		RightPlaneInfoHandler Info = B.Add<RightPlaneInfoHandler>("PlaneSelectRightInfo", T);
		Info.PlaneNameLabel = B.Label("PlaneSelectPlaneName", Info.transform);
		Info.StatsLabel = B.Label("PlaneSelectStats", Info.transform);
		Info.FlyButton = Btn(A.RightPlaneSelectButton, Info.transform).gameObject;
		// Btn named the fly button after its action, so its label is found as
		// RightPlaneSelectButtonLabel.
		Info.ButtonLabel = B.Get<UILabel>("RightPlaneSelectButtonLabel");
		Info.LockInfo = B.Go("PlaneSelectLockInfo", Info.transform, false);
		Info.LockLabel = B.Label("PlaneSelectLockLabel", Info.LockInfo.transform);
		Info.CostLabel = B.Label("PlaneSelectCost", Info.transform);
		// The scroll bar's AutoScrollUntilTouched gets both the bar and the scroll view.
		UIScrollBar Bar = B.Add<UIScrollBar>("PlaneSelectScrollBar", T);
		AutoScrollUntilTouched Auto = Bar.gameObject.AddComponent<AutoScrollUntilTouched>();
		Auto.SelfProgressBar = Bar;
		Auto.ScrollView = View;
		// The spinner's scale tween grows it to 1.2 times its size. The lock overlay is its child.
		UISprite Spin = B.Sprite("PlaneUnlockSpinner", T, "plane_unlock");
		SpinUnlockHandler SH = Spin.gameObject.AddComponent<SpinUnlockHandler>();
		SH.SelfWidget = Spin;
		SH.LockOverlay = B.Sprite("PlaneUnlockLock", Spin.transform, "lock").gameObject;
		SH.SelfTweenScale = Tween<TweenScale>(Spin.gameObject);
		SH.SelfTweenScale.to = Vector3.one * 1.2f;
		// Back buttons get distinct names (PlaneSelectBack, OptionsBack) because B.Named keeps one
		// object per name. Using the default name "Back" on each would overwrite the entry.
		Btn(A.Back, T, "Back", "PlaneSelectBack");

		// Options: grouped option buttons in a list whose margin follows the aspect ratio, HD map, quality hint, scroll bar
		T = P[2];
		// Option toggles show the toggle_on or toggle_off sprite names given here.
		OptionsButtonManager OM = M.AddComponent<OptionsButtonManager>();
		OM.EnabledSpriteName = "toggle_on";
		OM.DisabledSpriteName = "toggle_off";
		UIWidget List = B.Add<UIWidget>("OptionsList", T);
		// Only the top and bottom anchors get the panel as their target.
		List.topAnchor.target = List.bottomAnchor.target = T;
		AdjustMarginByAspectRatio Margin = List.gameObject.AddComponent<AdjustMarginByAspectRatio>();
		Margin.SelfWidget = List;
		Margin.ExecuteOn = AdjustMarginByAspectRatio.ExecutionModes.OnEnable;
		// Each Group adds one clickable sprite per action, named Option plus the action. With true
		// (quality, control mode) the group allows only one active option.
		Group(OM, List.transform, false, OA.ToggleSound, OA.ToggleSoundMusic, OA.ToggleSoundEffects);
		Group(OM, List.transform, false, OA.ToggleNotifications, OA.ToggleNotificationsVibration, OA.ToggleNotificationsSound);
		Group(OM, List.transform, true, OA.SetQualityHigh, OA.SetQualityMedium, OA.SetQualityLow);
		Group(OM, List.transform, true, OA.SetTiltControls, OA.SetButtonControls);
		Group(OM, List.transform, false, OA.ToggleBatterySave);
		// The HD map button is named HDMapButton, so its label is looked up as HDMapButtonLabel.
		MenuButtonHandler HD = Btn(A.DownloadHDMap, List.transform, "", "HDMapButton");
		SetHDMapButtonState HS = HD.gameObject.AddComponent<SetHDMapButtonState>();
		HS.Button = HD;
		HS.ButtonLabel = B.Get<UILabel>("HDMapButtonLabel");
		DontClickMe Hint = Clickable("QualitySlider", List.transform).AddComponent<DontClickMe>();
		Hint.DragMessageLabel = B.Label("QualityDragHint", List.transform);
		// The hint label starts at zero alpha and its fade tween starts from 0.
		TweenAlpha Fade = Tween<TweenAlpha>(Hint.DragMessageLabel.gameObject);
		Fade.from = Hint.DragMessageLabel.alpha = 0f;
		Hint.DragMessageTween = Fade;
		// The bar starts at 0 without notifying; after that, every change calls
		// ScrollValueChanged.
		UIScrollBar Scroll = B.Add<UIScrollBar>("OptionsScrollBar", T);
		Scroll.Set(0f, false);
		OptionsScrollDownAnalytics ScrollLog = Scroll.gameObject.AddComponent<OptionsScrollDownAnalytics>();
		ScrollLog.SelfScrollBar = Scroll;
		Scroll.onChange.Add(new EventDelegate(ScrollLog.ScrollValueChanged));
		Btn(A.Back, T, "Back", "OptionsBack");

		// Backscreen, pause, in game, loading, fail
		B.Label("BackscreenTitle", P[3], "Quit the game?");
		Btn(A.BackscreenYes, P[3], "Yes");
		Btn(A.BackscreenNo, P[3], "No");
		Btn(A.BackscreenRate, P[3], "Rate us");
		B.Label("PauseTitle", P[4], "Paused");
		Btn(A.ResumeGame, P[4], "Resume");
		Btn(A.GameHelp, P[4], "Help");
		// PauseRetryLevel and PauseOptions keep these buttons' B.Named entries apart from the fail
		// screen's RetryLevel and the intro's OptionsButton.
		Btn(A.RetryLevel, P[4], "Retry", "PauseRetryLevel");
		Btn(A.Options, P[4], "Options", "PauseOptions");
		Btn(A.QuitLevelToMenu, P[4], "Quit to menu");
		// The in-game pause button is the Back action named PauseButton. HudScene's tutorial finds
		// it by that name.
		Btn(A.Back, P[5], "Pause", "PauseButton");
		Btn(A.UnFreezePlane, P[5], "Unfreeze");
		B.Label("LoadingLabel", P[6], "Loading..");
		LabelWith<DisplaySelectedPlane>("LoadingPlaneName", P[6]);
		LabelWith<DisplayShortFailureReason>("FailReason", P[7]);
		LabelWith<DisplayFailTips>("FailTips", P[7]);
		// The respawn button object is handed to RespawnButtonManager on the game manager.
		M.AddComponent<RespawnButtonManager>().RespawnButton = Btn(A.ResetAndFreezePlane, P[7], "Respawn", "RespawnButton").gameObject;
		Btn(A.RetryLevel, P[7], "Retry");
		Btn(A.QuitLevelToMenu, P[7], "Menu", "FailQuitLevelToMenu");

		// Complete screen (no screen name of its own: shown in game by whoever completes a flight)
		T = B.Go("CompleteScreen", P[5], false).transform;
		FlightReview Review = T.gameObject.AddComponent<FlightReview>();
		Review.FlightReviewTitle = B.Label("FlightReviewTitle", T);
		Review.PilotRatingTitle = B.Label("PilotRatingTitle", T, "Pilot rating");
		Review.BlueLabelTitle = B.Label("BlueLabelTitle", T, "Passenger feedback");
		Review.PilotRatingLabel = B.Label("PilotRatingLabel", T);
		Review.FeedbackLabel = B.Label("FeedbackLabel", T);
		LabelWith<DisplayStarsUnlockedLabel>("StarsUnlockedLabel", T);
		LabelWith<Display5StarsHint>("FiveStarsHint", T);
		// DisplayRandomPositiveMessage gets its three phrases here.
		LabelWith<DisplayRandomPositiveMessage>("PositiveMessage", T).PositivePhrases.AddRange(new[] { "Great flight!", "Smooth landing!", "Well done, captain!" });
		Btn(A.CompleteReturnToMenu, T, "Menu");

		// Top bar, invalid save screen, render plane
		GM.TopBar = B.Go("TopBar", Root, false);
		// LabelWith returns the handler; its SelfUILabel is the label on the same object, fetched
		// by name.
		LabelWith<TotalStarsHandler>("TotalStarsLabel", GM.TopBar.transform).SelfUILabel = B.Get<UILabel>("TotalStarsLabel");
		LabelWith<TotalRingsHandler>("TotalRingsLabel", GM.TopBar.transform).SelfUILabel = B.Get<UILabel>("TotalRingsLabel");
		// These two buttons have no text and default names (StarsTotalClicked, RingTotalClicked).
		Btn(A.StarsTotalClicked, GM.TopBar.transform);
		Btn(A.RingTotalClicked, GM.TopBar.transform);
		// The invalid save screen starts inactive and holds a message and a clear-save button.
		GM.InvalidSaveScreen = B.Go("InvalidSaveScreen", Root, false);
		B.Label("InvalidSaveLabel", GM.InvalidSaveScreen.transform, "Your save data could not be read!");
		Btn(A.ClearSaveData, GM.InvalidSaveScreen.transform, "Clear save data");
		// A bare texture under the root, handed to GameManager as its primary render plane.
		GM.PrimaryRenderPlane = B.Add<UITexture>("PrimaryRenderPlane", Root).gameObject;

		// Popups: each handler keeps its container hidden until asked
		MessagePopupHandler MP;
		// Each popup's handler and container are linked; titles and bodies are empty labels until
		// filled.
		T = Popup("MessagePopup", out MP);
		MP.MessageContainer = T.gameObject;
		MP.TitleLabel = B.Label("MessageTitle", T);
		MP.BodyLabel = B.Label("MessageBody", T);
		// BtnLabel builds the close button and returns its label for the handler.
		MP.ButtonLabel = BtnLabel(A.CloseMessagePopup, T);
		QuestionPopupManager Q;
		T = Popup("QuestionPopup", out Q);
		Q.MessageContainer = T.gameObject;
		Q.MessageTitleLabel = B.Label("QuestionTitle", T);
		Q.MessageBodyLabel = B.Label("QuestionBody", T);
		Q.YesLabel = BtnLabel(A.QuestionPopupYes, T);
		Q.NoLabel = BtnLabel(A.QuestionPopupNo, T);
		RingPopupHandler RP;
		T = Popup("RingPopup", out RP);
		RP.MessageContainer = T.gameObject;
		// The ring popup's total uses the same TotalRingsHandler as the top bar, under a different
		// name.
		RP.RingsTotal = LabelWith<TotalRingsHandler>("RingPopupTotal", T);
		RP.RingsTotal.SelfUILabel = B.Get<UILabel>("RingPopupTotal");
		Btn(A.CloseRingPopup, T, "Close");
		FeedbackPopupHandler FP;
		T = Popup("FeedbackPopup", out FP);
		FP.MessageContainer = T.gameObject;
		B.Label("FeedbackText", T, "Tell us what you think!");
		Btn(A.FeedbackContactButton, T, "E-mail us");
		Btn(A.CloseFeedbackPopup, T, "Close");
		RewardNotifyManager RN;
		T = Popup("RewardNotify", out RN);
		RN.RewardNotificationContainer = T.gameObject;
		RN.RewardQuickInfo = B.Label("RewardQuickInfo", T);
		RN.RewardDescription = B.Label("RewardDescription", T);
		RN.GoldIcon = B.Sprite("RewardGoldIcon", T, "coins").gameObject;
		RN.PlaneIconSprite = B.Sprite("RewardPlaneIcon", T);
		RN.PlaneIcon = RN.PlaneIconSprite.gameObject;
		RN.PlaneIconDiscountLabel = B.Label("RewardPlaneDiscount", RN.PlaneIcon.transform);
		Btn(A.CloseRewardsNotify, T, "Close");
		DownloadProgressManager DP;
		T = Popup("DownloadProgress", out DP);
		DP.ProgressContainer = T.gameObject;
		DP.ProgressLabel = B.Label("DownloadProgressLabel", T);

		// Sound: a source with a clip for every SoundList entry, in order
		SoundManager SM = B.Add<SoundManager>("SoundManager");
		// The mixer is only created and named here.
		SM.MainAudioMixer = new AudioMixer { name = "MainAudioMixer" };
		foreach (SoundManager.SoundList S in Enum.GetValues(typeof(SoundManager.SoundList)))
		{
			AudioSource Source = B.Add<AudioSource>("Sound" + S, SM.transform);
			Source.clip = new AudioClip(S.ToString(), S == SoundManager.SoundList.MenuMusic ? 120f : 2f);
			SM.SourceList.Add(Source);
		}

		// Debug: fps and memory while in game, a tween on the U and Y keys
		GameObject Dbg = B.Go("IngameDebug", Root, false);
		LabelWith<DebugUpdateFPS>("DebugFPS", Dbg.transform).SelfLabel = B.Get<UILabel>("DebugFPS");
		LabelWith<DebugInfo>("DebugInfo", Dbg.transform);
		Screens.IngameOnlyObjects.Add(Dbg);
		// The tween slides from y -200, with an ease-in-out curve for the in curve and a linear
		// curve for the out curve.
		DebugKeyPressPlayTween Keys = B.Add<UIWidget>("DebugTweenPanel", Root).gameObject.AddComponent<DebugKeyPressPlayTween>();
		Keys.SelfTween = Tween<TweenPosition>(Keys.gameObject);
		Keys.SelfTween.from = new Vector3(0f, -200f, 0f);
		Keys.InAnimationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		Keys.OutAnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		// Inventory example: a database of three items, equipment with an attachment point per slot, slots to swap them
		InvDatabase DB = B.Add<InvDatabase>("InvDatabase");
		GameObject Hero = B.Go("InvEquipment");
		InvEquipment Eq = Hero.AddComponent<InvEquipment>();
		// The hero is set to equip the item ids 0 and 1.
		Hero.AddComponent<EquipItems>().itemIDs = new[] { 0, 1 };
		T = B.Go("InventoryExample", Root).transform;
		UIItemStorage Bag = B.Add<UIItemStorage>("InvStorage", T);
		Clickable("EquipRandomItem", T).AddComponent<EquipRandomItem>().equipment = Eq;
		string[] Items = { "Sword", "Shield", "Armor" };
		// Each slot is (i + 1) cast to InvBaseItem.Slot, so Sword uses slot value 1, Shield 2 and
		// Armor 3. Each item gets id16 i, a prefab attachment, an attachment point on the hero, an
		// equipment slot and storage slot i.
		for (int i = 0; i < 3; i++)
		{
			InvBaseItem.Slot Slot = (InvBaseItem.Slot)(i + 1);
			GameObject Prefab = B.Go("Inv" + Items[i] + "Prefab");
			// Each attachment object is flagged isPrefab, with no parent.
			Prefab.isPrefab = true;
			DB.items.Add(new InvBaseItem { id16 = i, name = Items[i], slot = Slot, attachment = Prefab, iconName = "icon_" + Items[i] });
			B.Add<InvAttachmentPoint>("InvAttach" + Slot, Hero.transform).slot = Slot;
			UIEquipmentSlot ES = ItemSlot<UIEquipmentSlot>("InvEquipSlot" + Slot, T);
			ES.equipment = Eq;
			ES.slot = Slot;
			UIStorageSlot SS = ItemSlot<UIStorageSlot>("InvStorageSlot" + i, T);
			SS.storage = Bag;
			SS.slot = i;
		}
	}

	/// <summary>
	/// Unlike HudScene's Btn, this leaves size and position untouched and passes an optional name
	/// through.
	/// </summary>
	static MenuButtonHandler Btn(A Action, Transform Parent, string Text = "", string Name = null)
	{
		return B.Button(Action, Parent, Text, Name);
	}

	/// <summary>
	/// Uses the default name, so the label is found as the action name plus "Label". A second call
	/// for the same action would return the newer label.
	/// </summary>
	static UILabel BtnLabel(A Action, Transform Parent)
	{
		Btn(Action, Parent);
		return B.Get<UILabel>(Action + "Label");
	}

	// A sprite with a box to touch
	static GameObject Clickable(string Name, Transform Parent, bool Active = true)
	{
		// Active is applied last, after the collider is added.
		GameObject Obj = B.Sprite(Name, Parent, "button").gameObject;
		Obj.AddComponent<BoxCollider>().isTrigger = true;
		Obj.SetActive(Active);
		return Obj;
	}

	/// <summary>
	/// The label is created with empty text, and the component is added to it.
	/// </summary>
	static T LabelWith<T>(string Name, Transform Parent) where T : Component
	{
		return B.Label(Name, Parent).gameObject.AddComponent<T>();
	}

	/// <summary>
	/// All tweens here last 0.5s and start disabled.
	/// </summary>
	static T Tween<T>(GameObject Obj) where T : UITweener
	{
		T Tw = Obj.AddComponent<T>();
		Tw.duration = 0.5f;
		Tw.enabled = false;
		return Tw;
	}

	// The handler stays active (its Instance is set at Awake); the container shows the popup
	static Transform Popup<T>(string Name, out T Handler) where T : Component
	{
		// The handler object sits directly under Root and stays active; the container below it is
		// created inactive.
		Handler = B.Add<T>(Name, Root);
		return B.Go(Name + "Container", Handler.transform, false).transform;
	}

	static void Group(OptionsButtonManager OM, Transform Parent, bool OneActive, params OA[] Actions)
	{
		// One OptionHandlerGroups per call, appended to the manager in call order.
		OptionHandlerGroups G = new OptionHandlerGroups { OnlyAllowOneActive = OneActive };
		foreach (OA Action in Actions)
		{
			OptionsButtonHandler H = Clickable("Option" + Action, Parent).AddComponent<OptionsButtonHandler>();
			H.CurrentButtonAction = Action;
			G.OptionButtonHandlers.Add(H);
		}
		OM.OptionButtonHandlers.Add(G);
	}

	static T ItemSlot<T>(string Name, Transform Parent) where T : UIItemSlot
	{
		// The slot's icon is its own button sprite, and its label is a child named Name plus
		// "Label".
		T Slot = Clickable(Name, Parent).AddComponent<T>();
		Slot.icon = Slot.GetComponent<UISprite>();
		Slot.label = B.Label(Name + "Label", Slot.transform);
		return Slot;
	}

	// References into the other parts, set once every part is built
	public static void Link()
	{
		// MainMap, JoystickControls and TiltControls must exist in B.Named by now; HudScene builds
		// the last two.
		Screens.MainMap = B.Find("MainMap");
		GM.ButtonControls = B.Find("JoystickControls");
		GM.TiltControls = B.Find("TiltControls");
	}
}
