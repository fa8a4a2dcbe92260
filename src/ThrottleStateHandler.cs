/*
 * Keeps the left, right and middle throttle scroll bars in step. When the left and right bars are
 * within 0.1 of each other, joint mode narrows the gap between their levers, and the middle bar
 * drives both. Locking records the current values, and each change callback then snaps the bars
 * back to them. Single-engine planes disable the side colliders and widen the middle widget.
 * Whenever a value changes, the lever bars are updated from the side bars.
 */
using System.Collections;
using UnityEngine;

public class ThrottleStateHandler : MonoBehaviour
{
    public static ThrottleStateHandler Instance;
    public UIScrollBar LeftThrottle;
    public UIScrollBar RightThrottle;
    public UIScrollBar MiddleThrottle;
    public UIWidget LeftThrottleLeverWidget;
    public UIWidget RightThrottleLeverWidget;
    public BoxCollider2D LeftThrottleCollider;
    public BoxCollider2D RightThrottleCollider;
    public BoxCollider2D MiddleThrottleCollider;
    public UIWidget MiddleThrottleWidget;
    public ThrottleLeverBarHandler LeftLeverBar;
    public ThrottleLeverBarHandler RightLeverBar;
    /// <summary>
    /// When true, the change callbacks restore the values that were captured in SetThrottleLocked.
    /// </summary>
    public bool IsThrottleLocked { get; set; }
    public bool IsThrottleJoint { get; set; }

    /// <summary>
    /// Captured each time SetThrottleLocked runs, whether it locks or unlocks.
    /// </summary>
    float LeftThrottleLockValue;
    float RightThrottleLockValue;
    float MiddleThrottleLockValue;

    public enum ThrottleType
    {
        Left,
        Right,
        Middle
    }

    void Awake()
    {
        ThrottleStateHandler.Instance = this;
    }

    void OnEnable()
    {
        // Joint mode is set before unlocking because SetThrottleLocked reads IsThrottleJoint to
        // decide whether the middle collider is enabled.
        SetJointThrottle(true, LeftThrottle.value);

        SetThrottleLocked(false);

        // A single engine stretches the middle widget across the full width; otherwise it sits
        // between the two side levers.
        if (PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines == 1)
        {
            MiddleThrottleWidget.leftAnchor.relative = 0.0f;
            MiddleThrottleWidget.rightAnchor.relative = 1.85f;
        }
        else
        {
            MiddleThrottleWidget.leftAnchor.relative = 0.5f;
            MiddleThrottleWidget.rightAnchor.relative = 1.333f;
        }

        StartCoroutine(UpdateAllAnchorsNextFrame());
    }

    IEnumerator UpdateAllAnchorsNextFrame()
    {
        // Waits until the end of the frame so the anchor values changed in OnEnable are applied
        // before the widgets are recalculated.
        yield return new WaitForEndOfFrame();

        LeftThrottleLeverWidget.ResetAndUpdateAnchors();
        MiddleThrottleWidget.ResetAndUpdateAnchors();
        RightThrottleLeverWidget.ResetAndUpdateAnchors();

        LeftLeverBar.UpdateLeverAnchors(LeftThrottle.value);
        RightLeverBar.UpdateLeverAnchors(RightThrottle.value);
    }

    public void SetThrottleLocked(bool WantLocked)
    {
        IsThrottleLocked = WantLocked;

        bool IsSingleEngine = PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines == 1;

        // For example, a two-engine plane that is unlocked and not joint keeps every collider
        // enabled. Locking disables all three, and a single engine keeps only the middle one, and
        // only while it is joint.
        MiddleThrottleCollider.enabled = (IsThrottleJoint || !IsSingleEngine) && !WantLocked;
        LeftThrottleCollider.enabled = !IsSingleEngine && !WantLocked;
        RightThrottleCollider.enabled = !IsSingleEngine && !WantLocked;

        LeftThrottleLockValue = LeftThrottle.value;
        RightThrottleLockValue = RightThrottle.value;
        MiddleThrottleLockValue = MiddleThrottle.value;
    }

    public void SetThrottle(float Value, ThrottleType Type = ThrottleType.Middle)
    {
        switch (Type)
        {
            case ThrottleType.Left:
                LeftThrottle.Set(Value, true);
                LeftThrottle.ForceUpdate();
                break;
            case ThrottleType.Right:
                RightThrottle.Set(Value, true);
                RightThrottle.ForceUpdate();
                break;
            case ThrottleType.Middle:
                LeftThrottle.Set(Value, true);
                LeftThrottle.ForceUpdate();

                RightThrottle.Set(Value, true);
                RightThrottle.ForceUpdate();

                MiddleThrottle.Set(Value, true);
                MiddleThrottle.ForceUpdate();

                // Moving the middle bar also puts the levers into joint mode with the same value.
                SetJointThrottle(true, Value);
                break;
        }

        // The lever bars are redrawn after every kind of set so their visuals match the new
        // values.
        LeftLeverBar.UpdateLeverAnchors(LeftThrottle.value);
        RightLeverBar.UpdateLeverAnchors(RightThrottle.value);
    }

    public float GetThrottle(ThrottleType Type)
    {
        float toReturn = 0;

        switch (Type)
        {
            case ThrottleType.Left:
                toReturn = LeftThrottle.value;
                break;
            case ThrottleType.Right:
                toReturn = RightThrottle.value;
                break;
            case ThrottleType.Middle:
                toReturn = MiddleThrottle.value;
                break;
        }

        return toReturn;
    }

    public void SetJointThrottle(bool IsJoint, float Value)
    {
        if (IsJoint)
        {
            // Joint mode moves the two lever edges to -5 and -10; split mode uses -15 and 0.
            LeftThrottleLeverWidget.rightAnchor.absolute = -5;
            RightThrottleLeverWidget.leftAnchor.absolute = -10;

            // Passes false for the notify flag, so the middle bar moves without raising its own
            // change event.
            MiddleThrottle.Set(Value, false);

            MiddleThrottleCollider.enabled = true;
        }
        else
        {
            LeftThrottleLeverWidget.rightAnchor.absolute = -15;
            RightThrottleLeverWidget.leftAnchor.absolute = 0;

            MiddleThrottleCollider.enabled = false;
        }

        IsThrottleJoint = IsJoint;

        LeftThrottleLeverWidget.ResetAndUpdateAnchors();
        RightThrottleLeverWidget.ResetAndUpdateAnchors();
    }

    public void OnLeftThrottleChange()
    {
        // A gap of 0.1 or less counts as joint, for example 0.55 against 0.5. A gap of 0.7 against
        // 0.5 splits the levers.
        if (Mathf.Abs(LeftThrottle.value - RightThrottle.value) <= 0.1f)
        {
            SetJointThrottle(true, LeftThrottle.value);
        }
        else
        {
            SetJointThrottle(false, LeftThrottle.value);
        }

        LeftLeverBar.UpdateLeverAnchors(LeftThrottle.value);

        if (IsThrottleLocked)
        {
            // Locked: the left bar is pushed back to the value recorded when the lock was taken.
            SetThrottle(LeftThrottleLockValue, ThrottleType.Left);
        }
    }

    public void OnRightThrottleChange()
    {
        if (Mathf.Abs(LeftThrottle.value - RightThrottle.value) <= 0.1f)
        {
            // The middle bar follows the left value here too, even when it is the right bar that
            // moved.
            SetJointThrottle(true, LeftThrottle.value);
        }
        else
        {
            SetJointThrottle(false, LeftThrottle.value);
        }

        RightLeverBar.UpdateLeverAnchors(RightThrottle.value);

        if (IsThrottleLocked)
        {
            SetThrottle(RightThrottleLockValue, ThrottleType.Right);
        }
    }

    public void OnMiddleThrottleChange()
    {
        // The middle bar drags the side bars only when they are already within 0.1 of each other;
        // split levers keep their own values.
        if (Mathf.Abs(LeftThrottle.value - RightThrottle.value) <= 0.1f)
        {
            LeftThrottle.Set(MiddleThrottle.value, true);
            RightThrottle.Set(MiddleThrottle.value, true);
        }

        LeftLeverBar.UpdateLeverAnchors(LeftThrottle.value);
        RightLeverBar.UpdateLeverAnchors(RightThrottle.value);

        if (IsThrottleLocked)
        {
            SetThrottle(MiddleThrottleLockValue, ThrottleType.Middle);
        }
    }

    public void OnLeftThrottleRelease()
    {
        LeftThrottleLeverWidget.ResetAndUpdateAnchors();

        // On release, a near match is snapped exactly onto the right value so that both bars read
        // the same.
        if (Mathf.Abs(LeftThrottle.value - RightThrottle.value) <= 0.1f)
        {
            LeftThrottle.Set(RightThrottle.value, true);
        }

        MiddleThrottleWidget.ResetAndUpdateAnchors();
    }

    public void OnRightThrottleRelease()
    {
        RightThrottleLeverWidget.ResetAndUpdateAnchors();

        // A single-engine plane returns before any snapping or refresh of the middle widget.
        if (PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines == 1)
        {
            return;
        }

        if (Mathf.Abs(LeftThrottle.value - RightThrottle.value) <= 0.1f)
        {
            RightThrottle.Set(LeftThrottle.value, true);
        }

        MiddleThrottleWidget.ResetAndUpdateAnchors();
    }

    public void OnMiddleThrottleRelease()
    {
        MiddleThrottleWidget.ResetAndUpdateAnchors();
    }
}
