/*
 * Shows the altitude from FlightManager in feet, or GROUNDED while on the ground, refreshed every
 * in-game frame.
 */
using UnityEngine;

public class DisplayAlt : MonoBehaviour {
	private UILabel SelfUILabel;

	void Awake() {
		SelfUILabel = GetComponent<UILabel>();
		
		// A missing label is a setup error: the warning names this object before it is destroyed.
		if (!SelfUILabel) {
			Debug.LogWarning("Missing UILabel for altitude display!", gameObject);
			Destroy(gameObject);
		}
	}

	void Update() {
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
			return;
		
		if (FlightManager.Instance.IsOnGround == false) {
			SelfUILabel.text = FlightManager.Instance.GetPublicAltitude().ToString() + " FT";
		} else {
			SelfUILabel.text = "GROUNDED";
		}
	}
}
