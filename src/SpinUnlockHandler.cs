/*
 * Spins a widget faster and faster until its speed reaches 30. It then hides the lock overlay,
 * resets the widget's rotation, plays the scale tween and lets the spin slow to a stop.
 */
using UnityEngine;

public class SpinUnlockHandler : MonoBehaviour
{
    public UIWidget SelfWidget;
    public GameObject LockOverlay;
    public TweenScale SelfTweenScale;
    float CurrentSpeed;
    float CurrentRotation;
    bool IsRunning = true;

    void Update()
    {
        // Speed rises by 9 per second while running and falls by 9 per second afterwards, so
        // reaching 30 takes about 3.3 seconds.
        CurrentSpeed += (IsRunning ? 1.0f : -1.0f) * (Time.deltaTime * 9.0f);

        if (!IsRunning)
        {
            // Once it is slowing, the speed is floored at zero so the spin never reverses.
            CurrentSpeed = Mathf.Clamp(CurrentSpeed, 0, float.MaxValue);
        }

        CurrentRotation += CurrentSpeed;

        if (CurrentRotation > 360.0f)
        {
            CurrentRotation -= Mathf.RoundToInt(CurrentRotation / 360.0f) * 360.0f;
        }

        // The unlock steps run on the first frame the speed reaches 30. IsRunning is cleared at
        // the same time, and the next frame the speed drops below 30, so they run once.
        if (CurrentSpeed >= 30.0f)
        {
            IsRunning = false;
            LockOverlay.SetActive(false);
            SelfWidget.cachedTransform.localRotation = Quaternion.identity;
            SelfTweenScale.PlayForward();
        }
    }

    void FixedUpdate()
    {
        // Rotation is applied per physics step, so the visible spin rate also depends on the fixed
        // timestep.
        SelfWidget.cachedTransform.Rotate(Vector3.up, CurrentSpeed);
    }
}
