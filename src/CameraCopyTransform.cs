/*
 * Makes this object follow a target's rotation each frame, and its position too unless the
 * rotation-only flag is set.
 */
using UnityEngine;

// Token: 0x0200007C RID: 124
public class CameraCopyTransform : MonoBehaviour
{
	// Token: 0x0600057E RID: 1406 RVA: 0x00019950 File Offset: 0x00017B50
	private void LateUpdate()
	{
		// LateUpdate runs after all Update calls, so this copies the target's pose after its
		// movement for the frame.
		if (!this.RotationOnly)
		{
			base.transform.position = this.Target.position;
		}
		base.transform.rotation = this.Target.rotation;
	}

	// Token: 0x0400050E RID: 1294
	public Transform Target;

	// Token: 0x0400050F RID: 1295
	public bool RotationOnly;
}
