using UnityEngine;

public class DisplayCurrentZAngle : MonoBehaviour
{
	private UILabel SelfUILabel;

	// Use this for initialization
	void Awake ()
	{
		SelfUILabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)return;
		
		SelfUILabel.text = Mathf.RoundToInt(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].GetRollDegrees()).ToString() + "°";
	}
}
