/*
 * Drives a speed gauge during play by easing a displayed speed toward the current plane's speed.
 * It fills the bar inversely against a top speed of 675 and shows the rounded value, or 0 after a
 * crash.
 */
using UnityEngine;

public class SpeedometerHandler : MonoBehaviour
{
    public UIProgressBar SelfProgressBar;
    public UILabel SpeedLabel;

    float CurLerpSpeed;

    void Update()
    {
        if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
        {
            return;
        }

        // Eases about 5 times per second toward the live speed, so the needle settles instead of
        // jumping.
        CurLerpSpeed = Mathf.Lerp(CurLerpSpeed, FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed, 5.0f * Time.deltaTime);

        // The bar is inverted: speed 0 gives 1 and 675 gives 0, for example 337.5 gives 0.5.
        SelfProgressBar.Set(1.0f - (CurLerpSpeed / 675.0f), true);

        SpeedLabel.text = FlightManager.Instance.IsCrashed ? "0" : Mathf.RoundToInt(CurLerpSpeed).ToString();
    }
}
