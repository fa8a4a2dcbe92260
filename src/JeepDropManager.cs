using UnityEngine;
using System.Collections.Generic;

// The cargo plane's load: each drop lets a cargo body fall from the plane; the next waits until it has landed
public class JeepDropManager : MonoBehaviour
{
	public static JeepDropManager Instance;

	// Cargo body (with a Rigidbody) cloned for each drop
	public GameObject JeepPrefab;
	public int StartingCargo = 3;
	public float CargoWeight = 1.5f;
	// Where the cargo leaves the plane, relative to it
	public Vector3 DropOffset = new Vector3(0f, -3f, -4f);

	public int TotalCargo { get; private set; }
	public bool IsJeepDropping { get; private set; }

	private Rigidbody FallingJeep;
	private List<GameObject> DroppedJeeps = new List<GameObject>();

	void Awake()
	{
		Instance = this;
	}

	// Loads the cargo for a new flight
	public void SpawnJeep()
	{
		CleanupJeep();
		TotalCargo = StartingCargo;
	}

	public void DropJeep()
	{
		if (TotalCargo <= 0 || FlightManager.Instance.IsDoorLocked)
		{
			MessageLogManager.Instance.AddMessage(TotalCargo <= 0 ? "No cargo left!" : "Open the cargo door first!", MessageLogManager.MessageType.Warning);
			return;
		}

		Rigidbody Plane = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].SelfRigidbody;
		GameObject Jeep = Instantiate(JeepPrefab, Plane.transform.position + Plane.transform.rotation * DropOffset, Plane.transform.rotation);
		Jeep.SetActive(true);
		DroppedJeeps.Add(Jeep);

		FallingJeep = Jeep.GetComponent<Rigidbody>();
		FallingJeep.velocity = Plane.velocity;
		TotalCargo -= 1;
		IsJeepDropping = true;
	}

	void Update()
	{
		// Landed once it stops sinking on the ground
		if (IsJeepDropping && FallingJeep.velocity.y > -1f && Physics.Raycast(FallingJeep.transform.position, Vector3.down, 1f, FlightManager.Instance.GroundLayerMask))
		{
			IsJeepDropping = false;
		}
	}

	public void CleanupJeep()
	{
		foreach (GameObject Jeep in DroppedJeeps)
		{
			Destroy(Jeep);
		}
		DroppedJeeps.Clear();
		FallingJeep = null;
		IsJeepDropping = false;
	}
}
