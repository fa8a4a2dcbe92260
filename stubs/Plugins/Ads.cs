// Stand-in for the mobile ads SDK and the project's ad manager plug-in (not them): nothing is
// fetched, no ad is ever ready; requests and the banner's state are logged.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
		readonly string mName;
		AdSize(string name) { mName = name; }
		public override string ToString() { return mName; }
	}

	public enum AdPosition { Top, Bottom }
}

public class AdMob_Manager : MonoBehaviour
{
	public static AdMob_Manager Instance;

	public bool BannerLoaded, BannerVisible;
	public bool IntWantedVisible;
	public bool IntIsReady { get { return false; } }

	void Awake() { Instance = this; }

	public void Init() { Debug.Log("AdMob: init"); }

	public void LoadBanner(GoogleMobileAds.Api.AdSize size, GoogleMobileAds.Api.AdPosition position, bool show)
	{
		BannerLoaded = true;
		BannerVisible = show;
		Debug.Log("AdMob: banner " + size + " at " + position + (show ? ", shown" : ", hidden"));
	}

	public void ShowBanner()
	{
		BannerVisible = BannerLoaded;
		Debug.Log("AdMob: show banner" + (BannerLoaded ? "" : " (none loaded)"));
	}

	public void HideBanner(bool force)
	{
		BannerVisible = false;
		Debug.Log("AdMob: hide banner" + (force ? " (forced)" : ""));
	}

	// The ad never arrives, so a wish to show it stays pending until cancelled.
	public void LoadInterstitial(bool wantVisible, bool showNow = false)
	{
		IntWantedVisible = wantVisible;
		Debug.Log("AdMob: interstitial requested" + (showNow ? " to show now" : "") + ", none available");
	}

	public void CancelInterstitial()
	{
		IntWantedVisible = false;
		Debug.Log("AdMob: interstitial cancelled");
	}
}
