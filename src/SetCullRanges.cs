/*
 * Limits how far objects on the Default and Buildings layers are drawn by setting per-layer cull
 * distances on the assigned camera, first at Awake.
 */
using UnityEngine;

public class SetCullRanges : MonoBehaviour {

	public Camera SelfCamera;

	public int MinorObjectViewDistance = 2000;
	
	void Awake()
	{
		SetCullRange(MinorObjectViewDistance);
	}

	public void SetCullRange(int CullRangeAmount)
	{
		if (!SelfCamera)
		{
			Debug.Log("No camera set for SetCullRanges.cs!", gameObject);
			return;
		}
		// One entry per Unity layer; entries left at zero use the camera's far clip plane.
		float[] TempDistances = new float[32];

		TempDistances[LayerMask.NameToLayer("Default")] = CullRangeAmount;
		TempDistances[LayerMask.NameToLayer("Buildings")] = CullRangeAmount;

		SelfCamera.layerCullDistances = TempDistances;
	}
}
