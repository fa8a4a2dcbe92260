/*
 * Each in-game frame, reads the current flight altitude and shows it as a gauge fill and a label
 * in feet; it does nothing outside the in-game state.
 */
using UnityEngine;

// Token: 0x02000075 RID: 117
public class AltimeterHandler : MonoBehaviour
{
	// Token: 0x06000570 RID: 1392 RVA: 0x00004627 File Offset: 0x00002827
	private void Update()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
		{
			return;
		}
		float altitude = FlightManager.Instance.Altitude;
		// The bar empties as altitude rises toward 4000: at 1000 ft it gets 1 - 0.25 = 0.75.
		this.SelfProgressBar.Set(1f - altitude / 4000f, true);
		this.AltitudeLabel.text = altitude.ToString("N0") + " FT";
	}

	// Token: 0x040004DD RID: 1245
	public UIProgressBar SelfProgressBar;

	// Token: 0x040004DE RID: 1246
	public UILabel AltitudeLabel;
}
