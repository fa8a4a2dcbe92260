/*
 * Each in-game frame, reads the current flight altitude and shows it as a gauge fill and a label
 * in feet; it does nothing outside the in-game state.
 */
using UnityEngine;

public class AltimeterHandler : MonoBehaviour
{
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

	public UIProgressBar SelfProgressBar;

	public UILabel AltitudeLabel;
}
