// The player's saved progress and play statistics
[System.Serializable]
public class AnalyticsStore
{
	public float TotalPlayTime;
	public int TotalPlays;
	public int TotalCrashes;
	public int TotalRingsCollected;
	public int LastUsedPlaneID;
	public bool HasSeenIntroTutorial;
	public bool HasDownloadedHDMap;
}
