using UnityEngine;
using System.Collections.Generic;

// A waypoint ring (tag "Waypoint"): FlightHandler reports flying through it to LevelDataHandler.WaypointHit,
// which shows its state with FlightManager's waypoint materials
public class WaypointHandler : MonoBehaviour
{
	public List<Renderer> Renderers = new List<Renderer>();

	public void SetMaterial(Material NewMaterial)
	{
		foreach (Renderer CurRenderer in Renderers)
		{
			CurRenderer.material = NewMaterial;
		}
	}
}
