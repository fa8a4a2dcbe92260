/*
 * Shows a short headline for a failure reason; Awake stores the component as the static Instance
 * so other code can call SetShortFailReason.
 */
using UnityEngine;

public class DisplayShortFailureReason : MonoBehaviour
{
	public static DisplayShortFailureReason Instance;

	private UILabel SelfUILabel;

	void Awake ()
	{
		Instance = this;
		SelfUILabel = GetComponent<UILabel>();
	}
	
	public void SetShortFailReason (LevelManager.FailureReason FailReason)
	{
		switch(FailReason)
		{
			case LevelManager.FailureReason.Crashed	:	SelfUILabel.text = "Crashed!";break;
			case LevelManager.FailureReason.TimeUp	:	SelfUILabel.text = "Ran out of time!";break;
			// Unknown and unlisted values show "Failed!".
			case LevelManager.FailureReason.Unknown	:	
			default			:	SelfUILabel.text = "Failed!";break;
		}
	}
}
