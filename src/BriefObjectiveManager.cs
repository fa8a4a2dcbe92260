/*
 * Singleton that shows exactly one of two briefing panels, help or mission, hiding the other one
 * first.
 */
using UnityEngine;

public class BriefObjectiveManager : MonoBehaviour {
	public static BriefObjectiveManager Instance;
	
	public GameObject HelpObjective;
	public GameObject MissionObjective;

	void Awake() {
		Instance = this;
	}

	public void SwitchToHelpObjective() {
		MissionObjective.SetActive(false);
		HelpObjective.SetActive(true);
	}

	public void SwitchToMissionObjective() {
		HelpObjective.SetActive(false);
		MissionObjective.SetActive(true);
	}
}
