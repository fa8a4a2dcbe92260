/*
 * Draws a vertical fan of eleven blue forward rays, each 1000 units long and one unit apart from 5
 * below to 5 above the object, both in play and in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DebugDrawRaycastLines : MonoBehaviour {

	void Update () {
		if (isActiveAndEnabled == false)
			return;

		// Each ray lasts 2 seconds, so rays from consecutive frames overlap and the lines stay
		// steadily visible.
		Debug.DrawRay(transform.position, transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position + (Vector3.down * 1f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position + (Vector3.down * 2f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position + (Vector3.down * 3f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position + (Vector3.down * 4f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position + (Vector3.down * 5f), transform.forward * 1000f, Color.blue, 2f);
		// Subtracting Vector3.down moves the origin upward.
		Debug.DrawRay(transform.position - (Vector3.down * 1f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position - (Vector3.down * 2f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position - (Vector3.down * 3f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position - (Vector3.down * 4f), transform.forward * 1000f, Color.blue, 2f);
		Debug.DrawRay(transform.position - (Vector3.down * 5f), transform.forward * 1000f, Color.blue, 2f);
	}
}
