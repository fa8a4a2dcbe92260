/*
 * On each enable, shows a colored "Entering" prefix and the first level's name.
 */
using UnityEngine;

public class DisplayEnteringLabel : MonoBehaviour {
	
	private UILabel SelfUILabel;
	
	// Use this for initialization
	void Awake ()
	{
		SelfUILabel = GetComponent<UILabel>();
	}
	
	void OnEnable ()
	{
		SelfUILabel.text = "[4BAC4E]Entering[-] " + LevelManager.Instance.Levels[0].LevelName;
	}
}
