/*
 * Sweeps a progress bar back and forth after Activate is called and stops when the linked scroll
 * view starts a drag, until Activate runs again.
 */
using UnityEngine;

public class AutoScrollUntilTouched : MonoBehaviour {
	public UIProgressBar SelfProgressBar;
	public UIScrollView ScrollView;

	/// <summary>
	/// Starts true, so nothing moves before Activate.
	/// </summary>
	private bool HasBeenTouched = true;
	private bool IsIncrementing = true;
	
	void Awake() {
		ScrollView.onDragStarted = Touched;
	}
	
	public void Activate() {
		HasBeenTouched = false;
	}
	
	void Update() {
		if (HasBeenTouched == true)
			return;
		
		// At 0.01 per second, one sweep from 0 to 1 takes 100 seconds.
		SelfProgressBar.value += (IsIncrementing == true ? 1f : -1f) * Time.deltaTime * 0.01f;
		SelfProgressBar.value = Mathf.Clamp(SelfProgressBar.value, 0f, 1f);

		if (SelfProgressBar.value >= 1f)
			IsIncrementing = false;

		if (SelfProgressBar.value <= 0) {
			IsIncrementing = true;
		}
	}
	
	public void Touched() {
		HasBeenTouched = true;
	}
}
