/*
 * Singleton for the control-selection prompt: a shared background plus a selection panel whose
 * heading depends on why it is shown.
 */
using UnityEngine;

public class ControlSelection_Manager : MonoBehaviour {
	public static ControlSelection_Manager Instance;

	public GameObject ControlBackground;
	public GameObject ControlSelection;
	public GameObject ControlConfirm;
	
	public UILabel SelectionLabel;
	public UILabel ConfirmationLabel;
	public UISprite ConfirmationSprite;

	public string JoystickNGUIName = "JoystickExample";
	public string TiltNGUIName = "TiltExample";
	
	void Awake() {
		Instance = this;
	}
	
	public void ShowCSM(bool DoShow) {
		ControlBackground.SetActive(DoShow);
	}

	public void ShowControlSelection(bool DoShow, int TypeOfShow = 0) {
		// The background is always shown here, even when hiding the selection panel, and every
		// call resets the chained-crash count.
		ShowCSM(true);
		ControlSelection.SetActive(DoShow);
		
		FlightManager.Instance.TotalChainedCrashes = 0;
		
		if (DoShow == true) {
			// 0, 1 and 2 pick the normal, reselect and too-many-crashes headings; any other value
			// keeps the previous text.
			switch (TypeOfShow) {
				case 0:
					SelectionLabel.text = "Select your controls!";
					break;
				
				case 1:
					SelectionLabel.text = "Reselect your controls!";
					break;
				
				case 2:
					SelectionLabel.text = "You've been crashing a lot!\nWould you like to try switching controls?";
					break;
			}
		}
	}
}
