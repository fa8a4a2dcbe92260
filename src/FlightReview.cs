/*
 * Fills the flight review panel with a percentage rating and a bulleted feedback list, and stores
 * the best rating in PlayerPrefs.
 */
using UnityEngine;

public class FlightReview : MonoBehaviour
{
	public static FlightReview Instance;

	public UILabel FlightReviewTitle;
	public UILabel PilotRatingTitle;
	public UILabel BlueLabelTitle;
	public UILabel PilotRatingLabel;
	public UILabel FeedbackLabel;

	private void OnEnable()
	{
		Instance = this;
	}

	/// <summary>
	/// Score is a fraction, so 0.876 shows 88%. Each feedback line gets a dash and a newline inside
	/// black color tags. The best score is stored under PilotRating_0 only when beaten. A missing
	/// key reads -1, so any first score of 0 or more is saved.
	/// </summary>
	public void UpdateValues(BetterList<string> Feedback, float Score = 0f)
	{
		var ScorePercentage = Mathf.RoundToInt(Score * 100);

		if (PilotRatingLabel != null)
			PilotRatingLabel.text = ScorePercentage.ToString() + "%";

		FlightReviewTitle.text = "Pilot Flight Review (Level " + 0 + ")";
		var FeedbackText = string.Empty;
		foreach (var CurFeedback in Feedback)
		{
			FeedbackText += "- " + CurFeedback + '\n';
		}
		FeedbackLabel.text = "[000000]" + FeedbackText + "[-]";

		if (PilotRatingLabel != null)
		{
			int HighestScore = PlayerPrefs.GetInt("PilotRating_" + 0, -1);
			if (ScorePercentage > HighestScore)
			{
				PlayerPrefs.SetInt("PilotRating_" + 0, ScorePercentage);
			}
		}
	}
}
