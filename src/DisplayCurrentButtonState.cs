/*
 * Colours one cockpit toggle's background and sets its text every in-game frame, reading the state
 * picked by SelectedButtonType from the flight, wiper, settings and cargo singletons. Green means
 * on or ready, red means off or blocked, and purple is used only for reverse gear.
 */
using UnityEngine;

public class DisplayCurrentButtonState : MonoBehaviour {
	public UISprite OnOffBG;
	public UILabel OnOffLabel;
	
	public ButtonType SelectedButtonType;
	
	private Color OnColor = new Color(0.168f, 0.741f, 0.168f); //Green
	private Color OffColor = new Color(0.7f, 0.168f, 0.168f); //Red
	private Color OtherColor = new Color(0.576f, 0.168f, 0.741f); //Purple

	/// <summary>
	/// Nothing refreshes outside the in-game state, so the button keeps its last display.
	/// </summary>
	void Update () {
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
			return;

		switch (SelectedButtonType) {
			case ButtonType.Engine:
				if (FlightManager.Instance.IsEngineStarted == true) {
					OnOffBG.color = OnColor;
					OnOffLabel.text = "ON";
				} else {
					OnOffBG.color = OffColor;
					OnOffLabel.text = "OFF";
				}
				break;
			
			case ButtonType.Wipers:
				// A missing wiper manager counts as off; any positive WipeSpeed counts as
				// on.
				if (WindscreenWiperManager.Instance != null && WindscreenWiperManager.Instance.WipeSpeed > 0f) {
					OnOffBG.color = OnColor;
					OnOffLabel.text = "ON";
				} else {
					OnOffBG.color = OffColor;
					OnOffLabel.text = "OFF";
				}
				break;
			
			case ButtonType.Radio:
				// Follows the saved player setting.
				if (SaveDataManager.Instance.PlayerSettings.RadioChatterEnabled == true) {
					OnOffBG.color = OnColor;
					OnOffLabel.text = "ON";
				} else {
					OnOffBG.color = OffColor;
					OnOffLabel.text = "OFF";
				}
				break;
			
			case ButtonType.CargoDoor:
				if (FlightManager.Instance.IsDoorLocked == false) {
					OnOffBG.color = OnColor;
					OnOffLabel.text = "OPEN";
				} else {
					OnOffBG.color = OffColor;
					OnOffLabel.text = "CLOSED";
				}
				break;

			case ButtonType.DrivingGear:
				// Gear direction shows only on the ground; in the air it always reads IN FLIGHT in
				// red.
				if (FlightManager.Instance.IsOnGround == true) {
					if (FlightManager.Instance.IsDrivingGearForward == true) {
						OnOffBG.color = OnColor;
						OnOffLabel.text = "FORWARD";
					} else {
						OnOffBG.color = OtherColor;
						OnOffLabel.text = "REVERSE";
					}
				} else {
					OnOffBG.color = OffColor;
					OnOffLabel.text = "IN FLIGHT";
				}
				break;
			
			case ButtonType.LandingGear:
				if (FlightManager.Instance.IsLandingGearDown == true) {
					OnOffBG.color = OnColor;
					OnOffLabel.text = "LOWERED";
				} else {
					OnOffBG.color = OffColor;
					OnOffLabel.text = "RAISED";
				}
				break;

			case ButtonType.CargoDrop:
				// Checks run in order: no cargo gives EMPTY, a drop in progress gives WAIT, and a
				// locked door asks for it to be opened. Only after all three does DROP CARGO show
				// in green.
				if (JeepDropManager.Instance.TotalCargo > 0) {
					if (JeepDropManager.Instance.IsJeepDropping == true) {
						OnOffBG.color = OffColor;
						OnOffLabel.text = "WAIT";
					} else {
						if (FlightManager.Instance.IsDoorLocked == true) {
 							OnOffBG.color = OffColor;
							OnOffLabel.text = "OPEN\nCARGO DOOR";
						} else {
							OnOffBG.color = OnColor;
							OnOffLabel.text = "DROP\nCARGO";
						}
					}
				} else {
					OnOffBG.color = OffColor;
					OnOffLabel.text = "EMPTY";
				}
				break;
		}
	}

	public enum ButtonType {
		Engine,
		Wipers,
		Radio,
		CargoDoor,
		DrivingGear,
		LandingGear,
		CargoDrop
	}
}
