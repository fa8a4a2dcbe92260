/*
 * Each frame puts the probe at the camera's local position with Z negated, mirroring the camera
 * across the local XY plane.
 */
using UnityEngine;

public class ReflectionProbeCameraMirror : MonoBehaviour
{
    public ReflectionProbe Probe;
    public Camera MainCamera;
    private int LastRenderID = -1;


    private void Update()
    {
        Probe.transform.localPosition = new Vector3(MainCamera.transform.localPosition.x, MainCamera.transform.localPosition.y, -MainCamera.transform.localPosition.z);
    }
}
