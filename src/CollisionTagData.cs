/*
 * Pairs a tag name with an active count, which defaults to one.
 */
using UnityEngine;

public class CollisionTagData
{
	public string TagName;
	public int TotalActive;
	
	public CollisionTagData(string InTagName, int InTotalActive = 1)
	{
		TagName = InTagName;
		TotalActive = InTotalActive;
	}
}
