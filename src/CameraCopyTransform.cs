/*
 * Makes this object follow a target's rotation each frame, and its position too unless the
 * rotation-only flag is set.
 */
using UnityEngine;

public class CameraCopyTransform : MonoBehaviour
{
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

	public Transform Target;

	public bool RotationOnly;
}
