/*
 * Jitters an object around its starting local pose, easing each frame toward a fresh random offset
 * so the motion reads as a shaky wobble.
 */
using UnityEngine;

public class LoadingPlaneWobble : MonoBehaviour
{
	Vector3 InitialRotation;
	Vector3 InitialPosition;
	public float WobbleAmount = 0.2f;

	// Use this for initialization
	void Awake ()
	{
		InitialRotation = transform.localEulerAngles;
		InitialPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each axis aims at the start value plus up to ±WobbleAmount; rotation eases at twice the
		// rate of position (10 versus 5, times deltaTime).
		transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, InitialRotation + new Vector3(Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount)), Time.deltaTime * 10.0f);
		transform.localPosition = Vector3.Lerp(transform.localPosition, InitialPosition + new Vector3(Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount)), Time.deltaTime * 5.0f);
	}
}
