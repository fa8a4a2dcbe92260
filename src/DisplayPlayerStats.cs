/*
 * On each enable, shows total play time as days, hours and minutes, plus total plays and crashes
 * from the saved analytics.
 */
using UnityEngine;

public class DisplayPlayerStats : MonoBehaviour
{
	private UILabel SelfUILabel;
	
	// Use this for initialization
	void Awake ()
	{
		SelfUILabel = GetComponent<UILabel>();
	}
	
	public void OnEnable()
	{
		AnalyticsStore SA = SaveDataManager.Instance.PlayerAnalytics;
		// Play time is treated as seconds: 90061 gives 1d 1h 1m, since each % keeps a unit below
		// its next.
		int Mins = Mathf.FloorToInt((SA.TotalPlayTime/60) % 60);
		int Hours = Mathf.FloorToInt((SA.TotalPlayTime/60/60) % 24);
		int Days = Mathf.FloorToInt(SA.TotalPlayTime/60/60/24);
		
		string LabelStats = string.Empty;
		
		LabelStats += "[4BAC4E]Play Time:[-] " + Days + "d " + Hours + "h " + Mins + "m\n";
		LabelStats += "[4BAC4E]Total Plays:[-] " + SA.TotalPlays + "\n";
		LabelStats += "[4BAC4E]Crashes:[-] " + SA.TotalCrashes;
		
		SelfUILabel.text = LabelStats;
	}
}
