/*
 * Forwards drag deltas from NGUI's OnDrag event to the assigned camera follower as rotation input.
 */
using UnityEngine;

public class DragCameraRotation : MonoBehaviour
{
	private void OnDrag(Vector2 Delta)
	{
		this.PrimaryCameraFollow.UserRotationAngleInput(Delta);
	}

	public CameraFollow PrimaryCameraFollow;
}
