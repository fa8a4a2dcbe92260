/*
 * Shows the count of newly unlocked stars and the score as a whole percent, reached through a
 * static Instance.
 */
using UnityEngine;

public class DisplayStarsUnlockedLabel : MonoBehaviour
{
	public static DisplayStarsUnlockedLabel Instance;
	private UILabel SelfUILabel;

	void Awake ()
	{
		Instance = this;
		SelfUILabel = GetComponent<UILabel>();
	}
	
	public void SetDisplayStarsUnlocked(int TotalNew, float Score)
	{
		// Score is a fraction: 0.876 shows as 88%.
		SelfUILabel.text = "Stars Unlocked!\n[c][FF8800](" + TotalNew.ToString() + " new!) [55FF33](Score: " + Mathf.RoundToInt(Score*100).ToString() + "%)[-][/c]";
	}
}
