// Stand-in for the analytics plug-in (not the plug-in): each hit is logged, nothing is sent.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics Instance;

	void Awake() { Instance = this; }

	public void Init() { Debug.Log("Analytics: session started"); }

	public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }

	public void LogEvent(string category, string action, string label, long value = 0)
	{
		Debug.Log("Analytics event: " + category + "/" + action + "/" + label + "/" + value);
	}

	public void LogError(string text, bool fatal) { Debug.Log("Analytics error: " + text + (fatal ? " (fatal)" : "")); }
}
