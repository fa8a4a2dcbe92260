/*
 * Runs a staged in-flight tutorial and drives the message boxes and highlight overlays that go
 * with it. Each frame, Update checks the current stage: it shows that stage's message once no
 * tutorial is active, then hides it when the stage's condition is met or its auto-hide time runs
 * out. ShowMessage starts RunShowMessage, which first waits, with timeouts, for the box and any
 * shared overlay to be free, then fills in the text, anchors the overlay and starts its tweens.
 * HideMessage starts RunHideMessage, which plays the tweens in reverse and fires
 * OnNotificationRemoved to move to the next stage. Finish callbacks clear the busy flags that the
 * next show waits on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene-wide singleton that owns the tutorial stage counter, the message boxes and one shared
/// instance of each highlight overlay. Other code reaches it through Instance.
/// </summary>
public class TutorialManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so it is only usable by code that runs after this object has awoken.
    /// </summary>
    public static TutorialManager Instance;

    /// <summary>
    /// Index into the switch in Update. OnNotificationRemoved is the only place it rises after a
    /// hide. Cases 0 to 8 exist, so any higher value shows nothing more.
    /// </summary>
    int TutorialStage = 0;
    public bool IsTutorialsPaused { get; private set; }
    /// <summary>
    /// Indexed by MessageBoxID. The stages in Update use box 0 for the darkened intro and box 1 for
    /// every other message.
    /// </summary>
    public List<MessageData> MessageDataList = new List<MessageData>();
    /// <summary>
    /// Time scale being eased toward ForcedTimescale in Update. It is written to Time.timeScale
    /// each ramp frame.
    /// </summary>
    float CurTimescale = 1.0f;
    float ForcedTimescale = 1.0f;
    /// <summary>
    /// Set as soon as a show starts and cleared when a hide starts. Update shows a stage's message
    /// only while this is false, so each stage issues one ShowMessage at a time.
    /// </summary>
    bool IsTutorialActive = false;
    /// <summary>
    /// Set when the time progression message is shown and cleared by CancelActiveTutorial. It is
    /// read elsewhere.
    /// </summary>
    public bool AnalyticsSpecialTimeProgressionRecord { get; set; }
    /// <summary>
    /// Set when the camera message is shown and cleared by CancelActiveTutorial.
    /// </summary>
    public bool AnalyticsSpecialCameraRecord { get; set; }

    /// <summary>
    /// Chooses which shared overlay widget highlights the tutorial target. None shows the message
    /// with no overlay.
    /// </summary>
    public enum FocusType {
        VerticalArrow,      //0
        HorizontalArrow,    //1
        LightCircle,        //2
        HandPointer,        //3
        MultiFrame,         //4
        None,               //5
    }

    //Keep in same order as AssetBundle TweenAnchorAssets
    public enum TutorialTypes {
        Arrow_EngineButton,     //0
        Arrow_LandingGearButton,//1
        Arrow_DrivingGearButton,//2
        Arrow_GameplayButtons,  //3
        Arrow_Altimeter,        //4
        Arrow_SwitchCameraButton,//5
        Arrow_MenuButton,       //6
        Arrow_Minimap,          //7
        Arrow_Speedometer,      //8
        Arrow_Throttle,         //9
        Arrow_MinimapZoomIn,    //10
        Arrow_MinimapZoomOut,   //11
        Arrow_NotifcationBox,   //12
        Light_EngineButton,     //13
        Light_LandingGearButton,//14
        Light_DrivingGearButton,//15
        Light_SwitchCameraButton,//16
        Light_MenuButton,       //17
        Light_Minimap,          //18
        Light_MinimapZoomIn,    //19
        Light_MinimapZoomOut,   //20
        Hand_ThrottleBottom,    //21
        Hand_ThrottleTop,       //22
        Hand_JoystickCenter,    //23
        Hand_JoystickBottom,    //24
        Hand_JoystickTop,       //25
        Pos_Joystick,           //26
        Arrow_TimeProgression,  //27
        Arrow_SpecialButton,    //28
        Light_TimeProgression,  //29
        Light_SpecialButton,    //30
        Hand_ThrottleRightTop,  //31
        Hand_ThrottleRightMid,  //32
        None,                   //33
    };

    /// <summary>
    /// There is one instance of each overlay, shared by all message boxes. This is why
    /// RunShowMessage waits for the chosen overlay's tween to stop before reusing it.
    /// </summary>
    public TweenAlpha VerticalArrowTween;
    public TweenAlpha HorizontalArrowTween;
    public TweenScale LightCircleTween;
    public TweenPosition LightCirclePosTween;
    public TweenPosition HandPointerTween;
    public TweenAlpha HandPointerFadeTween;
    public UISpriteAnimation MultiFrameAnimation;
    public TweenAlpha MultiFrameFadeTween;

    public UIWidget VerticalArrow;
    public UIWidget HorizontalArrow;
    public UIWidget LightCircle;
    public UIWidget HandPointer;
    public UIWidget MultiFrame;

    public UIWidget VerticalArrowChildWidget;
    public UIWidget HorizontalArrowChildWidget;
    public UIWidget DarkBackground;

    //All these values are auto populated
    [Header("Auto populated in the editor via Update Arrow Tween Anchors")]
    public List<TweenAnchorData> ArrowTweenAnchorData = new List<TweenAnchorData>();

    /// <summary>
    /// While true, Update eases Time.timeScale toward ForcedTimescale. It is set from
    /// PauseWhileActive when a message is shown.
    /// </summary>
    bool WantForcedTimescale = false;
    /// <summary>
    /// Seconds of scaled time since the last hide advanced the stage. Each stage compares it
    /// against its own delay before showing its message.
    /// </summary>
    float TimeSinceLastTutorialMessage = 0.0f;
    /// <summary>
    /// Set by a hide so that the ramp stops forcing the time scale once it is back at 1.
    /// </summary>
    bool UnforceNextTimescaleMatch = false;

    /// <summary>
    /// There is a single field for each delegate, reassigned whenever a callback is registered.
    /// RemoveOnFinished therefore always targets the most recently created delegate, not one tied
    /// to a particular box.
    /// </summary>
    EventDelegate EndMessageDelegate = null;
    EventDelegate EndTweenDelegate = null;
    /// <summary>
    /// Set by the skip button and only acted on in stage 0. It is reset when a message is removed
    /// or the tutorial is cancelled.
    /// </summary>
    bool HasSkipTapped = false;

    /// <summary>
    /// Set during stage 3, where the message depends on the control mode. OnChangeControls then
    /// cancels the active message so the stage can show the right one again.
    /// </summary>
    bool ResetActiveIfControlsChanged = false;
    bool HasCompletedReverseTutorial = false;

    /// <summary>
    /// One timeout counter shared by every wait loop in RunShowMessage. It is reset to zero after
    /// each loop.
    /// </summary>
    float RunShowWaitSkip = 0.0f;
    /// <summary>
    /// Timeout counter for RunHideMessage's wait on a still-running box tween.
    /// </summary>
    float OverrideTimeWait = 0.0f;

    void Awake() {
        Instance = this;
    }

    void Start() {
        // Resets the stage to 0 and clears all flags before the first Update. HideMessage only
        // acts on boxes that are fully shown.
        CancelActiveTutorial(true, true);
    }

    void Update() {
        // Pausing or leaving the in-game state freezes everything below: the stage timer, the time
        // scale ramp, auto-hide countdowns and stage progress.
        if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame || IsTutorialsPaused) {
            return;
        }
        TimeSinceLastTutorialMessage += Time.deltaTime;
        // Eases at half a unit per real second. At 60 fps, unscaledDeltaTime is about 0.0167, so
        // Speed is about 0.0083 a frame, and going from 1 to 0 takes about 120 frames, or 2
        // seconds. Unscaled time keeps the ramp moving even when the time scale reaches 0.
        if (WantForcedTimescale && ForcedTimescale != Time.timeScale) {
            float Speed = (Time.unscaledDeltaTime * 0.5f);
            bool IsGoingUp = ForcedTimescale > CurTimescale;
            if (IsGoingUp) {
                // Clamps to the target so the ramp never overshoots it. This lets the equality
                // check below succeed exactly.
                CurTimescale = CurTimescale + Speed >= ForcedTimescale ? ForcedTimescale : CurTimescale + Speed;
            } else {
                CurTimescale = CurTimescale - Speed <= ForcedTimescale ? ForcedTimescale : CurTimescale - Speed;
            }
            Time.timeScale = CurTimescale;
            // Only after a hide has asked to unforce, and the ramp has landed back on the target,
            // does forcing stop. FlightManager is then told to reapply its own time scale.
            if (UnforceNextTimescaleMatch && ForcedTimescale == CurTimescale) {
                WantForcedTimescale = false;
                UnforceNextTimescaleMatch = false;
                FlightManager.Instance.UpdateTimescaleDoubleSpeed();
            }
        }
        // Counts in real time, so a message auto-hides on schedule even while the time scale is
        // forced to 0. For example, an AutoHideTime of 4 hides the box after 4 real seconds.
        for (int i = 0; i < MessageDataList.Count; i++) {
            if (MessageDataList[i].AutoHide) {
                MessageDataList[i].CurHideTime += Time.unscaledDeltaTime;
                if (MessageDataList[i].CurHideTime >= MessageDataList[i].HideTime) {
                    // Sends the callback, so an auto-hide advances the stage. Stages 5 to 8 have
                    // no completion check of their own and depend on this.
                    HideMessage(i, true);
                    // Stops the countdown so this box is not asked to hide again on later frames.
                    MessageDataList[i].AutoHide = false;
                }
            }
        }

        // Every stage follows the same pattern. If the intro has been seen, it skips ahead one
        // stage per frame, so a returning player goes from 0 past 8 in nine frames. Otherwise it
        // shows the message after the stage's delay, and on later frames it hides it when the
        // stage's goal is met. The hide's callback then increments the stage.
        switch (TutorialStage) {
            case 0: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    // The elapsed time can never be negative, so the intro waits only for no
                    // tutorial to be active.
                    if (TimeSinceLastTutorialMessage >= 0.0f && !IsTutorialActive) {
                        // The only message that darkens the background. It has no auto-hide, so it
                        // stays until the skip tap below hides box 0.
                        ShowMessage("[FF8800]Let's see what you've got pilot![-]", "I'll take you through the flight basics but from there you're on your own so listen carefully!\n[FF0000]Tap to continue![-]", 0, 0.0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);
                    } else if (HasSkipTapped) {
                        HideMessage(0);
                    } else if (DarkBackground.cachedGameObject.activeSelf == false) {
                        DarkBackground.cachedGameObject.SetActive(true);
                    }
                    break;
                }
            case 1: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    if (TimeSinceLastTutorialMessage >= 0.0f && !IsTutorialActive) {
                        // The light circle is anchored on the engine button with no second target,
                        // so it does not move. The message clears once the engine reports started.
                        ShowMessage("[FF8800]Start the engine![-]", "Tap the engine button to start the engine.", 1, 0.0f, TutorialTypes.Light_EngineButton, FocusType.LightCircle, TutorialTypes.None);
                    } else if (FlightManager.Instance.IsEngineStarted) {
                        HideMessage(1);
                    }
                    break;
                }
            case 2: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    if (TimeSinceLastTutorialMessage >= 1.0f && !IsTutorialActive) {
                        // The hand pointer travels from the bottom of the throttle to its top,
                        // taking 2 seconds for each pass. The message hides when the absolute
                        // engine target of the current plane reaches 0.8.
                        ShowMessage("[FF8800]Increase throttle[-]", "Great! Now slide the plane throttle upwards to start moving.", 1, 0.0f, TutorialTypes.Hand_ThrottleBottom, FocusType.HandPointer, TutorialTypes.Hand_ThrottleTop, false, 2.0f);
                    } else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) >= 0.8f) {
                        HideMessage(1);
                    }
                    break;
                }
            case 3: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    // Set every frame in this stage so that a control change mid-stage cancels the
                    // message. The case matching the new mode then shows its message again.
                    ResetActiveIfControlsChanged = true;
                    switch (GameManager.Instance.ActiveControlMode) {
                        case GameManager.ControlModes.Buttons: {
                                if (TimeSinceLastTutorialMessage >= 1.0f && !IsTutorialActive) {
                                    ShowMessage("[FF8800]Pull back the joystick![-]", "Keep the joystick pulled down until your plane lifts off the ground!", 1, 0.0f, TutorialTypes.Hand_JoystickCenter, FocusType.HandPointer, TutorialTypes.Hand_JoystickBottom, false, 2.0f);
                                } else if (!FlightManager.Instance.IsOnGround) {
                                    HideMessage(1);
                                }
                                break;
                            }
                        case GameManager.ControlModes.Accelerometer: {
                                if (TimeSinceLastTutorialMessage >= 1.0f && !IsTutorialActive) {
                                    // A TweenDuration of 0.5 becomes a 2 frames-per-second loop of
                                    // the sprite frames that share the given name prefix, shown at
                                    // the joystick position.
                                    ShowMessage("[FF8800]Tilt back your device![-]", "Keep your device tilted back until your plane lifts off the ground!", 1, 0.0f, TutorialTypes.Pos_Joystick, FocusType.MultiFrame, TutorialTypes.None, false, 0.5f, "tiltframe");
                                } else if (!FlightManager.Instance.IsOnGround) {
                                    HideMessage(1);
                                }
                                break;
                            }
                    }
                    break;
                }
            case 4: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    if (TimeSinceLastTutorialMessage >= 1.0f && !IsTutorialActive) {
                        ShowMessage("[FF8800]Reach an altitude of 200FT[-]", "We're off the ground! Now bring the plane up to a safe altitude of 200FT", 1, 0.0f, TutorialTypes.Arrow_Altimeter, FocusType.HorizontalArrow, TutorialTypes.None);
                    } else if (FlightManager.Instance.Altitude >= 200.0f) {
                        HideMessage(1);
                    }
                    break;
                }
            case 5: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    if (TimeSinceLastTutorialMessage >= 1.0f && !IsTutorialActive) {
                        if (LevelManager.Instance.CollectableEnabled) {
                            // No target and an 8-second auto-hide. The stage advances through the
                            // auto-hide in Update.
                            ShowMessage("[FF8800]Gold rings![-]", "You're free to fly around and explore but look out for the 100 gold rings hidden around the map too!", 1, 8.0f);
                        } else {
                            ShowMessage("[FF8800]Explore![-]", "You're free to fly around and explore the island, practise landings or perform some stunts!", 1, 8.0f);
                        }
                    }
                    break;
                }
            case 6: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    if (TimeSinceLastTutorialMessage >= 3.0f && !IsTutorialActive) {
                        ShowMessage("[FF8800]Camera angles![-]", "Tap this button to rotate between the different camera angles!", 1, 4.0f, TutorialTypes.Arrow_SwitchCameraButton, FocusType.HorizontalArrow, TutorialTypes.None);
                        // Set when the message is shown, not when the button is used.
                        AnalyticsSpecialCameraRecord = true;
                    }
                    break;
                }
            case 7: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    if (TimeSinceLastTutorialMessage >= 2.0f && !IsTutorialActive) {
                        ShowMessage("[FF8800]Want to speed up the flight?[-]", "Tap this button to toggle between fast and normal time progression!", 1, 4.0f, TutorialTypes.Arrow_TimeProgression, FocusType.HorizontalArrow, TutorialTypes.None);
                        AnalyticsSpecialTimeProgressionRecord = true;
                    }
                    break;
                }
            case 8: {
                    if (SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial) {
                        TutorialStage++;
                        return;
                    }
                    if (TimeSinceLastTutorialMessage >= 1.0f && !IsTutorialActive) {
                        if (LevelManager.Instance.CollectableEnabled) {
                            ShowMessage("[FF8800]Good luck pilot![-]", "You're on your own from here pilot! Explore the island and collect all 100 gold rings!", 1, 6.0f);
                        } else {
                            ShowMessage("[FF8800]Good luck pilot![-]", "You're on your own from here pilot! Have fun exploring the island!", 1, 6.0f);
                        }
                        // Marked as seen when the last message is shown. On the next frame the
                        // guard above moves the stage past 8, so no further case runs, while this
                        // message still auto-hides after 6 seconds.
                        SaveDataManager.Instance.PlayerAnalytics.HasSeenIntroTutorial = true;
                    }
                    break;
                }
        }
    }

    //Initiates a message to show to the player
    public void ShowMessage(string Heading, string Description, int MessageBoxID, float AutoHideTime = 0.0f,
            TutorialTypes Type = TutorialTypes.None, FocusType SelectedFocusType = FocusType.None, TutorialTypes TypeTo = TutorialTypes.None,
            bool DarkenBackground = false, float TweenDuration = 0.0f, string SpriteAnimPrefix = "", bool PauseWhileActive = false) {
        // Returns at once. The message appears only after RunShowMessage has finished its waits.
        StartCoroutine(RunShowMessage(Heading, Description, MessageBoxID, AutoHideTime, Type, SelectedFocusType, TypeTo, DarkenBackground, TweenDuration, SpriteAnimPrefix, PauseWhileActive));
    }

    //Handles checking all other tweeners aren't in use, starting new tweens and setting message values
    IEnumerator RunShowMessage(string Heading, string Description, int MessageBoxID, float AutoHideTime = 0.0f,
            TutorialTypes Type = TutorialTypes.None, FocusType SelectedFocusType = FocusType.None, TutorialTypes TypeTo = TutorialTypes.None,
            bool DarkenBackground = false, float TweenDuration = 0.0f, string SpriteAnimPrefix = "", bool PauseWhileActive = false) {
        // Runs before the first yield, so IsTutorialActive is already true on the same frame as
        // the show request. This stops Update from requesting a second message during the waits.
        OnNotificationStarted(MessageBoxID);

        // Each wait below polls once a frame and forces its flag off after a timeout. In the worst
        // case the waits add up to about 1 + 0.5 + 0.5 + 0.5 + 0.75 + 6 × 0.5 = 6.25 real seconds.
        // Unscaled time keeps them progressing even at a time scale of 0.
        var MessageBox = MessageDataList[MessageBoxID];
        while (MessageBox.Tween.enabled) {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 1.0f) {
                MessageBox.Tween.enabled = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0.0f;
        if (MessageBox.FocusTween != null) {
            while (MessageBox.FocusTween.enabled) {
                RunShowWaitSkip += Time.unscaledDeltaTime;
                if (RunShowWaitSkip >= 0.5f) {
                    MessageBox.FocusTween.enabled = false;
                }
                yield return null;
            }
            RunShowWaitSkip = 0.0f;
            // Waits for pending finish callbacks on the previous focus tween, such as the hand
            // cycle, to be consumed. If they aren't, it clears them after half a second.
            while (MessageBox.FocusTween.onFinished.Count > 0) {
                RunShowWaitSkip += Time.unscaledDeltaTime;
                if (RunShowWaitSkip >= 0.5f) {
                    MessageBox.FocusTween.onFinished.Clear();
                }
                yield return null;
            }
            RunShowWaitSkip = 0.0f;
        }
        if (MessageBox.PosTween != null) {
            while (MessageBox.PosTween.enabled) {
                RunShowWaitSkip += Time.unscaledDeltaTime;
                if (RunShowWaitSkip >= 0.5f) {
                    MessageBox.PosTween.enabled = false;
                }
                yield return null;
            }
            RunShowWaitSkip = 0.0f;
        }
        // Waits on the shared widget that the new message will use, even if the previous message
        // used a different overlay.
        switch (SelectedFocusType) {
            case FocusType.VerticalArrow: {
                    while (VerticalArrowTween.enabled) {
                        RunShowWaitSkip += Time.unscaledDeltaTime;
                        if (RunShowWaitSkip >= 0.5f) {
                            VerticalArrowTween.enabled = false;
                        }
                        yield return null;
                    }
                    RunShowWaitSkip = 0.0f;
                    break;
                }
            case FocusType.HorizontalArrow: {
                    while (HorizontalArrowTween.enabled) {
                        RunShowWaitSkip += Time.unscaledDeltaTime;
                        if (RunShowWaitSkip >= 0.5f) {
                            HorizontalArrowTween.enabled = false;
                        }
                        yield return null;
                    }
                    RunShowWaitSkip = 0.0f;
                    break;
                }
            case FocusType.LightCircle: {
                    while (LightCircleTween.enabled) {
                        RunShowWaitSkip += Time.unscaledDeltaTime;
                        if (RunShowWaitSkip >= 0.75f) {
                            LightCircleTween.enabled = false;
                        }
                        yield return null;
                    }
                    RunShowWaitSkip = 0.0f;
                    break;
                }
            case FocusType.HandPointer: {
                    while (HandPointerFadeTween.enabled) {
                        RunShowWaitSkip += Time.unscaledDeltaTime;
                        if (RunShowWaitSkip >= 0.5f) {
                            HandPointerFadeTween.enabled = false;
                        }
                        yield return null;
                    }
                    RunShowWaitSkip = 0.0f;
                    break;
                }
            case FocusType.MultiFrame: {
                    while (MultiFrameFadeTween.enabled) {
                        RunShowWaitSkip += Time.unscaledDeltaTime;
                        if (RunShowWaitSkip >= 0.5f) {
                            MultiFrameFadeTween.enabled = false;
                        }
                        yield return null;
                    }
                    RunShowWaitSkip = 0.0f;
                    break;
                }
        }
        // These flags are cleared by FinishHideMessage, FinishHideTween and RunHideMessage.
        // Waiting on them stops the box from being refilled while its previous hide is still in
        // flight.
        while (MessageBox.MessageInUse) {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 0.5f) {
                MessageBox.MessageInUse = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0.0f;
        while (MessageBox.TweenInUse) {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 0.5f) {
                MessageBox.TweenInUse = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0.0f;
        while (MessageBox.WaitingOnHide) {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 0.5f) {
                MessageBox.WaitingOnHide = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0.0f;
        while (MessageBox.MessageHideRequested) {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 0.5f) {
                MessageBox.MessageHideRequested = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0.0f;
        while (MessageBox.WaitingOnTweenHide) {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 0.5f) {
                MessageBox.WaitingOnTweenHide = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0.0f;
        // A previous pause-while-active message must finish its ramp, or be timed out, before this
        // message sets its own target.
        while (WantForcedTimescale) {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 0.5f) {
                WantForcedTimescale = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0.0f;
        // Delays the setup to the end of the frame, after that frame's other updates have run.
        yield return new WaitForEndOfFrame();
        UnforceNextTimescaleMatch = false;
        DarkBackground.cachedGameObject.SetActive(DarkenBackground);
        WantForcedTimescale = PauseWhileActive;
        // With PauseWhileActive, Update eases the game toward a standstill. Otherwise the target
        // is 1, and because WantForcedTimescale is false no ramp runs.
        ForcedTimescale = PauseWhileActive ? (0.0f) : 1.0f;
        MessageBox.MessageInUse = true;
        MessageBox.Tween.gameObject.SetActive(true);
        MessageBox.MessageHeading.text = Heading;
        MessageBox.MessageDescription.text = Description;
        // An AutoHideTime of 0 or less disables auto-hide, so the message stays until something
        // calls HideMessage.
        MessageBox.AutoHide = AutoHideTime > 0.0f;
        MessageBox.CurHideTime = 0.0f;
        MessageBox.HideTime = AutoHideTime;
        MessageBox.Tween.PlayForward();

        // The index is the enum's integer value, so Light_EngineButton reads entry 13. With Type
        // None the data is null, and SetWidgetAnchors and the arrow cases read it without a check.
        var AnchorData = (Type == TutorialTypes.None) ? null : ArrowTweenAnchorData[(int)Type];
        SetTweenBounceBounds BounceBounds = null;
        switch (SelectedFocusType) {
            case FocusType.VerticalArrow: {
                    MessageBox.FocusTween = VerticalArrowTween;
                    // The widget is anchored before the bounce bounds are updated, so the bounce
                    // is computed around the new target.
                    SetWidgetAnchors(VerticalArrow, AnchorData);
                    BounceBounds = VerticalArrowChildWidget.GetComponent<SetTweenBounceBounds>();
                    BounceBounds.UpdateBounds();
                    VerticalArrowChildWidget.GetComponent<UISprite>().flip = AnchorData.Flip;
                    VerticalArrowTween.PlayForward();
                    BounceBounds.PlayTween();
                    // The bounce's position tween is recorded so that later shows and hides can
                    // wait on and reset it.
                    MessageBox.PosTween = BounceBounds.PositionTween;
                    break;
                }
            case FocusType.HorizontalArrow: {
                    MessageBox.FocusTween = HorizontalArrowTween;
                    SetWidgetAnchors(HorizontalArrow, AnchorData);
                    BounceBounds = HorizontalArrowChildWidget.GetComponent<SetTweenBounceBounds>();
                    BounceBounds.UpdateBounds();
                    HorizontalArrowChildWidget.GetComponent<UISprite>().flip = AnchorData.Flip;
                    HorizontalArrowTween.PlayForward();
                    BounceBounds.PlayTween();
                    MessageBox.PosTween = BounceBounds.PositionTween;
                    break;
                }
            case FocusType.LightCircle: {
                    MessageBox.FocusTween = LightCircleTween;
                    // The widget is anchored to the destination first so that its local position
                    // can be read as the tween's end point. The anchoring at the start target that
                    // follows moves it back and provides the start point. Swapping these steps
                    // would leave the circle at the destination.
                    if (TypeTo != TutorialTypes.None) {
                        SetWidgetAnchors(LightCircle, ArrowTweenAnchorData[(int)TypeTo]);
                        LightCirclePosTween.to = LightCircle.cachedTransform.localPosition;
                    }
                    SetWidgetAnchors(LightCircle, AnchorData);
                    if (TypeTo != TutorialTypes.None) {
                        LightCirclePosTween.from = LightCircle.cachedTransform.localPosition;
                        LightCirclePosTween.PlayForward();
                    }
                    LightCircleTween.PlayForward();
                    MessageBox.PosTween = (TypeTo != TutorialTypes.None) ? LightCirclePosTween : null;

                    break;
                }
            case FocusType.HandPointer: {
                    MessageBox.FocusTween = HandPointerFadeTween;
                    if (TypeTo == TutorialTypes.None) {
                        Debug.LogError("HandPointer must have a TypeTo!");
                    }
                    // Uses the same anchor-and-read order as the light circle, so the pointer ends
                    // up placed at its start point before the travel begins.
                    SetWidgetAnchors(HandPointer, ArrowTweenAnchorData[(int)TypeTo]);
                    HandPointerTween.to = HandPointer.cachedTransform.localPosition;
                    SetWidgetAnchors(HandPointer, AnchorData);
                    HandPointerTween.from = HandPointer.cachedTransform.localPosition;
                    HandPointerTween.PlayForward();
                    HandPointerFadeTween.PlayForward();
                    MessageBox.PosTween = HandPointerTween;
                    // Starts a loop: the travel finishes, the pointer fades out, resets and fades
                    // in, then travels again. Each step registers the next until a hide is
                    // requested.
                    EndTweenDelegate = new EventDelegate(() => { FadeOutHandTween(MessageBoxID); });
                    MessageBox.PosTween.SetOnFinished(EndTweenDelegate);
                    break;
                }
            case FocusType.MultiFrame: {
                    MessageBox.FocusTween = MultiFrameFadeTween;
                    SetWidgetAnchors(MultiFrame, AnchorData);
                    // Turns the duration into a frame rate, rounded up: 0.5 gives 2 and 0.3 gives
                    // 4. A duration of 0 divides to infinity before the conversion.
                    MultiFrameAnimation.framesPerSecond = Mathf.CeilToInt(1.0f / TweenDuration);
                    MultiFrameAnimation.namePrefix = SpriteAnimPrefix;
                    MultiFrameAnimation.loop = true;
                    MultiFrameAnimation.enabled = true;
                    MultiFrameAnimation.Play();
                    MultiFrameFadeTween.PlayForward();
                    MessageBox.PosTween = null;
                    break;
                }
            case FocusType.None: {
                    MessageBox.FocusTween = null;
                    MessageBox.PosTween = null;
                    break;
                }
        }

        if (MessageBox.FocusTween != null) {
            // Marks the shared overlay as busy until FinishHideTween runs after its fade-out.
            MessageBox.TweenInUse = true;
        }
        if (MessageBox.PosTween != null) {
            // Only a positive duration replaces the position tween's own duration. Stage 2 passes
            // 2, so each pass of the hand takes 2 seconds.
            if (TweenDuration > 0.0f) {
                MessageBox.PosTween.duration = TweenDuration;
            }
        }
        // Set only at the very end. A hide requested before this point returns false and does
        // nothing, but Update retries its completion check every frame, so the hide happens once
        // the message is shown.
        MessageBox.FullyShown = true;
    }

    //Handles fading out a movable arrow or hand for a specified message box
    void FadeOutHandTween(int MessageBoxID) {
        // Runs when the pointer's travel finishes, and fades the pointer out.
        var MessageBox = MessageDataList[MessageBoxID];
        MessageBox.PosTween.RemoveOnFinished(EndMessageDelegate);
        // Once a hide has been requested, no fade-in is chained. The reverse below then only fades
        // the pointer away.
        if (!MessageBox.MessageHideRequested) {
            EndTweenDelegate = new EventDelegate(() => { FadeInHandTween(MessageBoxID); });
            MessageBox.FocusTween.SetOnFinished(EndTweenDelegate);
        }
        MessageBox.FocusTween.PlayReverse();
    }

    //Handles fading in a movable arrow or hand for a specified message box when the "fade out time" has ended
    void FadeInHandTween(int MessageBoxID) {
        // Runs once the pointer has faded out. Resetting the position tween puts the pointer back
        // at its start before it fades in again.
        var MessageBox = MessageDataList[MessageBoxID];
        MessageBox.FocusTween.RemoveOnFinished(EndMessageDelegate);
        if (MessageBox.MessageHideRequested) {
            return;
        }
        MessageBox.PosTween.ResetToBeginning();
        EndTweenDelegate = new EventDelegate(() => { ReplayHandTween(MessageBoxID); });
        MessageBox.FocusTween.SetOnFinished(EndTweenDelegate);
        MessageBox.FocusTween.PlayForward();
    }

    //Handles replaying a movable arrow or hand for a specified message box when the "fade in time" has ended
    void ReplayHandTween(int MessageBoxID) {
        // Runs once the pointer has faded back in, and restarts the travel with the fade-out
        // chained after it.
        var MessageBox = MessageDataList[MessageBoxID];
        MessageBox.FocusTween.RemoveOnFinished(EndMessageDelegate);
        if (MessageBox.MessageHideRequested) {
            return;
        }
        EndTweenDelegate = new EventDelegate(() => { FadeOutHandTween(MessageBoxID); });
        MessageBox.PosTween.SetOnFinished(EndTweenDelegate);
        MessageBox.PosTween.PlayForward();
    }

    //When using movable objects, sets their anchors each time so they don't "just appear" in the center
    void SetWidgetAnchors(UIWidget InWidget, TweenAnchorData AnchorData) {
        // Entries 0 to 3 of the anchor array are taken in top, right, bottom, left order.
        InWidget.topAnchor = AnchorData.Anchor[0];
        InWidget.rightAnchor = AnchorData.Anchor[1];
        InWidget.bottomAnchor = AnchorData.Anchor[2];
        InWidget.leftAnchor = AnchorData.Anchor[3];
        // Anchors are applied on enable and refreshed right away, so the widget jumps to its
        // target before becoming visible.
        InWidget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        InWidget.ResetAndUpdateAnchors();
    }

    //Requests a message to hide
    public bool HideMessage(int MessageBoxID, bool SendCallback = true) {
        // Returns true only when a hide was started. Boxes that are still showing, or already
        // hiding, are left alone.
        if (MessageDataList[MessageBoxID].FullyShown) {
            StartCoroutine(RunHideMessage(MessageBoxID, SendCallback));
            return true;
        }
        return false;
    }

    //Runs the message hide tween to fade away the message
    public IEnumerator RunHideMessage(int MessageBoxID, bool SendCallback = true) {
        var MessageBox = MessageDataList[MessageBoxID];
        // Cleared first, so the repeated HideMessage calls Update makes on later frames return
        // false.
        MessageBox.FullyShown = false;
        if (MessageBox.MessageHideRequested) {
            yield break;
        }
        MessageBox.MessageHideRequested = true;
        // If the box is still fading in, waits up to 3 real seconds. It then stops the tween and
        // finishes the hide without a fade.
        while (MessageBox.Tween.enabled) {
            OverrideTimeWait += Time.unscaledDeltaTime;
            if (OverrideTimeWait >= 3.0f) {
                MessageBox.Tween.enabled = false;
                FinishHideMessage(MessageBoxID);
                OverrideTimeWait = 0.0f;
            }
            yield return null;
        }
        OverrideTimeWait = 0.0f;
        if (MessageBox.Tween != null) {
            MessageBox.WaitingOnHide = true;
            // The box tween is read as a TweenAlpha. If its alpha is already at about 0, nothing
            // is left to fade and the hide finishes immediately.
            if (Mathf.Approximately((MessageBox.Tween as TweenAlpha).value, 0.0f)) {
                FinishHideMessage(MessageBoxID);
            } else {
                // Fades the box out. FinishHideMessage then frees the box once the reverse play
                // ends.
                MessageBox.Tween.PlayReverse();
                EndMessageDelegate = new EventDelegate(() => { FinishHideMessage(MessageBoxID); });
                MessageBox.Tween.SetOnFinished(EndMessageDelegate);
            }
        }
        if (MessageBox.FocusTween != null) {
            MessageBox.WaitingOnTweenHide = true;
            if (MessageBox.FocusTween.onFinished.Count > 0) {
                MessageBox.FocusTween.RemoveOnFinished(EndMessageDelegate);
            }
            // The overlay fades out alongside the box. FinishHideTween resets it and releases it
            // for the next message.
            MessageBox.FocusTween.PlayReverse();
            EndTweenDelegate = new EventDelegate(() => { FinishHideTween(MessageBoxID); });
            MessageBox.FocusTween.SetOnFinished(EndTweenDelegate);
        }
        if (MessageBox.PosTween != null) {
            if (MessageBox.PosTween.onFinished.Count > 0) {
                MessageBox.PosTween.RemoveOnFinished(EndMessageDelegate);
            }
        }
        IsTutorialActive = false;
        // Together with UnforceNextTimescaleMatch, this makes Update ease the time scale back to 1
        // and then stop forcing it. This has an effect only if a pause-while-active message had
        // turned forcing on.
        ForcedTimescale = 1.0f;
        UnforceNextTimescaleMatch = true;
        // With the callback, the stage advances and the stage timer restarts. A cancel passes
        // false so the stage stays where it is.
        if (SendCallback) {
            OnNotificationRemoved(MessageBoxID);
        }
        // Everything after the wait loop runs within one frame, so this flag is set only while
        // that loop is waiting.
        MessageDataList[MessageBoxID].MessageHideRequested = false;
    }

    //Finishes hiding a message once its fade out has ended
    void FinishHideMessage(int MessageBoxID) {
        var MessageBox = MessageDataList[MessageBoxID];
        MessageBox.Tween.RemoveOnFinished(EndMessageDelegate);
        // Only box 0, the one the darkened intro uses, turns the dark background off.
        if (DarkBackground.cachedGameObject.activeInHierarchy && MessageBoxID == 0) {
            DarkBackground.cachedGameObject.SetActive(false);
        }
        // Clearing these lets a pending RunShowMessage for this box proceed.
        MessageBox.MessageInUse = false;
        MessageBox.WaitingOnHide = false;
    }

    //Finishes fading out tweens to reset their tween to the start values
    void FinishHideTween(int MessageBoxID) {
        var MessageBox = MessageDataList[MessageBoxID];
        MessageBox.FocusTween.RemoveOnFinished(EndTweenDelegate);
        if (MessageBox.PosTween != null) {
            // Puts the moving overlay back at its start and stops it, so the next message that
            // uses it does not begin mid-path.
            MessageBox.PosTween.ResetToBeginning();
            MessageBox.PosTween.enabled = false;
        }
        // There is one sprite animation for all boxes, so it is stopped whenever any box's overlay
        // finishes hiding.
        if (MultiFrameAnimation.isActiveAndEnabled) {
            MultiFrameAnimation.enabled = false;
        }
        MessageBox.TweenInUse = false;
        MessageBox.WaitingOnTweenHide = false;
    }

    //Hides all active messages
    public void HideAllMessages(bool SendCallback = true) {
        // Boxes that aren't fully shown are skipped by HideMessage.
        for (int i = 0; i < MessageDataList.Count; i++) {
            HideMessage(i, SendCallback);
        }
    }

    //When the skip button gets tapped
    public void OnSkipTapped() {
        HasSkipTapped = true;
    }

    //Called when the game is paused or not paused
    public void SetTutorialsPaused(bool IsPaused) {
        // Only Update checks this, so running show and hide coroutines keep going while paused.
        IsTutorialsPaused = IsPaused;
    }

    //When a message box starts hiding
    public void OnNotificationRemoved(int MessageBoxID) {
        // Ignores which box was removed. Any hide with a callback moves the tutorial forward one
        // stage.
        TutorialStage++;
        TimeSinceLastTutorialMessage = 0.0f;
        HasSkipTapped = false;
    }

    //When a message box starts showing
    public void OnNotificationStarted(int MessageBoxID) {
        // Ignores the box id. Any show marks the tutorial as active.
        IsTutorialActive = true;
    }

    //Cancels the active tutorial and hides all messages
    public void CancelActiveTutorial(bool ResetStage = false, bool DoCallback = true) {
        // Hides that finish within this call can advance the stage through their callbacks. The
        // reset below comes after them and overwrites the stage with 0.
        HideAllMessages(DoCallback);
        IsTutorialActive = false;
        UnforceNextTimescaleMatch = false;
        // Stops the ramp at whatever time scale it has reached. It does not write Time.timeScale
        // here.
        WantForcedTimescale = false;
        HasSkipTapped = false;
        IsTutorialsPaused = false;
        AnalyticsSpecialCameraRecord = false;
        AnalyticsSpecialTimeProgressionRecord = false;
        if (ResetStage) {
            TutorialStage = 0;
        }
    }

    //When the player changes controls
    public void OnChangeControls() {
        if (ResetActiveIfControlsChanged) {
            // Neither resets the stage nor sends callbacks, so the current stage shows its message
            // again, this time for the new control mode.
            CancelActiveTutorial(false, false);
        }
    }

    //When the player restart's their level
    public void ResetTutorials() {
        // Returns to stage 0 without callbacks, so none of the hides started here advance the
        // stage.
        CancelActiveTutorial(true, false);
    }
}
