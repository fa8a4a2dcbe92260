/*
 * Shows download progress as a prefixed label with a percentage. Enabling the display saves the
 * player's quality setting and switches to low quality; disabling restores the saved level.
 * Callers set the prefix, then pass progress fractions from 0 to 1 to UpdateProgress.
 */
using UnityEngine;

public class DownloadProgressManager : MonoBehaviour
{
	private void Awake()
	{
		DownloadProgressManager.Instance = this;
	}

	public void SetPrependString(string SetString)
	{
		this.PrependString = SetString;
	}

	public void SetDownloadProgressState(bool IsEnabled)
	{
		if (IsEnabled)
		{
			// Saved so the disable call can restore it; disabling without an earlier enable
			// restores this field's default value instead.
			this.PreDownloadQuality = SaveDataManager.Instance.PlayerSettings.QualityLevel;
			// The second argument is false in both calls here.
			GameManager.Instance.SetQualityLevel(GameManager.QualityLevels.Low, false);
		}
		else
		{
			GameManager.Instance.SetQualityLevel(this.PreDownloadQuality, false);
		}
		this.ProgressContainer.SetActive(IsEnabled);
		// Resets the label to 0% on both enable and disable.
		this.UpdateProgress(0f);
	}

	public void UpdateProgress(float Percent)
	{
		// A fraction of 0.456 becomes 45.6 and rounds to 46, giving the prefix followed by "..
		// (46%)", with NGUI colour markup around the percentage.
		this.ProgressLabel.text = this.PrependString + ".. [FFFF00](" + Mathf.RoundToInt(Percent * 100f).ToString() + "%)[-]";
	}

	public static DownloadProgressManager Instance;

	public GameObject ProgressContainer;

	public UILabel ProgressLabel;

	private string PrependString;

	private GameManager.QualityLevels PreDownloadQuality;
}
