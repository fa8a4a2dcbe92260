/*
 * Holds a runway's spawn and position points and caches the RunwayLightFlash on the same object
 * during Awake.
 */
using UnityEngine;

public class RunwayData : MonoBehaviour {

	public RunwayLightFlash RunwayLightHandler { get; set; }

	public Transform SpawnPosFwd;
	public Transform SpawnPosBkwd;
	public Transform RunwayPos;
	
	void Awake() {
		RunwayLightHandler = GetComponent<RunwayLightFlash>();
	}
}
