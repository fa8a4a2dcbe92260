/*
 * Reserves room for a top banner ad by pushing this widget's bottom anchor down by the ad's
 * height. It requests the banner on enable and hides it on disable.
 */
using UnityEngine;

public class DisplayGoogleBannerSelfPos : MonoBehaviour
{
    private UIWidget SelfWidget;
    private float ScrHeight;

    private float ScrDPI;
    private int WantedAdHeight;
    private float DP;

    void Awake()
    {
        SelfWidget = GetComponent<UIWidget>();

        ScrDPI = JarLoader.GetDensity();

        if (ScrDPI <= 0)
        {
            GoogleAnalytics.Instance.LogError("DPI checks failed! Falling back to default!", false);
            ScrDPI = 160;
        }

        // One DP per 160 DPI: 320 DPI gives DP 2, so a 1280 pixel screen is 640 units tall.
        DP = ScrDPI / 160;
        ScrHeight = Screen.height / DP;
    }

    void OnEnable()
    {
        // A height of 640 falls between 400 and 720, giving 50.
        WantedAdHeight = ScrHeight < 400 ? 32 : ScrHeight <= 720 ? 50 : 90;

        WantedAdHeight = Mathf.RoundToInt(WantedAdHeight / ((float)Screen.height / (float)SelfWidget.root.activeHeight) * SelfWidget.root.pixelSizeAdjustment);

        SelfWidget.bottomAnchor.absolute = -Mathf.RoundToInt(WantedAdHeight / DP);

		AdMob_Manager.Instance.LoadBanner(GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top, true);
    }

	void OnDisable()
	{
		AdMob_Manager.Instance.HideBanner(false);
	}
}
