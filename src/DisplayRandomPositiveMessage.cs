/*
 * On each enable, shows one randomly chosen phrase from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayRandomPositiveMessage : MonoBehaviour
{
	public List<string> PositivePhrases = new List<string>();
	
	private UILabel SelfUILabel;
	
	// Use this for initialization
	void Awake ()
	{
		SelfUILabel = GetComponent<UILabel>();
	}
	
	void OnEnable ()
	{
		// The integer Range excludes Count, so every index can appear.
		SelfUILabel.text = PositivePhrases[Random.Range (0,PositivePhrases.Count)];
	}
}
