// Stand-in for the lens-flare plug-in (not the plug-in): flares and the batch that draws them, state only.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
	public bool DisabledPlayMode;
}

public class ProFlareBatch : MonoBehaviour
{
	// The plug-in collects the flares again; nothing is drawn here.
	public void ForceRefresh(bool refresh)
	{
	}
}
