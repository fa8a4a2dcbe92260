/*
 * Drives one cockpit toggle button's look from flight state. Awake records the icon's and label's
 * starting anchor offsets. UpdateButton, run on enable and on every click, uses those offsets to
 * shift the icon down for a pressed look, sets the background sprite and dims buttons that can't
 * be used. The stored offsets are the fixed base, so repeated updates never add up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonStateHandler : MonoBehaviour
{
	private void Awake()
	{
		// Must run before UpdateButton, which sets alpha on this widget for several button types.
		this.SelfWidget = base.GetComponent<UIWidget>();
		// Only the anchors that UpdateButton later moves are stored, so the list indexes must
		// match per type.
		switch (this.Type)
		{
		case ButtonStateHandler.ButtonType.Engine:
		case ButtonStateHandler.ButtonType.LandingGear:
			this.TopAnchorInit.Add(this.IconSprite.topAnchor.absolute);
			this.BottomAnchorInit.Add(this.IconSprite.bottomAnchor.absolute);
			return;
		case ButtonStateHandler.ButtonType.DrivingGear:
			this.TopAnchorInit.Add(this.IconLabel.topAnchor.absolute);
			this.BottomAnchorInit.Add(this.IconLabel.bottomAnchor.absolute);
			return;
		// DoubleSpeed stores the sprite's offsets first and the label's second, so UpdateButton
		// reads the sprite at index 0 and the label at index 1.
		case ButtonStateHandler.ButtonType.DoubleSpeed:
			this.TopAnchorInit.Add(this.IconSprite.topAnchor.absolute);
			this.TopAnchorInit.Add(this.IconLabel.topAnchor.absolute);
			this.BottomAnchorInit.Add(this.IconSprite.bottomAnchor.absolute);
			this.BottomAnchorInit.Add(this.IconLabel.bottomAnchor.absolute);
			return;
		case ButtonStateHandler.ButtonType.Special:
			this.TopAnchorInit.Add(this.IconLabel.topAnchor.absolute);
			this.BottomAnchorInit.Add(this.IconLabel.bottomAnchor.absolute);
			return;
		default:
			return;
		}
	}

	private void OnEnable()
	{
		this.UpdateButton();
	}

	private void OnClick()
	{
		this.UpdateButton();
	}

	public void UpdateButton()
	{
		// Stays false for a type with no case, which leaves the unpressed background.
		bool IsPressed = false;
        // Looked up for every type but used only by the Special case.
        FlightHandler flightHandler = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane];
        switch (this.Type)
        {
		case ButtonStateHandler.ButtonType.Engine:
			IsPressed = FlightManager.Instance.IsEngineStarted;
			// Subtracting from the stored base, such as 11 from a base of 20 to get 9, gives the
			// same result however many times the button updates.
			this.IconSprite.topAnchor.absolute = this.TopAnchorInit[0] - (IsPressed ? 11 : 0);
            this.IconSprite.bottomAnchor.absolute = this.BottomAnchorInit[0] - (IsPressed ? 11 : 0);
            this.IconSprite.ResetAndUpdateAnchors();
			break;
		case ButtonStateHandler.ButtonType.DrivingGear:
		{
			bool isOnGround = FlightManager.Instance.IsOnGround;
			// When airborne the button always reads pressed with "F"; on the ground it follows the
			// forward flag.
			IsPressed = (!isOnGround || FlightManager.Instance.IsDrivingGearForward);
			// The button is dimmed to 0.4 alpha whenever the plane is not on the ground.
			this.SelfWidget.alpha = (isOnGround ? 1f : 0.4f);
			this.IconLabel.text = (IsPressed ? "F" : "R");
			this.IconLabel.topAnchor.absolute = this.TopAnchorInit[0] - (IsPressed ? 11 : 0);
			this.IconLabel.bottomAnchor.absolute = this.BottomAnchorInit[0] - (IsPressed ? 11 : 0);
			this.IconLabel.ResetAndUpdateAnchors();
			break;
		}
		case ButtonStateHandler.ButtonType.LandingGear:
		{
			bool hasLandingGear = PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].HasLandingGear;
			// A plane without landing gear never shows the gear as down, even if the gear flag is
			// set.
			IsPressed = (hasLandingGear && FlightManager.Instance.IsLandingGearDown);
			this.SelfWidget.alpha = (hasLandingGear ? 1f : 0.4f);
			// A vertical flip of the icon marks the gear as down.
			this.IconSprite.flip = (IsPressed ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing);
			this.IconSprite.topAnchor.absolute = this.TopAnchorInit[0] - (IsPressed ? 11 : 0);
			this.IconSprite.bottomAnchor.absolute = this.BottomAnchorInit[0] - (IsPressed ? 11 : 0);
			this.IconSprite.ResetAndUpdateAnchors();
			break;
		}
		// Both the icon and the label move by 8 instead of 11, each from its own stored base.
		case ButtonStateHandler.ButtonType.DoubleSpeed:
			IsPressed = FlightManager.Instance.IsDoubleSpeedActive;
			this.IconSprite.topAnchor.absolute = this.TopAnchorInit[0] - (IsPressed ? 8 : 0);
			this.IconSprite.bottomAnchor.absolute = this.BottomAnchorInit[0] - (IsPressed ? 8 : 0);
			this.IconLabel.text = (IsPressed ? "X2" : "X1");
			this.IconLabel.topAnchor.absolute = this.TopAnchorInit[1] - (IsPressed ? 8 : 0);
			this.IconLabel.bottomAnchor.absolute = this.BottomAnchorInit[1] - (IsPressed ? 8 : 0);
			this.IconSprite.ResetAndUpdateAnchors();
			this.IconLabel.ResetAndUpdateAnchors();
			break;
		case ButtonStateHandler.ButtonType.Special:
			// Shows pressed only when the plane has a special and it is enabled.
			IsPressed = (flightHandler.PlaneHasSpecial() && flightHandler.SpecialEnabled);
			// Locked specials, or planes with none, are dimmed even though their pressed state may
			// still show.
			this.SelfWidget.alpha = ((flightHandler.PlaneHasSpecial() && !flightHandler.SpecialLocked) ? 1f : 0.4f);
			this.IconLabel.topAnchor.absolute = this.TopAnchorInit[0] - (IsPressed ? 8 : 0);
			this.IconLabel.bottomAnchor.absolute = this.BottomAnchorInit[0] - (IsPressed ? 8 : 0);
			this.IconLabel.ResetAndUpdateAnchors();
			break;
		}
		// All types share this pressed and unpressed background pair.
		this.BackgroundSprite.spriteName = (IsPressed ? "DarkButton2_press" : "DarkButton2");
	}

	public ButtonStateHandler.ButtonType Type;

	private UIWidget SelfWidget;

	public UISprite BackgroundSprite;

	public UISprite IconSprite;

	public UILabel IconLabel;

	private List<int> TopAnchorInit = new List<int>();

	private List<int> BottomAnchorInit = new List<int>();

	public enum ButtonType
	{
		Engine,
		LandingGear,
		DrivingGear,
		DoubleSpeed,
		Special
	}
}
