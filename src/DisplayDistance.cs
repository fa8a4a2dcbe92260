using UnityEngine;

public class DisplayDistance : MonoBehaviour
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
		
		SelfUILabel.text = FlightManager.Instance.GetPublicAltitude().ToString("F1") + "FT" + " (" + FlightManager.Instance.GetPublicFixedAltitude().ToString("F1") +"FT)";
	}
}
