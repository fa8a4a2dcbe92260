/*
 * Tracks a level's fires and guides the player between them on the minimap. FirePutOut records
 * each fire once, hides it and calls SetNextDestination, which marks the nearest remaining fire as
 * a waypoint. Once the count reaches the list size, the waypoint is replaced by a landing marker
 * on the first level's first destination airport, which is activated and the flare batches
 * refreshed. Reset zeroes the count, clears the record and reactivates every fire, ready for a new
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireManager : MonoBehaviour 
{
	public static FireManager Instance;

	public List<GameObject> FireList = new List<GameObject>();
	/// <summary>
	/// Indices into FireList of fires already handled, used to skip them when searching.
	/// </summary>
	private List<int> FiresPutOut = new List<int>();
	public int TotalFiresPutOut {get; set;}

	void OnEnable()
	{
		Instance = this;
	}

	void OnDisable()
	{
		Instance = this;
	}

	public void Reset()
	{
		TotalFiresPutOut = 0;
		FiresPutOut.Clear();

		foreach(GameObject Fire in FireList)
		{
			Fire.SetActive(true);
		}
	}

	public bool HasAllFiresBeenPutOut()
	{
		// True once the count reaches the list size, so an empty list counts as done at once.
		return (TotalFiresPutOut >= FireList.Count);
	}

	public void SetNextDestination()
	{
		// All fires handled: the waypoint gives way to the landing marker and no nearest-fire
		// search runs.
		if(TotalFiresPutOut >= FireList.Count)
		{
			MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Waypoint);
			MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, LevelManager.Instance.Levels[0].DestinationAirport[0].Obj.transform.position, new  Vector3(1.75f,1.75f,1.75f),new Color(1,1,1,0.8f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
			LevelManager.Instance.Levels[0].DestinationAirport[0].Obj.SetActive(true);
			LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
			LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
			return;
		}
		
		// -1 means nothing found yet; the ClosestFireID < 0 test makes the first remaining fire
		// the initial best.
		float ClosestDist = -1;
		int ClosestFireID = -1;
		Vector3 FlightPos = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody.transform.position;
		
		for(int i = 0; i < FireList.Count; i++)
		{
			bool IsPutOut = false;
			// Linear scan of handled IDs: with fires 0, 1, 2 and fire 1 done, only 0 and 2 are
			// measured.
			for(int o = 0; o < FiresPutOut.Count; o++)
			{
				if(FiresPutOut[o] == i)
				{
					IsPutOut = true;
				}
			}
			if(IsPutOut)continue;
			
			float TempDist = Vector3.Distance( FlightPos, FireList[i].transform.position);
			
			if(TempDist < ClosestDist || ClosestFireID < 0)
			{
				ClosestDist = TempDist;
				ClosestFireID = i;
			}
		}
		
		// Old waypoints are cleared so only the nearest remaining fire is marked.
		MinimapManager.Instance.ClearMarkers (MinimapManager.MarkerType.Waypoint);
		MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Waypoint, FireList[ClosestFireID].transform.position, new  Vector3(1.75f,1.75f,1.75f),Color.red, true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.Waypoint, MinimapManager.MarkerSprites.DefaultOffScreen);
	}

	public void FirePutOut(int ID)
	{
		// A repeat report for the same ID returns here, so one fire never counts twice.
		for(int i = 0; i < FiresPutOut.Count; i++)
		{
			if(FiresPutOut[i] == ID)
			{
				return;
			}
		}
		
		FireList[ID].SetActive(false);
		TotalFiresPutOut ++;
		FiresPutOut.Add(ID);

		// Re-targets after each fire, from the plane's current position.
		SetNextDestination();
		MessageLogManager.Instance.AddMessage("Fire extinguished!", MessageLogManager.MessageType.Success, true);
	}
}
