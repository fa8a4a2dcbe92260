using UnityEngine;

public class LogCollision : MonoBehaviour
{
	private bool HasActivated = false;
	public bool isReverseNo = false;
	
	void OnTriggerEnter(Collider Obj)
	{
		// Check if already activated
		if (HasActivated)
		{
			return;
		}
		// Check for plane
		if (Obj.gameObject.layer == LayerMask.NameToLayer("Motorcycle") && FlightManager.Instance.IsOnGround)
		{
			// Set activation to true so the log doesn't reactivate
			HasActivated = true;
		}
	}
}
