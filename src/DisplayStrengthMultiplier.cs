/*
 * Shows the flight break force multiplier as "X" plus its value, refreshed on enable and whenever
 * other code calls UpdateDisplay through the static instance.
 */
using UnityEngine;

// Token: 0x02000082 RID: 130
public class DisplayStrengthMultiplier : MonoBehaviour
{
	// Token: 0x0600058B RID: 1419 RVA: 0x0000477D File Offset: 0x0000297D
	private void Awake()
	{
		// The last instance to wake replaces any earlier one as the shared reference.
		DisplayStrengthMultiplier.Instance = this;
		this.SelfLabel = base.GetComponent<UILabel>();
	}

	// Token: 0x0600058D RID: 1421 RVA: 0x00004796 File Offset: 0x00002996
	private void OnEnable()
	{
		this.UpdateDisplay();
	}

	// Token: 0x0600058E RID: 1422 RVA: 0x00004290 File Offset: 0x00002490
	public void UpdateDisplay()
	{
		// A multiplier of 2 shows "X2"; the value's default ToString gives the text, so fractions
		// show their decimals.
		this.SelfLabel.text = "X" + FlightManager.Instance.BreakForceMultiplier.ToString();
	}

	// Token: 0x0400051B RID: 1307
	public static DisplayStrengthMultiplier Instance;

	// Token: 0x0400051C RID: 1308
	private UILabel SelfLabel;
}
