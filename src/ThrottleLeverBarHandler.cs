using UnityEngine;

// The bar under a throttle lever: its top follows the lever (0 = bottom of the track, 1 = top)
public class ThrottleLeverBarHandler : MonoBehaviour
{
    public UIWidget BarWidget;


    public void UpdateLeverAnchors(float LeverValue)
    {
        BarWidget.topAnchor.relative = LeverValue;
        BarWidget.ResetAndUpdateAnchors();
    }
}
