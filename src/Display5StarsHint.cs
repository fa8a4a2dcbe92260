/*
 * Singleton label that shows a hint based on the stars earned and whether the bonus star was
 * collected; three or more stars clear it.
 */
using UnityEngine;

public class Display5StarsHint : MonoBehaviour {
	private UILabel SelfUILabel;
	public static Display5StarsHint Instance;

	void Awake() {
		Instance = this;
		SelfUILabel = GetComponent<UILabel>();
	}
	
	public void UpdateMessage(bool DidCollectBonus, int StarsTotal) {
		if (StarsTotal < 3) {
			// Under 3 stars, a collected bonus takes priority over the per-count hints.
			if (DidCollectBonus == true) {
				SelfUILabel.text = "Bonus star collected but the passengers weren't happy with the flight!";
			} else {
				switch (StarsTotal) {
					case 0:
						SelfUILabel.text = "No stars?!? Review the passenger feedback for tips on what went wrong!";
						break;
					
					case 1:
						SelfUILabel.text = "Collect the bonus star and review passenger feedback to earn more stars!";
						break;

					case 2:
						SelfUILabel.text = "Collect the bonus star during a 2 star flight to earn 3 stars!";
						break;

					// Negative totals land here and clear the text.
					default:
						SelfUILabel.text = string.Empty;
						break;
				}
			}
		} else {
			SelfUILabel.text = string.Empty;
		}
	}
}
