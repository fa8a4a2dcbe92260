/*
 * Keeps the player's settings in SaveDataManager.PlayerSettings in step with the scene: the option
 * buttons, the in-game control overlays, the frame rate and the sound. Start reapplies the saved
 * settings through the option buttons, then sets up the planes, opens the Intro screen and starts
 * the menu music. Each setter writes one field of PlayerSettings; only SetControlMethod, and
 * SetQualityLevel when asked, write the settings to disk. TogglePause freezes time by setting
 * Time.timeScale to 0 and restores the earlier scale when unpaused.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so every other script can reach it once the scene has loaded; Unity runs the
	/// scene's Awake calls before any Start, so Start can rely on the other managers' Instance
	/// fields.
	/// </summary>
	public static GameManager Instance;

	public enum QualityLevels { Low, Mid, High }
	// None until the player picks a control method
	public enum ControlModes { None, Buttons, Accelerometer }

	public readonly System.DateTime EpochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

	public string MoreGamesURL;
	public GameObject TopBar;
	public GameObject InvalidSaveScreen;
	public GameObject PrimaryRenderPlane;
	// In game controls shown for each control mode
	public GameObject ButtonControls;
	public GameObject TiltControls;

	public int TotalStarsEarned;
	public bool InterstitialWanted;
	public bool HasIntroIntBeenSet;
	public float TimeSinceLastInterstitial;

	public bool IsPaused { get; private set; }
	public float TimeScalePrePause = 1f;

	/// <summary>
	/// Read through to the save data each time, so it always reflects the latest SetControlMethod
	/// call.
	/// </summary>
	public ControlModes ActiveControlMode
	{
		get { return SaveDataManager.Instance.PlayerSettings.ActiveControlMode; }
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		InvalidSaveScreen.SetActive(SaveDataManager.Instance.IsSaveDataInvalid);
		// This also writes the settings to disk on each launch, because it ends with
		// SetControlMethod.
		ApplySavedSettings();

		PlaneManager.Instance.Init();
		// Passing true closes every other screen before the Intro opens.
		MenuScreenManager.Instance.OpenScreen(MenuScreenManager.ScreenNames.Intro, true);
		SetTopBarState(true);
		SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuMusic, 1f, 1f, true);
	}

	// Applies the saved settings through the option buttons so they show them
	public void ApplySavedSettings()
	{
		SettingsStore S = SaveDataManager.Instance.PlayerSettings;
		OptionsButtonManager O = OptionsButtonManager.Instance;

		O.SetButton(OptionsButtonManager.ButtonAction.ToggleNotifications, S.NotificationsEnabled, true);
		O.SetButton(OptionsButtonManager.ButtonAction.ToggleNotificationsVibration, S.NotificationsVibration, true);
		O.SetButton(OptionsButtonManager.ButtonAction.ToggleNotificationsSound, S.NotificationsSound, true);
		O.SetButton(OptionsButtonManager.ButtonAction.ToggleSound, S.SoundEnabled, true);
		O.SetButton(OptionsButtonManager.ButtonAction.ToggleSoundMusic, S.SoundMusicEnabled, true);
		O.SetButton(OptionsButtonManager.ButtonAction.ToggleSoundEffects, S.SoundEffectsEnabled, true);
		O.SetButton(OptionsButtonManager.ButtonAction.ToggleBatterySave, S.BatterySaveEnabled, true);
		// Any quality level other than High or Mid lights the Low button.
		if (S.QualityLevel == QualityLevels.High)
			O.SetButton(OptionsButtonManager.ButtonAction.SetQualityHigh, true, true);
		else if (S.QualityLevel == QualityLevels.Mid)
			O.SetButton(OptionsButtonManager.ButtonAction.SetQualityMedium, true, true);
		else
			O.SetButton(OptionsButtonManager.ButtonAction.SetQualityLow, true, true);

		SetControlMethod(S.ActiveControlMode);
	}

	public void SetControlMethod(ControlModes Mode)
	{
		// The choice is saved to disk at once, before the buttons, overlays and tutorial react to
		// it.
		SaveDataManager.Instance.PlayerSettings.ActiveControlMode = Mode;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);
		// The options screen shows the choice wherever it was made (none lit until chosen)
		OptionsButtonManager.Instance.FindOptionButtonHandler(OptionsButtonManager.ButtonAction.SetTiltControls).ToggleState(Mode == ControlModes.Accelerometer);
		OptionsButtonManager.Instance.FindOptionButtonHandler(OptionsButtonManager.ButtonAction.SetButtonControls).ToggleState(Mode == ControlModes.Buttons);
		UpdateControlsIngame();
		TutorialManager.Instance.OnChangeControls();
	}

	// Shows the joystick or tilt controls while in game
	public void UpdateControlsIngame()
	{
		// Both overlays stay hidden outside the Ingame state, and also while the mode is None.
		bool Ingame = LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.Ingame;
		ButtonControls.SetActive(Ingame && ActiveControlMode == ControlModes.Buttons);
		TiltControls.SetActive(Ingame && ActiveControlMode == ControlModes.Accelerometer);
	}

	public void TogglePause(bool Pause)
	{
		// Pausing twice would otherwise store the frozen scale: at a scale of 0.5, the first pause
		// saves 0.5, a second would save 0, and unpausing would leave the game frozen.
		if (Pause == IsPaused)
			return;

		if (Pause)
		{
			TimeScalePrePause = Time.timeScale;
			Time.timeScale = 0f;
		}
		else
		{
			// Restores whatever scale was saved by the last real pause, not always 1.
			Time.timeScale = TimeScalePrePause;
		}
		IsPaused = Pause;
	}

	public void SetTopBarState(bool Show)
	{
		TopBar.SetActive(Show);
		// The counters are refreshed only while the bar is visible; FindObjectsOfType finds active
		// objects only, so the bar must be active first.
		if (!Show)
			return;

		foreach (TotalStarsHandler Stars in FindObjectsOfType<TotalStarsHandler>())
			Stars.UpdateTotalStarsLabel();
		foreach (TotalRingsHandler Rings in FindObjectsOfType<TotalRingsHandler>())
			Rings.UpdateTotalRingsLabel();
	}

	public void SetPrimaryRenderPlane(bool Show)
	{
		PrimaryRenderPlane.SetActive(Show);
	}

	public void HideInvalidSaveScreen()
	{
		InvalidSaveScreen.SetActive(false);
	}

	// SaveSetting false applies a level for now without writing it to disk (HD map download)
	public void SetQualityLevel(QualityLevels Level, bool SaveSetting)
	{
		SaveDataManager.Instance.PlayerSettings.QualityLevel = Level;
		// FlightManager is told either way, so an unsaved level still takes effect in the running
		// game.
		if (SaveSetting)
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);
		FlightManager.Instance.QualitySettingsChanged();
	}

	// Battery save limits the frame rate
	public void SetBatterySave(bool Enabled)
	{
		SaveDataManager.Instance.PlayerSettings.BatterySaveEnabled = Enabled;
		// Takes effect at once but is not written to disk here; 30 frames per second with battery
		// save on, 60 with it off.
		Application.targetFrameRate = Enabled ? 30 : 60;
	}

	public void SetNotifications(bool Enabled)
	{
		// The notification setters only change the settings in memory; unlike SetControlMethod,
		// none of them calls SaveSingle.
		SaveDataManager.Instance.PlayerSettings.NotificationsEnabled = Enabled;
	}

	public void SetNotificationsVibration(bool Enabled)
	{
		SaveDataManager.Instance.PlayerSettings.NotificationsVibration = Enabled;
	}

	public void SetNotificationsSound(bool Enabled)
	{
		SaveDataManager.Instance.PlayerSettings.NotificationsSound = Enabled;
	}

	public void SetSound(bool Enabled)
	{
		// The field is set before UpdateSettings runs, so SoundManager sees the new value.
		SaveDataManager.Instance.PlayerSettings.SoundEnabled = Enabled;
		SoundManager.Instance.UpdateSettings();
	}

	public void SetSoundMusic(bool Enabled)
	{
		SaveDataManager.Instance.PlayerSettings.SoundMusicEnabled = Enabled;
		SoundManager.Instance.UpdateSettings();
	}

	public void SetSoundEffects(bool Enabled)
	{
		SaveDataManager.Instance.PlayerSettings.SoundEffectsEnabled = Enabled;
		SoundManager.Instance.UpdateSettings();
	}
}
