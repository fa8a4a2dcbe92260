/*
 * Slides a compass strip label sideways according to the current plane's yaw while in game.
 */
using UnityEngine;

public class DigitalCompassHandler : MonoBehaviour {
	private UILabel SelfUILabel;
	
	void Awake() {
		SelfUILabel = GetComponent<UILabel>();
	}

	void Update () {
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
			return;
		
		// Yaw 0 gives nX -747 and a position of 747. Yaw 180 gives 0, and yaw 360 gives -747.
		float nX = ((Mathf.InverseLerp(0, 360, FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.eulerAngles.y) * 2f) - 1f) * 747f;
		SelfUILabel.transform.localPosition = new Vector3(-nX, SelfUILabel.cachedTransform.localPosition.y, SelfUILabel.cachedTransform.localPosition.z);
	}
}
