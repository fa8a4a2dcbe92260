/*
 * Fills a label with a block of tips chosen by why the player failed. Awake publishes the
 * component as the static Instance, so other code reaches it to call SetFailTipsReason. That
 * method empties the text before appending one block, so each call replaces the previous tips
 * rather than stacking them.
 */
using UnityEngine;

public class DisplayFailTips : MonoBehaviour
{
	/// <summary>
	/// Points at whichever instance ran Awake most recently.
	/// </summary>
	public static DisplayFailTips Instance;

	private UILabel SelfUILabel;

	void Awake ()
	{
		Instance = this;
		SelfUILabel = GetComponent<UILabel>();
	}
	
	public void SetFailTipsReason (LevelManager.FailureReason FailReason)
	{
		// Without this reset the += below would add a second block under the old one.
		SelfUILabel.text = string.Empty;
		
		switch(FailReason)
		{
			case LevelManager.FailureReason.Crashed	:	SelfUILabel.text += "[FFCA28]Crash Prevention Tips![-]\n" +
		                                                                    "- Lower the throttle early to slowly appropach the runway\n" +
			                                                                "- The landing runway lights help judge your landing angle\n" +
			                                                                "- Only Sea Planes can land on the water safely\n" +
			                                                                "- Lower your landing gear during flight for better control";break;
			                               
			// Time-up advice; its last two lines repeat lines from the crash tips.
			case LevelManager.FailureReason.TimeUp	:	SelfUILabel.text += "[FFCA28]Time Management Tips![-]\n" +
		                                                                    "- Raise your throttle to maximum during flight\n" +
			                                                                "- Don't make detours! Follow your GPS directly to the destination\n" +
			                                                                "- The landing runway lights help judge your landing angle\n" +
			                                                                "- Lower your landing gear during flight for better control";break;
			                               
			// Unknown and any value not listed fall through to default, which shows the same block
			// as Crashed.
			case LevelManager.FailureReason.Unknown :
			default	:	SelfUILabel.text += "[FFCA28]Crash Prevention Tips![-]\n" +
		                                    "- Lower the throttle early to slowly appropach the runway\n" +
			                                "- The landing runway lights help judge your landing angle\n" +
			                                "- Only Sea Planes can land on the water safely\n" +
			                                "- Lower your landing gear during flight for better control";break;
		}
	}
}
