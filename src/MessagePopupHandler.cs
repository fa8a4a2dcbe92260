/*
 * Shows a popup with a title, body and button text; when asked, it pauses the game until Close and
 * then puts back the pause state it had found.
 */
using UnityEngine;

public class MessagePopupHandler : MonoBehaviour
{
	public static MessagePopupHandler Instance;

	public GameObject MessageContainer;
	public UILabel TitleLabel;
	public UILabel BodyLabel;
	public UILabel ButtonLabel;

	private bool PauseStateBeforeMessage;
	private bool WantedPauseStateChange;

	void Awake()
	{
		Instance = this;
	}

	public void SetValues(string Title, string Body, string ButtonText, bool PauseUntilDismiss = false)
	{
		MessageContainer.SetActive(true);
		TitleLabel.text = Title;
		BodyLabel.text = Body;
		ButtonLabel.text = ButtonText;

		WantedPauseStateChange = PauseUntilDismiss;

		if (PauseUntilDismiss)
		{
			// Storing the earlier state means a popup shown over an already paused game leaves it
			// paused after Close.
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
