/*
 * Shows the flight break force multiplier as "X" plus its value, refreshed on enable and whenever
 * other code calls UpdateDisplay through the static instance.
 */
using UnityEngine;

public class DisplayStrengthMultiplier : MonoBehaviour
{
	private void Awake()
	{
		// The last instance to wake replaces any earlier one as the shared reference.
		DisplayStrengthMultiplier.Instance = this;
		this.SelfLabel = base.GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		this.UpdateDisplay();
	}

	public void UpdateDisplay()
	{
		// A multiplier of 2 shows "X2"; the value's default ToString gives the text, so fractions
		// show their decimals.
		this.SelfLabel.text = "X" + FlightManager.Instance.BreakForceMultiplier.ToString();
	}

	public static DisplayStrengthMultiplier Instance;

	private UILabel SelfLabel;
}
