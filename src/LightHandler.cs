/*
 * Shows or hides this object's renderer, either set directly or blinked on a timer; SetFlashing
 * starts the blinking, and SetLight stops it and fixes the state.
 */
using UnityEngine;

public class LightHandler : MonoBehaviour
{
    private float FlashInterval = 1.0f;
	private Material LightMaterial;
	private bool FlashIsActive;
	private float FlashCounter;
	private Renderer SelfRenderer;

    void Awake()
    {
        // Get Renderer
        SelfRenderer = GetComponent<Renderer>();
        if (!SelfRenderer)
        {
            Debug.LogWarning("Failed to find renderer for LightHandler!", gameObject);
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
		// Make sure flash is active
		if (!FlashIsActive) return;

		// Otherwise update timer
		FlashCounter += Time.deltaTime;
		// Toggles visibility each time the counter reaches the interval, so an interval of 0.5
		// gives a full on-off cycle about every second, checked once per frame.
		if (FlashCounter >= FlashInterval)
		{
            SelfRenderer.enabled = !SelfRenderer.enabled;
            FlashCounter = 0.0f;
		}
	}
	
	public void SetFlashing(float Interval)
	{
		FlashIsActive = true;
		FlashInterval = Interval;
	}
	
	public void SetLight(bool State)
	{
		FlashIsActive = false;
		FlashCounter = 0.0f;
				
		// Toggle Light
		if (SelfRenderer != null)
		{
			SelfRenderer.enabled = State;
		}
	}
}
