/*
 * Answers NGUI's OnClick message by telling the briefing singleton to show help or mission
 * content, as chosen by the button type set on this object.
 */
using UnityEngine;

public class BriefObjectiveSwitchHandler : MonoBehaviour {
	public ButtonTypes CurrentButton;

	void OnClick() {
		switch (CurrentButton) {
			case ButtonTypes.HelpButton:
				BriefObjectiveManager.Instance.SwitchToHelpObjective();
				break;
			
			case ButtonTypes.ReturnButton:
				BriefObjectiveManager.Instance.SwitchToMissionObjective();
				break;
		}
	}
	
	public enum ButtonTypes {
		HelpButton,
		ReturnButton
	}
}
