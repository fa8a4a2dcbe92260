using UnityEngine;
using System.Collections.Generic;

// A level's name and airports, set in LevelManager.Levels
[System.Serializable]
public class LevelData
{
	public string LevelName;
	public List<Airport> SpawnAirports = new List<Airport>();
	public List<Airport> DestinationAirport = new List<Airport>();

	// An airport object (with RunwayData and RunwayLightFlash) and how its runway lights run
	[System.Serializable]
	public class Airport
	{
		public GameObject Obj;
		public RunwayLightFlash.RunwayModes RunwayMode;
		public Color RunwayLightColor = Color.white;
	}
}
