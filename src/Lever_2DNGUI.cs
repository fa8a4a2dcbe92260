using UnityEngine;

public class Lever_2DNGUI : MonoBehaviour
{
	// Public references
	public static Lever_2DNGUI Instance;
	public GameObject LeverObject;
	
	// Other Vars
    private bool IsControlLocked = false;
	
	// Lever Vars
	private Vector2 CurPos = Vector2.zero;
	public Vector2 PercentMovement = Vector2.zero;
	
	void OnEnable()
	{
		// Store reference
		if (!Instance)
		{
			Instance = this;
		}
		
		// Setup nguibutton
		ResetPosition();
	    SetControlLock(false);
	}
	
	void OnDisable()
	{
		Instance = null;
	}
	
	public void SetControlLock(bool State)
	{
		IsControlLocked = State;
	}
	
    // Can we use throttle ?
	// True if yes
	private bool CanUseThrottle()
	{
		return true;
	}
	
	private void OnPress(bool State)
	{
		// If cannot use the throttle, stop here
		if (!CanUseThrottle())
		{
			return;
		}
		
		// Check if engine isn't started
		if (!FlightManager.Instance.IsEngineStarted)
		{
			MessageLogManager.Instance.AddMessage("Engine must be started to increase throttle!", MessageLogManager.MessageType.Normal);
		}
	}
	
	private void OnDrag(Vector2 Movement)
	{
		// If cannot use the throttle, stop here
		if (!CanUseThrottle())
		{
			return;
		}
		
		// Add movement
		CurPos = CurPos + new Vector2(0.0f, Movement.y);
		SetPosition(CurPos, false);
	}
	
	// Reset default state
	public void ResetPosition()
	{
		SetPosition(new Vector2(0.0f, 0.0f),false);
		CurPos = new Vector2(0.0f, 0.0f);
	}
	
	// Percent: (0 = 0%), (1 = 100%)
	// position z is "y" due to different coords for stick.cs
	public void SetPosition(Vector2 Position, bool IsPercentage = false)
	{
		// For percent, the y axis IS the z axis
		if (IsPercentage)
		{
			Position = new Vector2(0, Position.y);
		}
		
		// Always use this as x axis is useless
		Position = new Vector2(0, Position.y);
		
		// Set global pos
		CurPos = Position;
		
		// Store position
		PercentMovement = new Vector2(Position.x, Position.y);
		
		// Move lever
		LeverObject.transform.localPosition = new Vector3(0.0f, 0.0f, Position.y);
	}
}
