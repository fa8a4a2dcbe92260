using UnityEngine;
using System.Collections.Generic;

// The map's water boxes; LevelManager makes them solid for sea planes
public class WaterReferences : MonoBehaviour
{
	public List<BoxCollider> WaterColliders = new List<BoxCollider>();
}
