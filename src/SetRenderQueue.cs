/*
 * Writes RenderQueue into the shared material on validation, changing every object using it.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
[RequireComponent(typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour {

	public int RenderQueue = -1;

	[ExecuteInEditMode]
	void OnValidate()
	{
		GetComponent<Renderer>().sharedMaterial.renderQueue = RenderQueue;
	}
}
