/*
 * Forwards drag deltas from NGUI's OnDrag event to the assigned camera follower as rotation input.
 */
using UnityEngine;

// Token: 0x08000002 RID: 2
public class DragCameraRotation : MonoBehaviour
{
	// Token: 0x06000002 RID: 2 RVA: 0x000047AF File Offset: 0x000029AF
	private void OnDrag(Vector2 Delta)
	{
		this.PrimaryCameraFollow.UserRotationAngleInput(Delta);
	}

	// Token: 0x04000001 RID: 1
	public CameraFollow PrimaryCameraFollow;
}
