using UnityEngine;
using System.Collections.Generic;

// Sweeps the wipers out and back, waiting between sweeps; set by SetWindscreenWipers
public class WindscreenWiperManager : MonoBehaviour
{
	public static WindscreenWiperManager Instance;

	public List<Transform> Wipers = new List<Transform>();
	public float WipeAngle = 90f;

	// Sweeps per second; 0 is off
	public float WipeSpeed { get; private set; }
	private float WipeDelay;
	private float WipeProgress;
	private float DelayTimer;

	void Awake()
	{
		Instance = this;
	}

	public void SetWiperSpeed(float Delay, float Speed)
	{
		WipeDelay = Delay;
		WipeSpeed = Speed;
	}

	void Update()
	{
		// At rest: wait the delay, then start a sweep
		if (WipeProgress == 0f)
		{
			DelayTimer += Time.deltaTime;
			if (WipeSpeed <= 0f || DelayTimer < WipeDelay)
				return;
			DelayTimer = 0f;
			SoundManager.Instance.PlaySound(SoundManager.SoundList.Windscreen);
		}

		// A sweep started goes back to rest even when switched off
		WipeProgress += Time.deltaTime * Mathf.Max(WipeSpeed, 1f);
		if (WipeProgress >= 1f)
		{
			WipeProgress = 0f;
		}
		foreach (Transform Wiper in Wipers)
		{
			Wiper.localRotation = Quaternion.Euler(0f, 0f, Mathf.Sin(WipeProgress * Mathf.PI) * WipeAngle);
		}
	}
}
