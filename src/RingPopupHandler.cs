/*
 * Shows a popup with a freshly updated total-rings label and can pause the game while it is open.
 * Close hides the popup and restores the pause state saved when it opened, but only if the last
 * show asked to pause.
 */
using UnityEngine;

public class RingPopupHandler : MonoBehaviour
{
	public static RingPopupHandler Instance;

	public GameObject MessageContainer;
	public TotalRingsHandler RingsTotal;

	private bool PauseStateBeforeMessage;
	private bool WantedPauseStateChange;

	void Awake()
	{
		Instance = this;
	}

	public void ShowRingPopup(bool PauseUntilDismiss = false)
	{
		MessageContainer.SetActive(true);
		RingsTotal.UpdateTotalRingsLabel();

		WantedPauseStateChange = PauseUntilDismiss;

		if (PauseUntilDismiss)
		{
			PauseStateBeforeMessage = GameManager.Instance.IsPaused;
			GameManager.Instance.TogglePause(true);
		}
	}

	public void Close()
	{
		MessageContainer.SetActive(false);

		if (WantedPauseStateChange)
			GameManager.Instance.TogglePause(PauseStateBeforeMessage);
	}
}
