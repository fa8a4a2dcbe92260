/*
 * On each enable, shows the current plane's name in colored markup, looked up by the CurrentPlane
 * index.
 */
using UnityEngine;

public class DisplaySelectedPlane : MonoBehaviour
{
	private UILabel SelfUILabel;
	
	// Use this for initialization
	void Awake ()
	{
		SelfUILabel = GetComponent<UILabel>();
	}
	
	void OnEnable ()
	{
		SelfUILabel.text = "[FFC928]" + PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].PlaneName + "[-]";
	}
}
