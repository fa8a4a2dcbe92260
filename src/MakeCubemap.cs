/*
 * Renders the assigned camera's view into the given cubemap once, on wake.
 */
using UnityEngine;

public class MakeCubemap : MonoBehaviour
{
    public Camera SelfCamera;
    public Cubemap InCubemap;

	// Use this for initialization
	void Awake ()
	{
        SelfCamera.RenderToCubemap(InCubemap);
	}
}
