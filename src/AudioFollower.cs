/*
 * Copies the assigned camera's position and rotation onto this object every frame.
 */
using UnityEngine;

public class AudioFollower : MonoBehaviour {
	public Transform PrimaryCamera;

	void Update() {
		transform.position = PrimaryCamera.position;
		transform.rotation = PrimaryCamera.rotation;
	}
}
