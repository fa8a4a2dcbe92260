using UnityEngine;
using System.Collections.Generic;

// Drives an airport's runway lights: a light runs along the runway (Forward/Reverse) or all flash together
public class RunwayLightFlash : MonoBehaviour
{
	public enum RunwayModes { Forward, Reverse, Flashing }

	// In order along the runway
	public List<LightHandler> RunwayLights = new List<LightHandler>();
	public float StepTime = 0.1f;

	private RunwayModes RunwayMode;
	private int CurLight;
	private float StepTimer;

	public void SetColor(Color LightColor)
	{
		foreach (LightHandler CurLightHandler in RunwayLights)
		{
			CurLightHandler.GetComponent<Renderer>().material.SetColor("_Color", LightColor);
		}
	}

	public void SetRunwayMode(RunwayModes NewMode)
	{
		RunwayMode = NewMode;
		CurLight = 0;
		StepTimer = 0f;
		foreach (LightHandler CurLightHandler in RunwayLights)
		{
			CurLightHandler.SetLight(false);
			if (RunwayMode == RunwayModes.Flashing)
			{
				CurLightHandler.SetFlashing(StepTime * RunwayLights.Count);
			}
		}
	}

	void Update()
	{
		if (RunwayMode == RunwayModes.Flashing || RunwayLights.Count == 0)
			return;

		StepTimer += Time.deltaTime;
		if (StepTimer < StepTime)
			return;
		StepTimer = 0f;

		// Move the light on one step, wrapping at the runway's end
		RunwayLights[LightIndex()].SetLight(false);
		CurLight = (CurLight + 1) % RunwayLights.Count;
		RunwayLights[LightIndex()].SetLight(true);
	}

	int LightIndex()
	{
		return RunwayMode == RunwayModes.Reverse ? RunwayLights.Count - 1 - CurLight : CurLight;
	}
}
