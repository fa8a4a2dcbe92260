/*
 * Option button whose sprite shows its state; a click asks OptionsButtonManager to set the
 * opposite of the state last given to ToggleState.
 */
using UnityEngine;

public class OptionsButtonHandler : MonoBehaviour
{
	public OptionsButtonManager.ButtonAction CurrentButtonAction;

	private bool IsEnabled;

	// Shows the state through the button's sprite
	public void ToggleState(bool Enabled)
	{
		IsEnabled = Enabled;
		GetComponent<UISprite>().spriteName = Enabled ? OptionsButtonManager.Instance.EnabledSpriteName : OptionsButtonManager.Instance.DisabledSpriteName;
	}

	void OnClick()
	{
		OptionsButtonManager.Instance.SetButton(CurrentButtonAction, !IsEnabled);
	}
}
