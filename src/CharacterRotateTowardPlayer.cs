/*
 * While in game, turns this object around its x axis using the direction from the current plane's
 * rigidbody to this object.
 */
using UnityEngine;

public class CharacterRotateTowardPlayer : MonoBehaviour
{
	private void Update()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
		{
			return;
		}
		Vector3 Direction = (base.transform.position - FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position).normalized;
		Vector3 eulerAngles = base.transform.eulerAngles;
		// The pitch that faces the plane, in degrees, becomes the x Euler angle; y and z are kept.
		base.transform.eulerAngles = new Vector3(Mathf.Asin(Direction.y) * Mathf.Rad2Deg, eulerAngles.y, eulerAngles.z);
	}
}
