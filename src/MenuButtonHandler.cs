/*
 * Turns a tap on a menu or in-game button into one game action, chosen per button by an enum set
 * on the component, and then plays feedback. OnClick and OnPress are the two entry points. The
 * RequireClickAction and SendAgainOnRelease flags decide which of them reaches RunAction and
 * whether a release fires a second time. RunAction switches on CurrentButtonAction and mostly
 * forwards to singleton managers through their Instance properties, often logging an analytics tap
 * event first. Values with no case fall to default, which marks the tap unhandled so a deny sound
 * plays instead of the click sound; haptic feedback follows either way.
 */
using UnityEngine;

public class MenuButtonHandler : MonoBehaviour
{
    // What will happen when the button is 
    // activated
    public enum ButtonAction
    {
        Back,
        // Intro
        IntroPlay,
        IntroMoreGames,
        // Level Menu
        LevelSelectNextPage,
        LevelSelectPrevPage,
        // Brief
        BriefContinue,
        // Rewards Notify
        CloseRewardsNotify,
        // Plane Info
        IABMoreCoins,
        IABPurchaseCoinPack1,
        IABPurchaseCoinPack2,
        IABPurchaseCoinPack3,
        // Misc
        CloseMessagePopup,
        CloseIABMoreCoins,
        QuestionPopupYes,
        QuestionPopupNo,
        Options,
        BackscreenYes,
        BackscreenNo,
        BackscreenRate,
        // Plane select
        ScreenLockOverlay,
        RightPlaneSelectButton,
        PlaneUnlockedPopupBox,
        StarsTotalClicked,
        // In game overlay
        ResumeGame,
        GameHelp,
        RetryLevel,
        QuitLevelToMenu,
        // Complete screen
        CompleteReturnToMenu,
        ClearSaveData,
        // Screen Lock Screen
        ShowScreenLock,
        // Control Selection
        SetButtonControls,
        SetTiltControls,
        // Plane Unlocked Popup
        PlaneUnlockedPopupBoxSkip,
        // Brief Screen
        ExplainCashPerStar,
        RingTotalClicked,
        // Ring screen
        CloseRingPopup,
        // Feedback
        GiveFeedback,
        FeedbackContactButton,
        CloseFeedbackPopup,
        // Debug
        EngineToggle,
        LandingGearToggle,
        ResetAndFreezePlane,
        UnFreezePlane,
        ReverseToggle,
        DownloadHDMap,
        RemoveHDMap,
        DebugThunder,
        DebugSunny,
        // Orientation
        MinimapZoomIn,
        MinimapZoomOut,
        NextCamera,
        ToggleDoubleSpeed,
        // Shared controls
        ToggleSpecial,
        LowerPlaneStrengthMultiplier,
		RaisePlaneStrengthMultiplier,
        
        ClassStatsInfo,

        DebugMode

    }

    // Public vars
    public ButtonAction CurrentButtonAction;
    /// <summary>
    /// When true, only OnClick runs the action and OnPress returns early; when false, it is the
    /// other way round. Exactly one of the two paths is active for a given button.
    /// </summary>
    public bool RequireClickAction;
    /// <summary>
    /// Read only on the press path, where true makes a release run the action a second time with
    /// IsDown false. ToggleSpecial also reads it to choose between held and toggled behaviour.
    /// </summary>
    public bool SendAgainOnRelease;

    /// <summary>
    /// Click path: runs the action once per click, with IsDown left at its default of true, but
    /// only for buttons configured to need a click.
    /// </summary>
    void OnClick()
    {
        if (RequireClickAction == false)
        {
            return;
        }

        RunAction();
    }

    /// <summary>
    /// Press path, used when RequireClickAction is false. Example: with SendAgainOnRelease true, a
    /// press gives RunAction(true) and the release gives RunAction(false), so the action body runs
    /// twice. With it false, only the press-down runs the action.
    /// </summary>
    void OnPress(bool IsDown)
    {
        // Only send action when down if set to do so
        if (SendAgainOnRelease == false && IsDown == false)
        {
            return;
        }

        if (RequireClickAction == true)
        {
            return;
        }

        RunAction(IsDown);
    }

    /// <summary>
    /// IsDown defaults to true so the click path looks like a press. Only the ToggleSpecial case
    /// reads it; every other case does the same work whatever its value.
    /// </summary>
    void RunAction(bool IsDown = true)
    {
        // Starts true and is cleared only by the default branch, so any case listed below, even
        // one with an empty body, counts as handled.
        bool Handled = true;

        switch (CurrentButtonAction)
        {
            
            case ButtonAction.Back:
                {
                    // Navigation history lives in MenuScreenManager; this button only asks it to
                    // step back.
                    MenuScreenManager.Instance.PreviousScreen();

                    break;
                }

            case ButtonAction.IntroPlay:
                {
                    // Requests an interstitial only on the first Play. Once HasIntroIntBeenSet is
                    // true, later taps skip both assignments.
                    if (GameManager.Instance.HasIntroIntBeenSet == false)
                    {
                        GameManager.Instance.InterstitialWanted = true;
                        GameManager.Instance.HasIntroIntBeenSet = true;
                    }

                    // PURE DEBUG
                    SkyboxManager.Instance.SetWantedTime(Random.Range(0f, 24f));

                    // Always prepares mission index 0, whatever level state came before.
                    LevelManager.Instance.PrepareMission(0);

                    break;
                }

            case ButtonAction.IntroMoreGames:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "More Games Tapped", string.Empty);

                    // The target address comes from GameManager, so changing it needs no edit
                    // here.
                    Application.OpenURL(GameManager.Instance.MoreGamesURL);
                    break;
                }

            case ButtonAction.BriefContinue:
                {
                    // The plane-select screen is opened before the level state changes to
                    // PlaneSelection.
                    MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.PlaneSelect, true);

                    LevelManager.Instance.SetLevelState(LevelManager.PlayerLevelStates.PlaneSelection);

                    break;
                }

            case ButtonAction.CloseRewardsNotify:
                {
                    RewardNotifyManager.Instance.Close();

                    break;
                }

            case ButtonAction.CloseMessagePopup:
                {
                    MessagePopupHandler.Instance.Close();

                    break;
                }

            case ButtonAction.QuestionPopupYes:
                {
                    QuestionPopupManager.Instance.OnYesClick();
                    break;
                }

            case ButtonAction.QuestionPopupNo:
                {
                    QuestionPopupManager.Instance.OnNoClick();
                    break;
                }

            case ButtonAction.Options:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Options Tapped", string.Empty);

                    MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Options, false);
                    break;
                }

            case ButtonAction.BackscreenNo:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Backscreen No Tapped", string.Empty);

                    MenuScreenManager.Instance.CloseScreen(MenuScreenManager.ScreenNames.Backscreen);

                    // Restores the pause state that MenuScreenManager stored, rather than always
                    // unpausing. A game that was paused before the back screen opened therefore
                    // stays paused.
                    GameManager.Instance.TogglePause(MenuScreenManager.Instance.StoredPauseState);

                    // Backscreen banners are reset before the ad banner is shown again.
                    IAS_Manager.Instance.ResetBackscreenBanners();

                    AdMob_Manager.Instance.ShowBanner();

                    break;
                }

            case ButtonAction.BackscreenYes:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Backscreen Quit Tapped", string.Empty);

                    // Application.Quit is ignored when running inside the Unity editor.
                    Application.Quit();

                    break;
                }

            case ButtonAction.BackscreenRate:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Backscreen Rate Tapped", string.Empty);

                    // The store page address is built from the running app's bundle identifier, so
                    // it follows whatever identifier the build uses.
                    Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);

                    break;
                }

            case ButtonAction.RightPlaneSelectButton:
                {
                    // Delegates to the button-click handler of the right-hand info panel that
                    // PlaneManager holds.
                    PlaneManager.Instance.PlaneSelectRightInfo.ButtonClicked();
                    break;
                }

            case ButtonAction.StarsTotalClicked:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Coin Total Tapped", string.Empty);

                    MessagePopupHandler.Instance.SetValues("Total stars earned!",
                                                           "Complete levels to earn stars.\n\nBetter flying earns more stars!",
                                                           "Tap to continue!");
                    break;
                }

            case ButtonAction.RingTotalClicked:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Ring Total Tapped", string.Empty);

                    // Opens the same ring popup that CompleteReturnToMenu also shows.
                    RingPopupHandler.Instance.ShowRingPopup();

                    break;
                }

            case ButtonAction.CloseRingPopup:
                {
                    RingPopupHandler.Instance.Close();
                    break;
                }

            case ButtonAction.GiveFeedback:
                {
                    // The popup is shown before the analytics event is logged; closing below logs
                    // after closing.
                    FeedbackPopupHandler.Instance.ShowFeedbackPopup();

                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Feedback screen open", string.Empty);

                    break;
                }

            case ButtonAction.CloseFeedbackPopup:
                {
                    FeedbackPopupHandler.Instance.Close();

                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Feedback screen close", string.Empty);

                    break;
                }

            case ButtonAction.ResumeGame:
                {
                    MenuScreenManager.Instance.CloseScreen(MenuScreenManager.ScreenNames.PauseScreen);

                    GameManager.Instance.TogglePause(false);

                    // Calibration is set again after unpausing, as the last step of resuming.
                    AccelerometerManager.Instance.SetCalibrationAngle();

                    break;
                }

            case ButtonAction.GameHelp:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "GameHelp Tapped", string.Empty);

                    // The QuestionTypes value travels with the texts. What happens on Yes is
                    // decided by QuestionPopupManager through OnYesClick, not here.
                    QuestionPopupManager.Instance.SetValues("Replay Tutorial?",
                                                            "Would you like to replay the tutorial for this cockpit?\n\nYou'll be guided through the features of this plane step by step!",
                                                            QuestionPopupManager.QuestionTypes.ReplayTutorialPT1,
                                                            "Yes",
                                                            "No");
                    break;
                }

            case ButtonAction.RetryLevel:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Retry Tapped", string.Empty);

                    // Passes true, unlike the quick retry under ResetAndFreezePlane, which passes
                    // false.
                    LevelManager.Instance.RetryLevel(true);
                    break;
                }

            case ButtonAction.QuitLevelToMenu:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Quit to Menu Tapped", string.Empty);

                    // The bracketed tags in the body are colour markup for the popup label and
                    // must stay paired when the text is edited.
                    QuestionPopupManager.Instance.SetValues("Quit to menu?",
                                                         "Quit level and return to the main menu?\n\n[c][FF3333](All progress in this level will be lost!)[-][/c]",
                                                         QuestionPopupManager.QuestionTypes.QuitLevel,
                                                         "Yes",
                                                         "No");

                    break;
                }

            case ButtonAction.CompleteReturnToMenu:
                {
                    // The ring popup is shown first, before the level is torn down and the menu
                    // reopened.
                    RingPopupHandler.Instance.ShowRingPopup();

                    if (GameManager.Instance.InterstitialWanted == true)
                    {
                        // When an interstitial was requested, for example by the first Play on the
                        // intro screen, it is loaded here. The timer and flag are then cleared so
                        // the next completion loads none until something requests one again.
                        AdMob_Manager.Instance.LoadInterstitial(true, false);

                        GameManager.Instance.TimeSinceLastInterstitial = 0f;
                        GameManager.Instance.InterstitialWanted = false;
                    }

                    // Order matters: the level is quit first, then the state becomes Menu, and
                    // only then does the intro screen open.
                    LevelManager.Instance.QuitLevel();
                    
					LevelManager.Instance.SetLevelState(LevelManager.PlayerLevelStates.Menu);

                    MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Intro, true);

                    break;
                }

            case ButtonAction.ClearSaveData:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Clear Save Data Tapped", string.Empty);

                    // The invalid-save screen is hidden before the save data is deleted.
                    GameManager.Instance.HideInvalidSaveScreen();
                    SaveDataManager.Instance.DeleteSaveData();
                    break;
                }

            case ButtonAction.ShowScreenLock:
                {
                    break;
                }

            case ButtonAction.SetButtonControls:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Button Controls Tapped", string.Empty);

                    // Both control choices follow the same three steps: set the mode in
                    // GameManager, close the selection screen, and unpause tutorials.
                    GameManager.Instance.SetControlMethod(GameManager.ControlModes.Buttons);
                    MenuScreenManager.Instance.CloseScreen(MenuScreenManager.ScreenNames.ControlSelection);

                    TutorialManager.Instance.SetTutorialsPaused(false);
                    break;
                }

            case ButtonAction.SetTiltControls:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Tilt Controls Tapped", string.Empty);

                    GameManager.Instance.SetControlMethod(GameManager.ControlModes.Accelerometer);
                    MenuScreenManager.Instance.CloseScreen(MenuScreenManager.ScreenNames.ControlSelection);

                    TutorialManager.Instance.SetTutorialsPaused(false);
                    break;
                }

            case ButtonAction.ExplainCashPerStar:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Cash Per Star Tapped", string.Empty);

                    MessagePopupHandler.Instance.SetValues("Cash per star earned!",
                                                           "Completing missions from this page will reward this amount of cash per new star earned!",
                                                           "Tap to continue!");
                    break;
                }

            case ButtonAction.FeedbackContactButton:
                {
                    string email = "admin@studio.example,support@studio.example";
                    string subject = "Cargo Airplane Simulator 2017 Feedback";
                    string body = string.Empty;

                    Application.OpenURL("mailto:" + WWW.EscapeURL(email) + "?subject=" + WWW.EscapeURL(subject).Replace("+", "%20") + "&body=" + WWW.EscapeURL(body));

                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Feedback email button", string.Empty);

                    break;
                }
                        
                    // BACKWARDS COMPATABILITY
            case ButtonAction.EngineToggle:
                {
                    FlightManager.Instance.ToggleEngine();

                    break;
                }

            case ButtonAction.LandingGearToggle:
                {
                    // Reads the current gear state and asks for its opposite, so each tap flips
                    // it.
                    FlightManager.Instance.SetLandingGearState(!FlightManager.Instance.IsLandingGearDown);
                    break;
                }

            case ButtonAction.ResetAndFreezePlane:
                {
                    GoogleAnalytics.Instance.LogEvent("Manual Tap Events", "Quick Retry Tapped", string.Empty);

                    LevelManager.Instance.RetryLevel(false);
                    break;
                }

            case ButtonAction.UnFreezePlane:
                {
                    // Acts on the handler at the CurrentPlane index of FlightHandlerList, the same
                    // lookup ToggleSpecial uses.
                    FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].DebugUnfreezePlane();
                    break;
                }

            case ButtonAction.ReverseToggle:
                {
                    // Flips the driving direction the same way the gear toggle does, by reading
                    // the current flag and setting its opposite.
                    FlightManager.Instance.SetDrivingGearState(!FlightManager.Instance.IsDrivingGearForward);
                    break;
                }

            case ButtonAction.DownloadHDMap:
                {
                    // While a download is running, only a message is shown. Otherwise a
                    // confirmation question is raised, and QuestionPopupManager acts on the answer
                    // through the DownloadHDMap question type.
                    if (MapChunkManager.Instance.IsHDMapDownloading == true)
                    {
                        // Already downloading
                        MessagePopupHandler.Instance.SetValues("Already downloading!",
                                "The HD map is already downloading! Please wait until it completes.",
                                "Tap to continue..");
                    }
                    else
                    {
                        QuestionPopupManager.Instance.SetValues("Download High Quality Map?",
                                "Download the HD map? (150MB)\nThe [c][FF0000]download may take a few minutes[-][/c] but you can still play whilst downloading. Closing the app will cancel the download!",
                                QuestionPopupManager.QuestionTypes.DownloadHDMap,
                                "Download",
                                "No thanks");
                    }
                   

                    break;
                }

            case ButtonAction.RemoveHDMap:
                {
                    // Removal also goes through a question popup; nothing is deleted until that
                    // popup handles the answer.
                    QuestionPopupManager.Instance.SetValues("Delete High Quality Map?",
                                                            "Would you like to revert back to the standard map quality? This will free up space on your device but if you want to switch back to the High Quality map you can still re-download it at any time!",
                                                            QuestionPopupManager.QuestionTypes.RemoveHDMap,
                                                            "Revert to standard map",
                                                            "Keep high quality map");

                    break;
                }

            case ButtonAction.DebugThunder:
                {
                    SkyboxManager.Instance.SetWeather(LevelManager.WeatherStates.ThunderStorms);
                    // A success entry in the message log confirms the weather change on screen.
                    MessageLogManager.Instance.AddMessage("Weather set to ThunderStorms", MessageLogManager.MessageType.Success);

                    break;
                }

            case ButtonAction.DebugSunny:
                {
                    SkyboxManager.Instance.SetWeather(LevelManager.WeatherStates.Sunny);
                    MessageLogManager.Instance.AddMessage("Weather set to Sunny", MessageLogManager.MessageType.Success);

                    break;
                }

            case ButtonAction.MinimapZoomIn:
                {
                    MinimapManager.Instance.ZoomIn();

                    break;
                }

            case ButtonAction.MinimapZoomOut:
                {
                    MinimapManager.Instance.ZoomOut();
                    break;
                }

            case ButtonAction.NextCamera:
                {
                    CameraFollow.Instance.NextCameraAngle();

                    // One-shot analytics: the flag is cleared after logging, so this event is sent
                    // once per time the tutorial manager sets it.
                    if (TutorialManager.Instance.AnalyticsSpecialCameraRecord == true)
                    {
                        GoogleAnalytics.Instance.LogEvent("Tutorial Reactions", "Camera changed after tutorial", string.Empty);
                        TutorialManager.Instance.AnalyticsSpecialCameraRecord = false;
                    }

                    break;
                }

            case ButtonAction.ToggleDoubleSpeed:
                {
                    FlightManager.Instance.ToggleDoubleSpeed();

                    // Same one-shot pattern as the camera record, using a separate flag for time
                    // progression.
                    if (TutorialManager.Instance.AnalyticsSpecialTimeProgressionRecord == true)
                    {
                        GoogleAnalytics.Instance.LogEvent("Tutorial Reactions", "Time switched after tutorial", string.Empty);
                        TutorialManager.Instance.AnalyticsSpecialTimeProgressionRecord = false;
                    }

                    break;
                }

            case ButtonAction.ToggleSpecial:
                {
                    // Hold-style buttons pass IsDown, so press and release each reach the plane.
                    // Other buttons call the toggle overload once per action.
                    if (SendAgainOnRelease == true)
                    {
                        FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].ToggleSpecial(IsDown);
                    }
                    else
                    {
                        FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].ToggleSpecial();
                    }

                    // Button state handlers are refreshed after the toggle so their display
                    // matches the new state.
                    MenuScreenManager.Instance.UpdateButtonStateHandlers();

                    break;
                }

            case ButtonAction.LowerPlaneStrengthMultiplier:
                {
                    // Steps down by 0.5 with a floor of 0.5. Example: 1.0 becomes 0.5; at 0.5 it
                    // drops to 0.0 and is clamped back to 0.5.
                    FlightManager.Instance.BreakForceMultiplier -= 0.5f;

                    if (FlightManager.Instance.BreakForceMultiplier < 0.5f)
                    {
                        FlightManager.Instance.BreakForceMultiplier = 0.5f;
                    }

                    DisplayStrengthMultiplier.Instance.UpdateDisplay();

                    break;
                }

            case ButtonAction.RaisePlaneStrengthMultiplier:
                {
                    // Steps up by 0.5 with a ceiling of 100. Example: 99.8 becomes 100.3 and is
                    // clamped to 100.
                    FlightManager.Instance.BreakForceMultiplier += 0.5f;

                    if (FlightManager.Instance.BreakForceMultiplier > 100f)
                    {
                        FlightManager.Instance.BreakForceMultiplier = 100f;
                    }

                    // Both multiplier buttons refresh the display after clamping, so it shows the
                    // stored value.
                    DisplayStrengthMultiplier.Instance.UpdateDisplay();

                    break;
                }

            default:
                {
                    // Reached by every enum value without a case above, which turns the sound
                    // below into the deny sound.
                    Handled = false;
                    break;
                }
        }

        if (Handled == true)
        {
            // The click sound plays for any case listed above, including ShowScreenLock, whose
            // body is empty.
            SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuButtonClick);
        }
        else
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuButtonDeny);
        }

        // Runs after every action, handled or not, including each of the two runs on buttons that
        // fire again on release.
        JarLoader.DoHapticFeedback(3);
    }
}
