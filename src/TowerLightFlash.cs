/*
 * Flashes a chain of flare lights one after another: every quarter second it disables the current
 * light and enables the next in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerLightFlash : MonoBehaviour
{
    public List<ProFlare> TowerLights = new List<ProFlare>();

    int CurLight = 0;
    float TimeBetweenLightSwitch = 0.25f;
    float NextLightWaitTime = 0.0f;

    void Update()
    {
        NextLightWaitTime += Time.deltaTime;

        if (NextLightWaitTime >= TimeBetweenLightSwitch)
        {
            // Resetting to zero drops any overshoot, so each step takes at least 0.25 seconds.
            NextLightWaitTime = 0.0f;

            TowerLights[CurLight].DisabledPlayMode = true;

            // Wraps to the start after the last light, for example 0, 1, 2, 0 with three lights;
            // the list needs at least one entry.
            CurLight = CurLight >= (TowerLights.Count - 1) ? 0 : CurLight + 1;

            TowerLights[CurLight].DisabledPlayMode = false;
        }
    }
}
