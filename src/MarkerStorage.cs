using System.Collections.Generic;

// The minimap markers of one MarkerType
public class MarkerStorage
{
	public List<MarkerData> Data = new List<MarkerData>();
}
