using UnityEngine;

public class SaveDataManager : MonoBehaviour
{
	public static SaveDataManager Instance;

	public enum SaveDataTypes { SavedData_Settings, SavedData_Analytics }

	public SettingsStore PlayerSettings = new SettingsStore();
	public AnalyticsStore PlayerAnalytics = new AnalyticsStore();

	// Set when a store could not be read; GameManager then shows the invalid save screen
	public bool IsSaveDataInvalid { get; private set; }

	void Awake()
	{
		Instance = this;

		PlayerSettings = Load<SettingsStore>(SaveDataTypes.SavedData_Settings);
		PlayerAnalytics = Load<AnalyticsStore>(SaveDataTypes.SavedData_Analytics);
	}

	// Reads one store (one JSON string per key), defaults when missing or unreadable
	T Load<T>(SaveDataTypes Type) where T : new()
	{
		string Data = PlayerPrefs.GetString(Type.ToString(), string.Empty);
		if (Data == string.Empty)
			return new T();

		try
		{
			T Store = JsonUtility.FromJson<T>(Data);
			if (Store != null)
				return Store;
		}
		catch (System.ArgumentException) { }

		Debug.LogWarning("Save data unreadable: " + Type);
		IsSaveDataInvalid = true;
		return new T();
	}

	public void SaveSingle(SaveDataTypes Type)
	{
		object Store = Type == SaveDataTypes.SavedData_Settings ? PlayerSettings : PlayerAnalytics;
		PlayerPrefs.SetString(Type.ToString(), JsonUtility.ToJson(Store));
		PlayerPrefs.Save();
	}

	// Clears both stores back to defaults and applies them
	public void DeleteSaveData()
	{
		PlayerPrefs.DeleteKey(SaveDataTypes.SavedData_Settings.ToString());
		PlayerPrefs.DeleteKey(SaveDataTypes.SavedData_Analytics.ToString());
		PlayerPrefs.Save();

		PlayerSettings = new SettingsStore();
		PlayerAnalytics = new AnalyticsStore();
		IsSaveDataInvalid = false;

		GameManager.Instance.ApplySavedSettings();
		GameManager.Instance.SetTopBarState(true);
		foreach (DisplayPlayerStats Stats in FindObjectsOfType<DisplayPlayerStats>())
			Stats.OnEnable();
	}
}
