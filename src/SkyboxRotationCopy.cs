/*
 * Matches this object's rotation to the plane-select camera or the main game camera, depending on
 * the level state, and resets it to identity in any other state.
 */
using UnityEngine;

public class SkyboxRotationCopy : MonoBehaviour {

	public Transform PlaneSelectCamera;
	public Transform PrimaryGameCamera;

	void Update()
	{
		switch (LevelManager.Instance.ActiveLevelState)
		{
			
		case LevelManager.PlayerLevelStates.PlaneSelection:
			transform.rotation = PlaneSelectCamera.rotation;
			break;
			
		case LevelManager.PlayerLevelStates.Ingame:
			transform.rotation = PrimaryGameCamera.rotation;
			break;

		default:
			transform.rotation = Quaternion.identity;
			break;
		}
	}
}
