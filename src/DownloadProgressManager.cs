/*
 * Shows download progress as a prefixed label with a percentage. Enabling the display saves the
 * player's quality setting and switches to low quality; disabling restores the saved level.
 * Callers set the prefix, then pass progress fractions from 0 to 1 to UpdateProgress.
 */
using UnityEngine;

// Token: 0x02000087 RID: 135
public class DownloadProgressManager : MonoBehaviour
{
	// Token: 0x0600059D RID: 1437 RVA: 0x0000479E File Offset: 0x0000299E
	private void Awake()
	{
		DownloadProgressManager.Instance = this;
	}

	// Token: 0x0600059E RID: 1438 RVA: 0x000047A6 File Offset: 0x000029A6
	public void SetPrependString(string SetString)
	{
		this.PrependString = SetString;
	}

	// Token: 0x0600059F RID: 1439 RVA: 0x00019AB0 File Offset: 0x00017CB0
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

	// Token: 0x060005A0 RID: 1440 RVA: 0x00019B14 File Offset: 0x00017D14
	public void UpdateProgress(float Percent)
	{
		// A fraction of 0.456 becomes 45.6 and rounds to 46, giving the prefix followed by "..
		// (46%)", with NGUI colour markup around the percentage.
		this.ProgressLabel.text = this.PrependString + ".. [FFFF00](" + Mathf.RoundToInt(Percent * 100f).ToString() + "%)[-]";
	}

	// Token: 0x04000532 RID: 1330
	public static DownloadProgressManager Instance;

	// Token: 0x04000533 RID: 1331
	public GameObject ProgressContainer;

	// Token: 0x04000534 RID: 1332
	public UILabel ProgressLabel;

	// Token: 0x04000535 RID: 1333
	private string PrependString;

	// Token: 0x04000536 RID: 1334
	private GameManager.QualityLevels PreDownloadQuality;
}
