using UnityEngine;

// The sea plane's water tank: spraying empties it, touching water refills it
public class WaterSprayerManager : MonoBehaviour
{
	public static WaterSprayerManager Instance;

	public ParticleSystem SprayParticles;
	// Seconds a full tank sprays for
	public float SprayTime = 10f;
	// Share of the tank collected per second for each part touching water
	public float CollectRate = 0.2f;

	public float WaterLevel = 1f;
	public bool HasLoggedOutOfWater;
	private bool IsSpraying;

	void Awake()
	{
		Instance = this;
	}

	public void SetWaterSpray(bool State)
	{
		IsSpraying = State && WaterLevel > 0f;
		if (IsSpraying)
		{
			SprayParticles.Play();
			SoundManager.Instance.PlaySound(SoundManager.SoundList.WaterSpray, 1f, 1f, true);
		}
		else
		{
			SprayParticles.Stop();
			SoundManager.Instance.StopSound(SoundManager.SoundList.WaterSpray);
		}
	}

	public void CollectWater(float Amount)
	{
		WaterLevel = Mathf.Clamp01(WaterLevel + Amount * CollectRate);
		HasLoggedOutOfWater = false;
	}

	void Update()
	{
		if (!IsSpraying)
			return;

		WaterLevel = Mathf.Max(0f, WaterLevel - Time.deltaTime / SprayTime);
		if (WaterLevel > 0f)
			return;

		SetWaterSpray(false);
		if (!HasLoggedOutOfWater)
		{
			MessageLogManager.Instance.AddMessage("Out of water! Touch down on water to refill.", MessageLogManager.MessageType.Warning);
			HasLoggedOutOfWater = true;
		}
	}
}
