/*
 * Shows and hides a feedback message, hiding the banner ad while open and optionally pausing until
 * Close.
 */
using UnityEngine;

public class FeedbackPopupHandler : MonoBehaviour
{
	public static FeedbackPopupHandler Instance;
	
	public GameObject MessageContainer;

	private bool PauseStateBeforeMessage;
	private bool WantedPauseStateChange;

	void Awake()
	{
		Instance = this;
	}

	public void ShowFeedbackPopup(bool PauseUntilDismiss = false)
	{
		MessageContainer.SetActive(true);

		WantedPauseStateChange = PauseUntilDismiss;
		
		if(PauseUntilDismiss)
		{
			// Stored so Close restores the earlier pause state instead of always unpausing.
			PauseStateBeforeMessage = GameManager.Instance.IsPaused;
			GameManager.Instance.TogglePause(true);
		}

		AdMob_Manager.Instance.HideBanner(true);
	}

	public void Close()
	{
		MessageContainer.SetActive(false);

		if(WantedPauseStateChange)
			GameManager.Instance.TogglePause(PauseStateBeforeMessage);

		AdMob_Manager.Instance.ShowBanner();
	}
}
