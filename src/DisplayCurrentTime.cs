/*
 * Shows the skybox's time of day as an hour:minute clock while in game.
 */
using UnityEngine;

public class DisplayCurrentTime : MonoBehaviour {
	private UILabel SelfUILabel;
	
	void Awake() {
		SelfUILabel = GetComponent<UILabel>();
	}

	void Update () {
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
			return;
		
		float T = SkyboxManager.Instance.TimeOfDay;
		
		int Hrs = Mathf.FloorToInt(T);
		// 13.75 gives 13 and 45, shown as 13:45. 9.0625 gives minute 3, padded to 9:03; hours are
		// never padded.
		int Min = Mathf.FloorToInt((T % 1f) * 60f);
		
		SelfUILabel.text = Hrs.ToString() + ":" + (Min.ToString().Length < 1 ? "00" : (Min.ToString().Length < 2 ? "0" : string.Empty)) + Min.ToString();
	}
}
