/*
 * Fills the plane information panel and handles its button. SetValues keeps whether the plane can
 * be flown and its full lock message for ButtonClicked, which either shows that message in a popup
 * or saves the plane as last used and starts the mission.
 */
using UnityEngine;

public class RightPlaneInfoHandler : MonoBehaviour
{
	public UILabel PlaneNameLabel;
	public UILabel StatsLabel;
	public UILabel ButtonLabel;
	public GameObject FlyButton;
	public GameObject LockInfo;
	public UILabel LockLabel;
	public UILabel CostLabel;

	private bool CanFly;
	private string LockMessage;

	// Shows the selected plane's details on the panel
	public void SetValues(string PlaneName, float Speed, float Handling, float Weight, float Fuel, int Seats, bool IsBuyable, bool EnableButton,
		bool IsBuyableViaCash, bool ShowRewardInfo, string LockDescription, string FullLockMessage, int Cost, bool ShowCost)
	{
		PlaneNameLabel.text = PlaneName;
		// Numbers are joined with their default string form, one stat per line.
		StatsLabel.text = "Speed: " + Speed + "\nHandling: " + Handling + "\nWeight: " + Weight + "\nFuel: " + Fuel + "\nSeats: " + Seats;

		// Whether the button flies depends on IsBuyable, while its visibility depends on
		// EnableButton.
		CanFly = IsBuyable;
		FlyButton.SetActive(EnableButton);
		ButtonLabel.text = IsBuyable ? "Fly!" : "Locked";

		LockInfo.SetActive(ShowRewardInfo);
		LockLabel.text = LockDescription;
		LockMessage = FullLockMessage;

		CostLabel.gameObject.SetActive(ShowCost);
		// Planes that cannot be bought with cash show "Reward only" in place of a cost.
		CostLabel.text = IsBuyableViaCash ? Cost.ToString() : "Reward only";
	}

	// The panel's button: fly with the selected plane, or say how to unlock it
	public void ButtonClicked()
	{
		if (!CanFly)
		{
			MessagePopupHandler.Instance.SetValues("Plane locked!", LockMessage, "Tap to continue!");
			return;
		}

		int PlaneID = PlaneManager.Instance.SelectedPlaneID;
		// The last used plane is written to disk before the mission is prepared.
		SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID = PlaneID;
		SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
		LevelManager.Instance.PrepareMission(PlaneID);
	}
}
