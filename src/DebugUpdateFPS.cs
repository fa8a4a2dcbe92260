/*
 * Shows frames per second from the latest frame's duration. It refreshes at most every 0.1 seconds
 * and starts on the first frame.
 */
using UnityEngine;

public class DebugUpdateFPS : MonoBehaviour {
	public UILabel SelfLabel;
	
	private float TimeSinceLastUpdate = 0.1f;
	
	void Update () {
		TimeSinceLastUpdate += Time.deltaTime;
		
		if (TimeSinceLastUpdate >= 0.1f) {
			SelfLabel.text = "fps: " + Mathf.RoundToInt(1f / Time.deltaTime).ToString();
			TimeSinceLastUpdate = 0f;
		}
	}
}
