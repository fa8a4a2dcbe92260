/*
 * Drives the skybox material and the weather. While in game or loading, it advances a 24-hour
 * clock, picks a from/next sky pair for the current period and writes "_Lighting" and "_Blending"
 * to the material and scaled intensities to the listed lights. SetWeather picks a random rain
 * strength per state. That strength wets the road material, dims lighting and sets rain particles
 * and sound, and in thunderstorms randomly starts a lightning coroutine that brightens lighting.
 * Unforced lighting and blending writes happen only every N frames. Sky textures load from
 * Resources by enum index and only when the choice changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LightData
{
	public Light LightObj;
	/// <summary>
	/// The light's intensity as captured in Awake; UpdateLighting multiplies it by the current
	/// lighting value.
	/// </summary>
	public float IntensityMultiplier { get; set; }
}

public class SkyboxManager : MonoBehaviour {

	public static SkyboxManager Instance;

	public float RotationSpeed;
	public float TimeProgressionSpeed = 0.05f;

	/// <summary>
	/// Frames between unforced writes: at 60, only every 60th unforced UpdateLighting call reaches
	/// the material.
	/// </summary>
	public int LightingUpdateRate = 60;
	public int BlendingUpdateRate = 10;
	
	/// <summary>
	/// Order matters: the integer value names the Resources file, so MenuSky loads
	/// Skyboxes/Skybox_0 and NightSky Skyboxes/Skybox_5; None only clears the slot.
	/// </summary>
	public enum Textures
	{
		MenuSky,
		MorningSky,
		MidDaySky,
		AfternoonSky,
		DuskSky,
		NightSky,
		None
	}
	
	public Textures FromTexture { get; private set; }
	public Textures NextTexture { get; private set; }

	public LevelManager.WeatherStates CurrentWeatherState { get; private set; }

	public ParticleSystem RainWorld;

	public ParticleSystem Lightning;

	public List<ParticleSystem> RainSplashControllers = new List<ParticleSystem>();
	/// <summary>
	/// Emission modules are struct wrappers that write through to their particle system, so copies
	/// cached here can be changed later.
	/// </summary>
	List<ParticleSystem.EmissionModule> RainSplashControllersEmission = new List<ParticleSystem.EmissionModule>();
	ParticleSystem.EmissionModule RainWorldEmission;
	ParticleSystem.EmissionModule LightningEmission;

	
	Texture2D CachedFromTexture;
	Texture2D CachedNextTexture;

	Rigidbody SelfRigidbody;
	MeshRenderer SelfRenderer;
	Material CachedMaterial;
	
	public float TimeOfDay;

	int FramesSinceLastLightingUpdate;
	int FramesSinceLastBlendingUpdate;

	float BlendingValue;
	float LightingValue;

	/// <summary>
	/// Stage runs 0 to 1 and adds up to 0.5 to lighting; the direction flag and completed count
	/// drive the rise and fall.
	/// </summary>
	float LightningStage;
	int LightningNumCompleted;
	bool LightningUpwards = true;
	/// <summary>
	/// Seconds left before another thunder sound may play; it does not block the flash.
	/// </summary>
	float LightningCooldown;

	/// <summary>
	/// 0 with no rain, up to 1 in thunderstorms; set only by SetWeather.
	/// </summary>
	float CurRainStrength;

	/// <summary>
	/// Kept in 0..1; fills while raining and drains otherwise.
	/// </summary>
	float GroundWetness;

	public Material RoadAtlas;

	/// <summary>
	/// X is swept between 0 and 100 as an offset into the road's reflection texture while the
	/// ground is wet.
	/// </summary>
	Vector2 FakeCloudRotation = Vector2.zero;
	bool FakeCloudDirectionInc = true;

	public List<LightData> RealtimeLights = new List<LightData>();
	
	void Awake()
	{
		Instance = this;

		SelfRigidbody = GetComponent<Rigidbody>();
		SelfRenderer = GetComponent<MeshRenderer>();
		CachedMaterial = SelfRenderer.material;

		// The properties written later (_Lighting, _Blending, _MainTex, _NextTex) are looked up on
		// this shader.
		if (CachedMaterial.shader.name != "Unlit/TextureFakeLightingSkybox")
		{
			Debug.LogError("Skybox is using incorrect shader!");
		}

		RainWorldEmission = RainWorld.emission;
		foreach (ParticleSystem SplashSystem in RainSplashControllers)
		{
			RainSplashControllersEmission.Add(SplashSystem.emission);
		}
		LightningEmission = Lightning.emission;

		for(int i = 0; i < RealtimeLights.Count; i++)
		{
			if (RealtimeLights[i].LightObj != null)
			{
				// For example, a light at 2.0 under lighting 0.8 later gets 1.6.
				RealtimeLights[i].IntensityMultiplier = RealtimeLights[i].LightObj.intensity;
			}
			else
			{
				Debug.LogError("Realtime light list has missing light objects!");
			}
		}

		FromTexture = Textures.MenuSky;
		NextTexture = Textures.None;
	}

	void FixedUpdate()
	{
		if (RotationSpeed <= 0)
		{
			return;
		}
		
		// Adds 0 to 0.4 degrees per second of jitter to the spin rate on each physics step.
		float RandTimeFactor = Random.Range(0f, 0.4f);
		
		Vector3 TempAngles = transform.localEulerAngles;
		// Rotated through the Rigidbody so the spin happens in the physics step.
		SelfRigidbody.MoveRotation(Quaternion.Euler(new Vector3(TempAngles.x, TempAngles.y + (Time.fixedDeltaTime * (RotationSpeed + RandTimeFactor)), TempAngles.z)));
	}

	void Update()
	{
		if (LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.Ingame || LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.Loading)
		{
			if (CurRainStrength > 0f)
			{
				// At strength 0.5 the ground goes from dry to fully wet in 20 seconds; with no
				// rain it dries from 1 to 0 in 60 seconds.
				GroundWetness += CurRainStrength * Time.deltaTime / 10f;
			}
			else
			{
				GroundWetness -= Time.deltaTime / 60f;
			}
			
			GroundWetness = Mathf.Clamp01(GroundWetness);

			if (GroundWetness > 0f)
			{
				if (FakeCloudDirectionInc)
				{
					// Half a unit per second, so one 0-to-100 sweep takes 200 seconds before
					// reversing.
					FakeCloudRotation.x += Time.deltaTime / 2f;

					if (FakeCloudRotation.x >= 100f)
					{
						FakeCloudDirectionInc = !FakeCloudDirectionInc;
					}
				}
				else
				{
					FakeCloudRotation.x -= Time.deltaTime / 2f;

					if (FakeCloudRotation.x <= 0f)
					{
						FakeCloudDirectionInc = !FakeCloudDirectionInc;
					}
				}
				RoadAtlas.SetTextureOffset("_BakedReflectionProbe", FakeCloudRotation);
			}

			// Fully wet ground gives about 0.29 reflection.
			RoadAtlas.SetFloat("_ReflectionAmount", GroundWetness / 3.5f);

			UpdateTimeOfDay();

			if (CurrentWeatherState == LevelManager.WeatherStates.ThunderStorms)
			{
				LightningCooldown = ((LightningCooldown - Time.deltaTime) <= 0 ? 0f : (LightningCooldown - Time.deltaTime));

				// A strike starts when the rounded roll is 0. At strength 1 the range is 0..200,
				// about 1 in 400 per frame; at 0.6 it is 0..280, about 1 in 560.
				if (Mathf.RoundToInt(Random.Range(0f, (1f + (1f - CurRainStrength)) * 200f)) == 0)
				{
					if (LightningCooldown <= 0)
					{
						// Four in five strikes play Thunder1 with an 8 second cooldown, the rest
						// Thunder2 with 6; during cooldown the flash still runs silently.
						if (Random.Range(0, 5) != 0)
						{
							SoundManager.Instance.PlaySound(SoundManager.SoundList.Thunder1);
							LightningCooldown = 8f;
						}
						else
						{
							SoundManager.Instance.PlaySound(SoundManager.SoundList.Thunder2);
							LightningCooldown = 6f;
						}
					}
					// Resets the shared flash state the coroutine reads and writes.
					LightningStage = 0;
					LightningUpwards = true;
					LightningNumCompleted = 0;
					LightningEmission.enabled = true;
					Lightning.Play(true);
					// Rises at 15 to 25 per second, reaching full in under 0.07 s, then falls at
					// 0.5 to 7 per second.
					StartCoroutine(DoLightningStrike(Random.Range(15f, 25f), Random.Range(0.5f, 7f)));
				}
			}
		}
		else
		{
			// Outside game and loading, lighting is forced to full with no blend and the menu sky
			// on every frame.
			LightingValue = 1;
			BlendingValue = 0;
			UpdateBlending(true);
			UpdateLighting(true);
			SetMenuTexture();
		}
	}

	public void SetWeather(LevelManager.WeatherStates WeatherOveride)
	{
		CurrentWeatherState = WeatherOveride;
		// Passing true keeps the state just set instead of resetting it to Sunny.
		SetWeather(true);
	}

	public void SetWeather(bool WeatherOveride = false)
	{
		// Without an override the state becomes Sunny, which is what every SetTime call does.
		if (!WeatherOveride) CurrentWeatherState = LevelManager.WeatherStates.Sunny;

		switch (CurrentWeatherState)
		{

		case LevelManager.WeatherStates.Sunny:
		case LevelManager.WeatherStates.Clear:
		case LevelManager.WeatherStates.Cloudy:

		// Sunny, Clear, Cloudy and any state not listed give no rain.
		default:
			CurRainStrength = 0f;
			break;

		case LevelManager.WeatherStates.MinRain:
			CurRainStrength = Random.Range(0.01f, 0.2f);
			break;

		case LevelManager.WeatherStates.MidRain:
			CurRainStrength = Random.Range(0.2f, 0.4f);
			break;

		case LevelManager.WeatherStates.HeavyRain:
			CurRainStrength = Random.Range(0.4f, 0.6f);
			break;

		case LevelManager.WeatherStates.ThunderStorms:
			CurRainStrength = Random.Range(0.6f, 1f);
			break;
		}

		if (CurRainStrength > 0f)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundList.RainLoop, 1f, CurRainStrength, true);
		}
		else
		{
			SoundManager.Instance.StopSound(SoundManager.SoundList.RainLoop);
		}

		RainWorldEmission.enabled = CurRainStrength > 0;
		if (CurRainStrength > 0)
		{
			// Strength times 1000 per second, e.g. 500 at 0.5; splash systems below use times 50.
			RainWorldEmission.rate = new ParticleSystem.MinMaxCurve(CurRainStrength * 1000);
		}

		for (int i = 0; i < RainSplashControllersEmission.Count; i++)
		{
			ParticleSystem.EmissionModule TempEmissionModule = RainSplashControllersEmission[i];
			TempEmissionModule.enabled = CurRainStrength > 0;

			if (CurRainStrength > 0)
			{
				TempEmissionModule.rate = new ParticleSystem.MinMaxCurve(CurRainStrength * 50);
			}
		}
	}

	IEnumerator DoLightningStrike(float UpSpeed, float DownSpeed)
	{
		// Runs until the stage has peaked at 1 twice and fallen back to 0, and stops early if the
		// level leaves Ingame.
		while ((LightningStage > 0 || LightningUpwards || LightningNumCompleted < 2) && (LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.Ingame))
		{
			LightningStage += (LightningUpwards ? UpSpeed : -DownSpeed) * Time.deltaTime;

			LightningStage = Mathf.Clamp(LightningStage, 0, 1f);

			if (LightningStage >= 1f)
			{
				LightningUpwards = false;
				LightningNumCompleted++;
			}

			if (LightningStage <= 0f && LightningNumCompleted < 2)
			{
				LightningUpwards = true;
			}
			
			// Forced so every frame of the flash reaches the material.
			UpdateLighting(true);

			yield return null;
		}

		LightningEmission.enabled = false;
	}

	/// <summary>
	/// The last value given to SetTime; ReSetTime applies it again.
	/// </summary>
	public float CachedLastLevelTime { get; set; }

	public void ReSetTime()
	{
		SetTime(CachedLastLevelTime);
	}

	float WantedTime;

	public void SetWantedTime(float Value)
	{
		WantedTime = Value;
	}

	public void SetTimeAsWanted()
	{
		SetTime(WantedTime);
	}

	public void SetTime(float Value)
	{
		// Besides the clock, this resets weather to Sunny and writes lighting and blending at
		// once.
		CachedLastLevelTime = Value;
		TimeOfDay = Value;
		SetWeather(false);
		UpdateBlending(true);
		UpdateLighting(true);
	}

	public void UpdateLighting(bool Force = false)
	{
		if (!Force)
		{
			// Counts unforced calls and only passes on the one that reaches LightingUpdateRate.
			FramesSinceLastLightingUpdate++;

			if (FramesSinceLastLightingUpdate >= LightingUpdateRate)
			{
				FramesSinceLastLightingUpdate = 0;
			}
			else
			{
				return;
			}
		}

		// Lightning adds up to 0.5 and rain removes up to 0.3, floored at 0.6. At night start
		// (0.25) in a 0.8 storm: 0.25 − 0.24 = 0.01, raised to 0.6.
		float TargetValue = Mathf.Clamp(LightingValue + (LightningStage * 0.5f) - (CurRainStrength * 0.3f), 0.6f, float.MaxValue);
		CachedMaterial.SetFloat("_Lighting", TargetValue);
		for (int i = 0; i < RealtimeLights.Count; i++)
		{
			RealtimeLights[i].LightObj.intensity = RealtimeLights[i].IntensityMultiplier * TargetValue;
		}
	}

	public void UpdateBlending(bool Force = false)
	{
		if (!Force)
		{
			FramesSinceLastBlendingUpdate++;

			if (FramesSinceLastBlendingUpdate >= BlendingUpdateRate)
			{
				FramesSinceLastBlendingUpdate = 0;
			}
			else
			{
				return;
			}
		}

		CachedMaterial.SetFloat("_Blending", BlendingValue);
	}
	
	private void UpdateTimeOfDay()
	{
		// At the default 0.05 one hour takes 20 seconds and a full day 8 minutes.
		TimeOfDay += Time.deltaTime * TimeProgressionSpeed;
		
		// Wraps to 0, dropping any overshoot past 24.
		if (TimeOfDay >= 24)
		{
			TimeOfDay = 0;
		}

		// Within each period BlendingValue goes from 0 to 1 toward the next sky; 8:00 gives 0.5
		// between morning and midday.
		if (TimeOfDay >= 6 && TimeOfDay < 10)
		{
			LightingValue = 1f;
			
			BlendingValue = Mathf.InverseLerp(6, 10, TimeOfDay);
			
			SetTextures(LevelManager.TimeOfDay.Morning);
		}
		else if (TimeOfDay >= 10 && TimeOfDay < 15)
		{
			LightingValue = 1f;
			
			BlendingValue = Mathf.InverseLerp(10, 15, TimeOfDay);
			
			SetTextures(LevelManager.TimeOfDay.Midday);
		}
		else if (TimeOfDay >= 15 && TimeOfDay < 18)
		{
			LightingValue = 1f;
			
			BlendingValue = Mathf.InverseLerp(15, 18, TimeOfDay);

			SetTextures(LevelManager.TimeOfDay.Afternoon);
		}
		else if (TimeOfDay >= 18 && TimeOfDay < 21)
		{
			// Dusk dims lighting from 1 at 18:00 to 0.5 at 21:00.
			LightingValue = 1f - (Mathf.InverseLerp(18, 21, TimeOfDay) * 0.5f);
			
			BlendingValue = Mathf.InverseLerp(18, 21, TimeOfDay);
			
			SetTextures(LevelManager.TimeOfDay.Dusk);
		}
		else
		{
			if (TimeOfDay >= 21)
			{
				// From 21 to 24 lighting falls from 0.5 to 0.25 with no blend; from 0 to 6 it
				// rises from 0.25 to 1 while blending night toward morning.
				LightingValue = 0.5f - (Mathf.InverseLerp(21, 24, TimeOfDay) * 0.25f);
				
				BlendingValue = 0;
			}
			else
			{
				LightingValue = 0.25f + (Mathf.InverseLerp(0, 6, TimeOfDay) * 0.75f);
				
				BlendingValue = Mathf.InverseLerp(0, 6, TimeOfDay);
			}

			SetTextures(LevelManager.TimeOfDay.Night);
		}

		// Unforced, so these reach the material only at the configured frame rates.
		UpdateLighting();
		
		UpdateBlending();
	}

	/// <summary>
	/// Each period pairs its own sky with the next one; values not listed act as Midday.
	/// </summary>
	public void SetTextures(LevelManager.TimeOfDay TimeOfDay)
	{
		switch (TimeOfDay)
		{

		case LevelManager.TimeOfDay.Morning:
			SetFromTexture(Textures.MorningSky);
			SetToTexture(Textures.MidDaySky);
			break;
			
		default:
		case LevelManager.TimeOfDay.Midday:
			SetFromTexture(Textures.MidDaySky);
			SetToTexture(Textures.AfternoonSky);
			break;
			
		case LevelManager.TimeOfDay.Afternoon:
			SetFromTexture(Textures.AfternoonSky);
			SetToTexture(Textures.DuskSky);
			break;
			
		case LevelManager.TimeOfDay.Dusk:
			SetFromTexture(Textures.DuskSky);
			SetToTexture(Textures.NightSky);
			break;
			
		case LevelManager.TimeOfDay.Night:
			SetFromTexture(Textures.NightSky);
			SetToTexture(Textures.MorningSky);
			break;
		}
	}

	public void SetMenuTexture()
	{
		SetFromTexture(Textures.MenuSky);
		SetToTexture(Textures.None);
	}

	public void SetFromTexture(LevelManager.TimeOfDay TimeOfDay)
	{
		switch (TimeOfDay)
		{

		case LevelManager.TimeOfDay.Morning:
			SetFromTexture(Textures.MorningSky);
			break;
		
		default:
		case LevelManager.TimeOfDay.Midday:
			SetFromTexture(Textures.MidDaySky);
			break;

		case LevelManager.TimeOfDay.Afternoon:
			SetFromTexture(Textures.AfternoonSky);
			break;

		case LevelManager.TimeOfDay.Dusk:
			SetFromTexture(Textures.DuskSky);
			break;

		case LevelManager.TimeOfDay.Night:
			SetFromTexture(Textures.NightSky);
			break;
		}
	}

	public void SetFromTexture(Textures SelectedTexture)
	{
		// Returns early when unchanged, so the per-frame calls from Update and UpdateTimeOfDay do
		// not reload or start cleanup.
		if (FromTexture == SelectedTexture)
		{
			return;
		}

		// Forced writes push the current lighting and blending before the swap.
		UpdateLighting(true);
		
		UpdateBlending(true);
		
		if (SelectedTexture != Textures.None)
		{
			CachedFromTexture = (Texture2D)Resources.Load("Skyboxes/Skybox_" + (int)SelectedTexture);
			CachedMaterial.SetTexture("_MainTex", CachedFromTexture);
		}
		else
		{
			CachedMaterial.SetTexture("_MainTex", null);
		}

		FromTexture = SelectedTexture;

		// Asks Resources to unload assets that are no longer referenced.
		StartCoroutine(CleanupTextures());
	}

	IEnumerator CleanupTextures()
	{
		yield return Resources.UnloadUnusedAssets();
	}


	public void SetToTexture(LevelManager.TimeOfDay TimeOfDay)
	{
		switch (TimeOfDay)
		{

		case LevelManager.TimeOfDay.Morning:
			SetToTexture(Textures.MorningSky);
			break;
			
		default:
		case LevelManager.TimeOfDay.Midday:
			SetToTexture(Textures.MidDaySky);
			break;
			
		case LevelManager.TimeOfDay.Afternoon:
			SetToTexture(Textures.AfternoonSky);
			break;
			
		case LevelManager.TimeOfDay.Dusk:
			SetToTexture(Textures.DuskSky);
			break;
			
		case LevelManager.TimeOfDay.Night:
			SetToTexture(Textures.NightSky);
			break;
		}
	}
	
	public void SetToTexture(Textures SelectedTexture)
	{
		// Same early return as SetFromTexture, for the "_NextTex" slot.
		if (NextTexture == SelectedTexture)
		{
			return;
		}
		
		UpdateLighting(true);
		
		UpdateBlending(true);
		
		if (SelectedTexture != Textures.None)
		{
			CachedNextTexture = (Texture2D)Resources.Load("Skyboxes/Skybox_" + (int)SelectedTexture);
			CachedMaterial.SetTexture("_NextTex", CachedNextTexture);
		}
		else
		{
			CachedMaterial.SetTexture("_NextTex", null);
		}
		
		NextTexture = SelectedTexture;

		StartCoroutine(CleanupTextures());
	}
}
