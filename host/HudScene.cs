// Part of scene_menu, built in code: the in-game HUD (gauges, flight labels, cockpit buttons, throttle, joystick
// and tilt controls, camera drag area, minimap, message log, tutorial) and the control selection screen's content.
using UnityEngine;
using A = MenuButtonHandler.ButtonAction;
using B = Build;
using BT = ButtonStateHandler.ButtonType;
using ST = DisplayCurrentButtonState.ButtonType;

/// <summary>
/// Holds the three objects that Build creates and that the helpers or Link need later: the Ingame
/// screen's panel, the throttle container and the camera drag component. Build reads objects that
/// MenuScene.Build registers (the Ingame screen, UIRoot, PauseButton), so that part has to be built
/// first. Link runs only after every part exists.
/// </summary>
public static class HudScene
{
	/// <summary>
	/// The Ingame screen's sliding panel. LabelWith and Gauge parent their widgets to it, so Build
	/// sets it before it calls either helper.
	/// </summary>
	static Transform Hud;
	/// <summary>
	/// The throttle container. It sits under the UI root, not under Hud, and is created inactive;
	/// Link adds it to MenuScreenManager's IngameOnlyObjects.
	/// </summary>
	static GameObject Controls;
	/// <summary>
	/// Kept only so Link can hand it the CameraFollow, which is not built when Build runs.
	/// </summary>
	static DragCameraRotation Drag;

	// What each tutorial focus (TutorialManager.TutorialTypes order) points at
	static readonly string[] FocusTargets = { "EngineToggle", "LandingGearToggle", "ReverseToggle", "CockpitButtons", "Altimeter",
		"NextCamera", "PauseButton", "Minimap", "Speedometer", "Throttle", "MinimapZoomIn", "MinimapZoomOut", "MessageLog",
		"EngineToggle", "LandingGearToggle", "ReverseToggle", "NextCamera", "PauseButton", "Minimap", "MinimapZoomIn", "MinimapZoomOut",
		"MiddleThrottle", "MiddleThrottle", "JoystickControls", "JoystickControls", "JoystickControls", "JoystickControls",
		"ToggleDoubleSpeed", "ToggleSpecial", "ToggleDoubleSpeed", "ToggleSpecial", "RightThrottle", "RightThrottle" };

	/// <summary>
	/// Build registers every widget by name through B, and the tutorial section near the end looks
	/// up each FocusTargets entry with B.Find. Every target must therefore already exist, either
	/// built earlier in this method or, like PauseButton, built by MenuScene. The loop casts each
	/// index to TutorialManager.TutorialTypes, so the array's length and order must follow that
	/// enum.
	/// </summary>
	public static void Build()
	{
		// Managers the flow calls before the HUD first opens
		GameObject M = B.Go("HudManagers");
		// All four managers share the one HudManagers object. Their fields are filled below as the
		// widgets they drive are created.
		MessageLogManager Log = M.AddComponent<MessageLogManager>();
		MinimapManager Map = M.AddComponent<MinimapManager>();
		TutorialManager Tutorial = M.AddComponent<TutorialManager>();
		ControlSelection_Manager Select = M.AddComponent<ControlSelection_Manager>();
		// Panel throws if the Ingame screen is missing, because B.Find indexes the dictionary
		// directly.
		Hud = Panel("Ingame");

		// Camera drag area behind everything
		Drag = At(B.Add<UIWidget>("CameraDragArea", Hud), 0, 0, 1280, 720).gameObject.AddComponent<DragCameraRotation>();
		// The trigger collider makes the empty 1280x720 widget a touch target, so drags reach
		// DragCameraRotation.
		Drag.gameObject.AddComponent<BoxCollider>().isTrigger = true;

		// Gauges and flight labels
		UIProgressBar Speed = Gauge("Speedometer", 560, 200);
		// Same pattern as the altimeter below: the handler is given the bar and a child label for
		// its value.
		SpeedometerHandler SH = Speed.gameObject.AddComponent<SpeedometerHandler>();
		SH.SelfProgressBar = Speed;
		SH.SpeedLabel = B.Label("SpeedometerLabel", Speed.transform);
		// Three digit labels 20 units apart, at x 500, 520 and 540. The index i is cast to
		// DisplaySpeed.SpeedLabelDigit, so label 0 gets the enum's first value.
		for (int i = 0; i < 3; i++)
			LabelWith<DisplaySpeed>("SpeedDigit" + (i + 1), 500 + 20 * i, 320).SelfDigit = (DisplaySpeed.SpeedLabelDigit)i;
		UIProgressBar Alt = Gauge("Altimeter", 460, 200);
		AltimeterHandler AH = Alt.gameObject.AddComponent<AltimeterHandler>();
		AH.SelfProgressBar = Alt;
		AH.AltitudeLabel = B.Label("AltimeterLabel", Alt.transform);
		LabelWith<DisplayAlt>("AltitudeLabel", 380, 320);
		LabelWith<DisplayDistance>("DistanceLabel", 380, 290);
		LabelWith<DisplayCurrentXAngle>("PitchAngleLabel", -600, 40);
		LabelWith<DisplayCurrentZAngle>("RollAngleLabel", -600, 0);
		LabelWith<DisplayCurrentTime>("ClockLabel", 200, 330);
		LabelWith<DisplayEnteringLabel>("EnteringLabel", 0, 280);
		LabelWith<DisplayCargoInformation>("CargoInfo", 560, 0);
		// The heading letters are plain label text inside a 300x30 widget at the top of the HUD.
		// DigitalCompassHandler is added to the label itself, not to the Compass widget.
		B.Label("CompassStrip", At(B.Add<UIWidget>("Compass", Hud), 0, 330, 300, 30).transform, "N   NE   E   SE   S   SW   W   NW   N").gameObject.AddComponent<DigitalCompassHandler>();

		// Strength multiplier, weather debug buttons
		LabelWith<DisplayStrengthMultiplier>("StrengthMultiplier", 560, -20);
		// The minus and plus buttons sit 50 units either side of the multiplier label's x of 560
		// (510 and 610), 40 units below it.
		Btn(A.LowerPlaneStrengthMultiplier, Hud, "-", 510, -60);
		Btn(A.RaisePlaneStrengthMultiplier, Hud, "+", 610, -60);
		Btn(A.DebugThunder, Hud, "Thunder", -600, -60);
		Btn(A.DebugSunny, Hud, "Sunny", -600, -100);

		// Cockpit buttons along the bottom: icon and label anchored inside (pressed look), state panels above
		Transform Row = At(B.Add<UIWidget>("CockpitButtons", Hud), 0, -300, 1000, 100).transform;
		// Each slot places a 100x80 button at x = -495 + 110 * slot, so slot 0 sits at -495 and
		// slot 8 at 385, inside the 1000-wide row. ToggleDoubleSpeed and NextCamera pass no ST, so
		// they get no state panel. NextCamera also passes no BT, so it gets no ButtonStateHandler.
		Cockpit(Btn(A.EngineToggle, Row), 0, "ENGINE", ST.Engine, BT.Engine);
		Cockpit(Btn(A.LandingGearToggle, Row), 1, "GEAR", ST.LandingGear, BT.LandingGear);
		Cockpit(Btn(A.ReverseToggle, Row), 2, "F", ST.DrivingGear, BT.DrivingGear);
		Cockpit(Btn(A.ToggleDoubleSpeed, Row), 3, "X1", null, BT.DoubleSpeed);
		Cockpit(Btn(A.ToggleSpecial, Row), 4, "CARGO", ST.CargoDrop, BT.Special);
		Cockpit(Btn(A.NextCamera, Row), 5, "CAMERA", null);
		// Wipers, Radio and CargoDoor are plain sprites, not MenuButtonHandlers, so Cockpit
		// creates their labels. Of the three, only Wipers gets a trigger collider and a handler
		// here.
		GameObject Wipers = Cockpit(B.Sprite("Wipers", Row, "button"), 6, "WIPERS", ST.Wipers);
		Wipers.AddComponent<BoxCollider>().isTrigger = true;
		// The dial is a child sprite of the wipers button, handed to SetWindscreenWipers as a
		// GameObject.
		Wipers.AddComponent<SetWindscreenWipers>().WiperDial = B.Sprite("WiperDial", Wipers.transform, "dial").gameObject;
		Cockpit(B.Sprite("Radio", Row, "button"), 7, "RADIO", ST.Radio);
		Cockpit(B.Sprite("CargoDoor", Row, "button"), 8, "DOOR", ST.CargoDoor);

		// Throttle (in game only: the flight reads it before the HUD has tweened in): left and right levers (one per
		// engine) and the middle one moving both; bars fill up to each lever
		Controls = B.Go("IngameControls", B.Find("UIRoot").transform, false);
		// A 140x240 track at (540, -160). The levers anchor to it by relative x, so their widths
		// follow the track's width.
		UIWidget Track = At(B.Add<UIWidget>("Throttle", Controls.transform), 540, -160, 140, 240);
		ThrottleStateHandler Throttle = Track.gameObject.AddComponent<ThrottleStateHandler>();
		// The left lever spans relative x 0 to 0.5 of the track and the right lever 0.5 to 1,
		// giving two 70-unit columns of the 140-wide track.
		Throttle.LeftThrottle = Lever("LeftThrottle", Track.transform, Track.transform, 0f, 0.5f, Throttle.OnLeftThrottleChange, Throttle.OnLeftThrottleRelease);
		Throttle.RightThrottle = Lever("RightThrottle", Track.transform, Track.transform, 0.5f, 1f, Throttle.OnRightThrottleChange, Throttle.OnRightThrottleRelease);
		// The middle lever anchors horizontally to the left lever, not to the track. Its relative
		// 0 to 1.85 of the 70-unit lever gives 129.5 units from the track's left edge, nearly the
		// whole track.
		Throttle.MiddleThrottle = Lever("MiddleThrottle", Track.transform, Throttle.LeftThrottle.transform, 0f, 1.85f, Throttle.OnMiddleThrottleChange, Throttle.OnMiddleThrottleRelease);
		// Only the vertical anchors are moved back to the track. The relatives 0 and 1 that Lever
		// set stay, so the middle lever runs the track's full height.
		Throttle.MiddleThrottle.GetComponent<UIWidget>().topAnchor.target = Throttle.MiddleThrottle.GetComponent<UIWidget>().bottomAnchor.target = Track.transform;
		// The widgets and 2D colliders are taken back off each scroll bar's own object, because
		// Lever put all three on the same GameObject.
		Throttle.LeftThrottleLeverWidget = Throttle.LeftThrottle.GetComponent<UIWidget>();
		Throttle.RightThrottleLeverWidget = Throttle.RightThrottle.GetComponent<UIWidget>();
		Throttle.MiddleThrottleWidget = Throttle.MiddleThrottle.GetComponent<UIWidget>();
		Throttle.LeftThrottleCollider = Throttle.LeftThrottle.GetComponent<BoxCollider2D>();
		Throttle.RightThrottleCollider = Throttle.RightThrottle.GetComponent<BoxCollider2D>();
		Throttle.MiddleThrottleCollider = Throttle.MiddleThrottle.GetComponent<BoxCollider2D>();
		// Only the left and right levers get fill bars. Each bar is parented to the track, the
		// lever's parent, and anchored to the middle fifth of the lever's width (0.4 to 0.6), i.e.
		// 14 of 70 units.
		Throttle.LeftLeverBar = LeverBar("LeftThrottleBar", Throttle.LeftThrottleLeverWidget);
		Throttle.RightLeverBar = LeverBar("RightThrottleBar", Throttle.RightThrottleLeverWidget);

		// Joystick or tilt controls (GameManager shows the one for the control mode)
		B.Sprite("JoystickKnob", At(B.Sprite("JoystickControls", Hud, "joystick"), -480, -200, 220, 220).transform, "joystick_knob");
		// Both controls are deactivated only after their children exist. B.Named still holds them,
		// so MenuScene.Link can pass them to GameManager.
		B.Find("JoystickControls").SetActive(false);
		B.Label("TiltControlsLabel", At(B.Sprite("TiltControls", Hud, "tilt"), -480, -200, 220, 220).transform, "Tilt your device to steer");
		B.Find("TiltControls").SetActive(false);

		// Minimap: markers are copies of the icon template under the marker container; zoom buttons
		UIWidget MapView = At(B.Add<UIWidget>("Minimap", Hud), -520, 230, 220, 220);
		// Markers go under this container inside the 220x220 minimap widget.
		Map.MinimapContainer = B.Go("MinimapMarkers", MapView.transform);
		// The template has no parent, so it sits outside the HUD, and it is flagged isPrefab.
		Map.IconTemplate = B.Sprite("MinimapIconTemplate", null, "marker_default").gameObject;
		Map.IconTemplate.isPrefab = true;
		Map.MarkerSpriteNames.AddRange(new[] { "marker_default", "marker_offscreen", "marker_waypoint", "marker_collectable", "marker_landingzone", "marker_self", "marker_goldring" });
		Map.UpdateFrequency = 0.1f;
		// The zoom buttons sit 70 units either side of the minimap's centre x of -520 (at -450 and
		// -590), at y 90, 140 below the minimap's y of 230.
		Btn(A.MinimapZoomIn, Hud, "+", -450, 90);
		Btn(A.MinimapZoomOut, Hud, "-", -590, 90);

		// Message log: one label a line
		Transform LogView = At(B.Add<UIWidget>("MessageLog", Hud), 0, 180, 700, 150).transform;
		// Five 30-tall lines from y 60 down to -60, which fills the 150-tall log. Each starts
		// hidden and is added to LineLabels from top to bottom.
		for (int i = 0; i < 5; i++)
		{
			UILabel Line = At(B.Label("MessageLine" + i, LogView), 0, 60 - 30 * i, 700, 30);
			Line.gameObject.SetActive(false);
			Log.LineLabels.Add(Line);
		}

		// Tutorial: dark background (tap to continue), two message boxes fading in, focus arrows, light circle, hand, frames
		Transform T = B.Go("Tutorial", Hud).transform;
		// The dark background starts inactive and covers the full 1280x720 view. Its trigger
		// collider plus the UIEventTrigger route a tap to OnSkipTapped.
		Tutorial.DarkBackground = At(B.Add<UIWidget>("TutorialDarkBackground", T, false), 0, 0, 1280, 720);
		Tutorial.DarkBackground.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		EventDelegate.Add(Tutorial.DarkBackground.gameObject.AddComponent<UIEventTrigger>().onClick, Tutorial.OnSkipTapped);
		// The first box is centred and the second sits 100 above it. Each MessageData pairs its
		// box's fade tween with that box's heading and text labels.
		for (int i = 0; i < 2; i++)
		{
			UIWidget Box = At(B.Add<UIWidget>("TutorialMessage" + i, T), 0, i == 0 ? 0 : 100, 600, 160);
			Tutorial.MessageDataList.Add(new MessageData { Tween = Fade(Box), MessageHeading = B.Label("TutorialHeading" + i, Box.transform), MessageDescription = B.Label("TutorialText" + i, Box.transform) });
		}
		// Each focus arrow is an outer frame that fades plus a child arrow that bounces: 20 up for
		// the vertical arrow and 20 right for the horizontal one.
		Tutorial.VerticalArrow = B.Sprite("TutorialVerticalArrow", T, "arrow_frame");
		Tutorial.VerticalArrowTween = Fade(Tutorial.VerticalArrow);
		Tutorial.VerticalArrowChildWidget = ArrowChild(Tutorial.VerticalArrow, new Vector3(0f, 20f, 0f));
		Tutorial.HorizontalArrow = B.Sprite("TutorialHorizontalArrow", T, "arrow_frame");
		Tutorial.HorizontalArrowTween = Fade(Tutorial.HorizontalArrow);
		Tutorial.HorizontalArrowChildWidget = ArrowChild(Tutorial.HorizontalArrow, new Vector3(20f, 0f, 0f));
		// The light circle starts at zero scale and its scale tween starts from zero. Build sets
		// no "to" value for it or for its position tween.
		Tutorial.LightCircle = B.Sprite("TutorialLightCircle", T, "light_circle");
		Tutorial.LightCircle.transform.localScale = Vector3.zero;
		Tutorial.LightCircleTween = Tween<TweenScale>(Tutorial.LightCircle);
		Tutorial.LightCircleTween.from = Vector3.zero;
		Tutorial.LightCirclePosTween = Tween<TweenPosition>(Tutorial.LightCircle);
		Tutorial.HandPointer = B.Sprite("TutorialHandPointer", T, "hand_pointer");
		Tutorial.HandPointerFadeTween = Fade(Tutorial.HandPointer);
		Tutorial.HandPointerTween = Tween<TweenPosition>(Tutorial.HandPointer);
		// The frame sprite gets its own atlas listing the three tilt frames for UISpriteAnimation.
		// The animation is disabled here.
		UISprite Frames = B.Sprite("TutorialMultiFrame", T, "tiltframe1");
		Frames.atlas = new UIAtlas();
		Frames.atlas.spriteNames.AddRange(new[] { "tiltframe1", "tiltframe2", "tiltframe3" });
		Tutorial.MultiFrame = Frames;
		Tutorial.MultiFrameFadeTween = Fade(Frames);
		Tutorial.MultiFrameAnimation = Frames.gameObject.AddComponent<UISpriteAnimation>();
		Tutorial.MultiFrameAnimation.enabled = false;
		// Each entry pairs a target with a tutorial type by casting the index to TutorialTypes;
		// Focus then reads the type's name. A FocusTargets name that was never registered makes
		// B.Find throw a KeyNotFoundException.
		for (int i = 0; i < FocusTargets.Length; i++)
			Tutorial.ArrowTweenAnchorData.Add(Focus(B.Find(FocusTargets[i]).transform, ((TutorialManager.TutorialTypes)i).ToString()));

		// Control selection: the prompt with its two choices and their examples, the (unused) confirmation
		Transform C = Panel("ControlSelection");
		// Full-screen background plus a box holding the prompt label and the two choices.
		Select.ControlBackground = At(B.Add<UIWidget>("ControlBackground", C), 0, 0, 1280, 720).gameObject;
		Select.ControlSelection = B.Go("ControlSelectionBox", C);
		Select.SelectionLabel = B.Label("ControlSelectionLabel", Select.ControlSelection.transform);
		// The example sprites take their names from the manager's JoystickNGUIName and
		// TiltNGUIName fields as they stand when Build reads them. Each sprite sits on its choice
		// button, 150 units either side of the centre.
		B.Sprite(Select.JoystickNGUIName, Btn(A.SetButtonControls, Select.ControlSelection.transform, "Joystick", -150, -50).transform, "joystick");
		B.Sprite(Select.TiltNGUIName, Btn(A.SetTiltControls, Select.ControlSelection.transform, "Tilt", 150, -50).transform, "tilt");
		// The confirmation container is created inactive, with its label and an unnamed sprite
		// inside.
		Select.ControlConfirm = B.Go("ControlConfirm", C, false);
		Select.ConfirmationLabel = B.Label("ControlConfirmLabel", Select.ControlConfirm.transform);
		Select.ConfirmationSprite = B.Sprite("ControlConfirmSprite", Select.ControlConfirm.transform);
	}

	// The sliding panel of a screen the Menu part built
	static Transform Panel(string Screen)
	{
		// Returns the first tween object of the screen's ScreenTweenHandler, which MenuScene.Build
		// makes the screen's Panel widget.
		return B.Find(Screen).GetComponent<ScreenTweenHandler>().TweenObjects[0].transform;
	}

	/// <summary>
	/// Sets the local position (z 0) and the size, then returns the same widget with the type it
	/// was passed, so calls can chain into .gameObject or .transform.
	/// </summary>
	static T At<T>(T W, float X, float Y, int Width, int Height) where T : UIWidget
	{
		W.transform.localPosition = new Vector3(X, Y, 0f);
		W.width = Width;
		W.height = Height;
		return W;
	}

	// Anchors a rect's edges to relative places on a target, inset by Pad
	static void Anchor(UIRect W, Transform Target, float L, float R, float Bottom, float Top, int Pad = 0)
	{
		// Right and top take -Pad, so every edge moves inward. With Pad 8 on a 100x80 button, the
		// icon is inset 8 on each side.
		W.leftAnchor.Set(Target, L, Pad);
		W.rightAnchor.Set(Target, R, -Pad);
		W.bottomAnchor.Set(Target, Bottom, Pad);
		W.topAnchor.Set(Target, Top, -Pad);
	}

	/// <summary>
	/// Every HUD button is 80x36 at the given position. Its label is named after the action with
	/// "Label" appended, and Cockpit looks for that name.
	/// </summary>
	static MenuButtonHandler Btn(A Action, Transform Parent, string Text = "", float X = 0, float Y = 0)
	{
		MenuButtonHandler H = B.Button(Action, Parent, Text);
		At(H.GetComponent<UISprite>(), X, Y, 80, 36);
		return H;
	}

	static T LabelWith<T>(string Name, float X, float Y) where T : Component
	{
		// Labels are 160x30 and always placed under Hud.
		return At(B.Label(Name, Hud), X, Y, 160, 30).gameObject.AddComponent<T>();
	}

	static UIProgressBar Gauge(string Name, float X, float Y)
	{
		// A 60x200 background with the fill sprite as its child. BottomToTop makes the fill rise
		// as the value grows.
		UISprite Back = At(B.Sprite(Name, Hud, "gauge"), X, Y, 60, 200);
		UIProgressBar Bar = Back.gameObject.AddComponent<UIProgressBar>();
		Bar.fillDirection = UIProgressBar.FillDirection.BottomToTop;
		Bar.backgroundWidget = Back;
		Bar.foregroundWidget = B.Sprite(Name + "Fill", Back.transform, "gauge_fill");
		return Bar;
	}

	static GameObject Cockpit(Component Button, int Slot, string Text, ST? State, BT? Type = null)
	{
		GameObject Obj = Button.gameObject;
		// The button's own sprite becomes a 100x80 back at its slot. The icon, named icon_ plus
		// the object name, fills the top 60%, and the label fills the bottom 40%.
		UISprite Back = At(Obj.GetComponent<UISprite>(), -495 + Slot * 110, 0, 100, 80);
		UISprite Icon = B.Sprite(Obj.name + "Icon", Obj.transform, "icon_" + Obj.name);
		// Buttons from Btn already own a label named Name plus "Label", but the plain sprites do
		// not. Without this check a second label would be made and its name would overwrite the
		// entry in B.Named.
		UILabel Label = B.Named.ContainsKey(Obj.name + "Label") ? B.Get<UILabel>(Obj.name + "Label") : B.Label(Obj.name + "Label", Obj.transform);
		Label.text = Text;
		Anchor(Icon, Obj.transform, 0f, 1f, 0.4f, 1f, 8);
		Anchor(Label, Obj.transform, 0f, 1f, 0f, 0.4f, 4);
		// Only the five cockpit calls that pass a BT get a ButtonStateHandler, wired to the back,
		// icon and label.
		if (Type != null)
		{
			ButtonStateHandler H = Obj.AddComponent<ButtonStateHandler>();
			H.Type = Type.Value;
			H.BackgroundSprite = Back;
			H.IconSprite = Icon;
			H.IconLabel = Label;
		}
		// The 100x40 state panel is centred at y 65, so it spans 45 to 85, just above the 80-tall
		// button whose top edge is at 40.
		if (State != null)
		{
			DisplayCurrentButtonState D = Obj.AddComponent<DisplayCurrentButtonState>();
			D.SelectedButtonType = State.Value;
			D.OnOffBG = At(B.Sprite(Obj.name + "StateBG", Obj.transform, "state_bg"), 0, 65, 100, 40);
			D.OnOffLabel = B.Label(Obj.name + "State", D.OnOffBG.transform);
		}
		return Obj;
	}

	// A throttle lever: a vertical scroll bar over its part of the track, touched through its 2D box
	static UIScrollBar Lever(string Name, Transform Parent, Transform Target, float L, float R, EventDelegate.Callback Change, EventDelegate.Callback Release)
	{
		// The widget serves as its own scroll bar background, and the thumb covers 20% of its
		// height. Set(0, false) puts the lever at the bottom without firing onChange.
		UIWidget W = B.Add<UIWidget>(Name, Parent);
		Anchor(W, Target, L, R, 0f, 1f);
		UIScrollBar Bar = W.gameObject.AddComponent<UIScrollBar>();
		Bar.fillDirection = UIProgressBar.FillDirection.BottomToTop;
		Bar.barSize = 0.2f;
		Bar.backgroundWidget = W;
		Bar.foregroundWidget = B.Sprite(Name + "Thumb", W.transform, "throttle_lever");
		Bar.Set(0f, false);
		// Change runs on every value change and Release runs on UIEventTrigger's onRelease. The
		// BoxCollider2D is the touch target; Commands.Find also checks whether it is enabled.
		EventDelegate.Add(Bar.onChange, Change);
		W.gameObject.AddComponent<BoxCollider2D>();
		W.gameObject.AddComponent<Lever_2DNGUI>().LeverObject = B.Go(Name + "Handle", W.transform);
		EventDelegate.Add(W.gameObject.AddComponent<UIEventTrigger>().onRelease, Release);
		return Bar;
	}

	static ThrottleLeverBarHandler LeverBar(string Name, UIWidget Lever)
	{
		UISprite Bar = B.Sprite(Name, Lever.transform.parent, "throttle_bar");
		// Both vertical anchors use relative 0, the lever's bottom.
		Anchor(Bar, Lever.transform, 0.4f, 0.6f, 0f, 0f);
		ThrottleLeverBarHandler H = Bar.gameObject.AddComponent<ThrottleLeverBarHandler>();
		H.BarWidget = Bar;
		return H;
	}

	/// <summary>
	/// Tweens start disabled, so they do not play when the object becomes active. The default
	/// duration is 0.4s.
	/// </summary>
	static T Tween<T>(Component C, float Duration = 0.4f) where T : UITweener
	{
		T Tw = C.gameObject.AddComponent<T>();
		Tw.duration = Duration;
		Tw.enabled = false;
		return Tw;
	}

	// Hidden until its fade tween plays forward
	static TweenAlpha Fade(UIWidget W)
	{
		// The widget's alpha is zeroed now and the tween starts from 0. Its "to" value is left as
		// the component's default.
		W.alpha = 0f;
		TweenAlpha Tw = Tween<TweenAlpha>(W);
		Tw.from = 0f;
		return Tw;
	}

	// The bouncing arrow inside a focus arrow
	static UIWidget ArrowChild(UIWidget Arrow, Vector3 Bounce)
	{
		// The child arrow's position tween runs for 0.5s in PingPong style toward Bounce, and
		// SetTweenBounceBounds receives the tween.
		UISprite Child = B.Sprite(Arrow.name + "Child", Arrow.transform, "arrow");
		TweenPosition Move = Tween<TweenPosition>(Child, 0.5f);
		Move.to = Bounce;
		Move.style = UITweener.Style.PingPong;
		Child.gameObject.AddComponent<SetTweenBounceBounds>().PositionTween = Move;
		return Child;
	}

	// Where a focus widget sits for a tutorial type: arrows left of the target, light circles around it,
	// hands at its bottom, middle or top, frames over it
	static TweenAnchorData Focus(Transform T, string Type)
	{
		// P builds an anchor point on the target with a relative value and an absolute offset.
		UIRect.AnchorPoint P(float Rel, int Abs) { UIRect.AnchorPoint Point = new UIRect.AnchorPoint(); Point.Set(T, Rel, Abs); return Point; }
		// Types are matched by name prefix. For a Hand type whose name contains "Top", Y becomes
		// 0.9; "Bottom" gives 0.1; any other name gives 0.5.
		if (Type.StartsWith("Arrow"))
			return new TweenAnchorData(P(0.5f, 30), P(0f, -10), P(0.5f, -30), P(0f, -110), UIBasicSprite.Flip.Nothing);
		if (Type.StartsWith("Hand"))
		{
			float Y = Type.Contains("Bottom") ? 0.1f : Type.Contains("Top") ? 0.9f : 0.5f;
			return new TweenAnchorData(P(Y, 30), P(0.5f, 30), P(Y, -30), P(0.5f, -30), UIBasicSprite.Flip.Nothing);
		}
		// Any type that starts with neither Arrow nor Hand lands here. Light types get offsets of
		// 20 (1f, 20 and 0f, -20); all others get 0.
		int Pad = Type.StartsWith("Light") ? 20 : 0;
		return new TweenAnchorData(P(1f, Pad), P(1f, Pad), P(0f, -Pad), P(0f, -Pad), UIBasicSprite.Flip.Nothing);
	}

	// References into the other parts, set once every part is built
	public static void Link()
	{
		// MainCamera and GameManager must be in B.Named by now. Controls joins the objects
		// MenuScreenManager treats as in-game only.
		Drag.PrimaryCameraFollow = B.Get<CameraFollow>("MainCamera");
		B.Get<MenuScreenManager>("GameManager").IngameOnlyObjects.Add(Controls);
	}
}
