/*
 * Three labels each show one digit of the current plane's rounded speed, chosen by SelfDigit,
 * refreshed each frame only while in game.
 */
using UnityEngine;

public class DisplaySpeed : MonoBehaviour
{
	public SpeedLabelDigit SelfDigit;
	public enum SpeedLabelDigit
	{
		First,
		Second,
		Third,
	};
	
	private UILabel SelfUILabel;
	
	// Use this for initialization
	void Awake ()
	{
		SelfUILabel = GetComponent<UILabel>();
		if(!SelfUILabel)
		{
			Debug.LogWarning("Missing UILabel for altitude display!",gameObject);
			Destroy(gameObject);
		}
		
		
	}
	
	// Update is called once per frame
	void Update ()
	{ 
		if(LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)return;
		
		string SpeedString = Mathf.RoundToInt(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed).ToString();
		
		// Pads to three characters: 7 becomes "007", so First, Second and Third show 0, 0 and 7.
		SpeedString = 	(SpeedString.Length < 1 ? "000" : 
						SpeedString.Length < 2 ? "00" : 
						SpeedString.Length < 3 ? "0" : 
						string.Empty)
						+ SpeedString;
		
		// A four-digit speed such as 1234 stays unpadded, so the labels show only 1, 2 and 3.
		if(SpeedString.Length > (int)SelfDigit)
			SelfUILabel.text = SpeedString[(int)SelfDigit].ToString();
		else
			SelfUILabel.text = "0";
	}
}
