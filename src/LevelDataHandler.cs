using UnityEngine;
using System.Collections.Generic;

// The loaded level: its spawn points, time limit and waypoints to fly through in order
public class LevelDataHandler : MonoBehaviour
{
	public List<Transform> SpawnPoints = new List<Transform>();
	public bool IsLevelTimed;
	public float TotalLevelTime = 600f;
	public List<WaypointHandler> Waypoints = new List<WaypointHandler>();

	private int CurWaypoint;
	private int WaypointMarkerID;

	// Picks a spawn airport at random and shows it; the waypoints start again
	public void SelectSpawnPoint()
	{
		LevelManager.Instance.SelectedSpawnAirportID = Random.Range(0, SpawnPoints.Count);
		SpawnPoints[LevelManager.Instance.SelectedSpawnAirportID].parent.gameObject.SetActive(true);

		CurWaypoint = 0;
		for (int i = 0; i < Waypoints.Count; i++)
		{
			Waypoints[i].SetMaterial(i == 0 ? FlightManager.Instance.ActiveWaypointMaterial : FlightManager.Instance.InactiveWaypointMaterial);
		}
		if (Waypoints.Count > 0)
		{
			WaypointMarkerID = MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Waypoint, Waypoints[0].transform.position, new Vector3(1.75f, 1.75f, 1.75f), Color.white, true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.Waypoint, MinimapManager.MarkerSprites.DefaultOffScreen);
			FlightManager.Instance.CurrentTargetDestination = Waypoints[0].transform.position;
		}
	}

	public Vector3 GetStartingPosition()
	{
		return SpawnPoints[LevelManager.Instance.SelectedSpawnAirportID].position;
	}

	public Quaternion GetStartingRotation()
	{
		return SpawnPoints[LevelManager.Instance.SelectedSpawnAirportID].rotation;
	}

	public void WaypointHit(WaypointHandler Waypoint)
	{
		// Only the active waypoint counts, and only once
		if (CurWaypoint >= Waypoints.Count || Waypoints[CurWaypoint] != Waypoint)
			return;

		Waypoint.SetMaterial(FlightManager.Instance.CollectedWaypointMaterial);
		SoundManager.Instance.PlaySound(SoundManager.SoundList.WaypointCollected);
		CurWaypoint += 1;

		// Next waypoint becomes active and the minimap marker moves to it
		if (CurWaypoint < Waypoints.Count)
		{
			Waypoints[CurWaypoint].SetMaterial(FlightManager.Instance.ActiveWaypointMaterial);
			MinimapManager.Instance.SetMarkerLocation(MinimapManager.MarkerType.Waypoint, WaypointMarkerID, Waypoints[CurWaypoint].transform.position);
			FlightManager.Instance.CurrentTargetDestination = Waypoints[CurWaypoint].transform.position;
		}
		else
		{
			MinimapManager.Instance.SetMarkerState(MinimapManager.MarkerType.Waypoint, MinimapManager.MarkerStates.Disabled, WaypointMarkerID);
		}
	}
}
