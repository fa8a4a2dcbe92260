/*
 * Rewrites a cargo panel every frame with the unit count and total weight, using NGUI colour tags.
 */
using UnityEngine;

public class DisplayCargoInformation : MonoBehaviour {
	private UILabel SelfUILabel;
	
	void Awake () {
		SelfUILabel = GetComponent<UILabel>();
	}
	
	void Update () {
		// Weight is the per-unit weight times the count, shown to two decimals.
		SelfUILabel.text = "[3AF068]Cargo Information[-]\n\n" + "Total Units: " + "[55DDDD]" + JeepDropManager.Instance.TotalCargo.ToString() + "[-]" + "\n" + "Weight: " + "[55DDDD]" + (JeepDropManager.Instance.CargoWeight * JeepDropManager.Instance.TotalCargo).ToString("F2") + "[-]";
	}
}
