// The player's saved options
[System.Serializable]
public class SettingsStore
{
	/// <summary>
	/// These initial values are what a new store holds when SaveDataManager finds no saved settings
	/// or cannot read them.
	/// </summary>
	public bool SoundEnabled = true;
	public bool SoundMusicEnabled = true;
	public float SoundMusicVolume = 1f;
	public bool SoundEffectsEnabled = true;
	public float SoundEffectsVolume = 1f;
	public bool RadioChatterEnabled = true;
	public float RadioChatterVolume = 1f;

	public bool NotificationsEnabled = true;
	public bool NotificationsVibration = true;
	public bool NotificationsSound = true;

	/// <summary>
	/// Has no initializer, so battery saving starts off in a new store.
	/// </summary>
	public bool BatterySaveEnabled;
	public GameManager.QualityLevels QualityLevel = GameManager.QualityLevels.High;
	public GameManager.ControlModes ActiveControlMode = GameManager.ControlModes.None;
}
