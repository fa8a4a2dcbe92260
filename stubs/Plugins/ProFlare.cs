// Stand-in for the lens-flare plug-in (not the plug-in): flares and the batch that draws them, state only.
using System.Collections.Generic;
using UnityEngine;

public class ProFlare : MonoBehaviour
{
	public bool DisabledPlayMode;
}

public class ProFlareBatch : MonoBehaviour
{
	public List<ProFlare> Flares = new List<ProFlare>();

	// Collects the flares of the active objects again.
	public void ForceRefresh(bool refresh)
	{
		Flares = new List<ProFlare>(FindObjectsOfType<ProFlare>());
	}
}
