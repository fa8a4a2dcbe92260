// Stand-in for the in-house cross-promotion banner plug-in (not the plug-in): logs its requests.
using UnityEngine;

public class IAS_Manager : MonoBehaviour
{
	public static IAS_Manager Instance;

	void Awake() { Instance = this; }

	public void ResetBackscreenBanners() { Debug.Log("IAS: backscreen banners reset"); }
}
