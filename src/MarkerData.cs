/*
 * Plain data for one minimap marker; the constructor copies each argument into its matching field
 * with no checks or defaults. As a class it is held by reference, so a change made through a
 * MarkerStorage list is seen by every holder of that marker.
 */
using UnityEngine;

// One minimap marker: its icon object and what MinimapManager shows for it
public class MarkerData
{
	public GameObject Obj;
	public Vector3 Location;
	public Vector3 Scale;
	public Color Color;
	public bool AlwaysVisible;
	public bool RotateAway;
	public bool RotateAwayOffScreen;
	public MinimapManager.MarkerStates State;
	public MinimapManager.MarkerSprites Sprite;
	public MinimapManager.MarkerSprites OffScreenSprite;
	/// <summary>
	/// Stored as passed in, which may be null.
	/// </summary>
	public UISprite CachedSprite;

	public MarkerData(GameObject InObj, Vector3 InLocation, Vector3 InScale, Color InColor, bool InAlwaysVisible, bool InRotateAway, bool InRotateAwayOffScreen, MinimapManager.MarkerStates InState, MinimapManager.MarkerSprites InSprite, MinimapManager.MarkerSprites InOffScreenSprite, UISprite InCachedSprite)
	{
		Obj = InObj;
		Location = InLocation;
		Scale = InScale;
		Color = InColor;
		AlwaysVisible = InAlwaysVisible;
		RotateAway = InRotateAway;
		RotateAwayOffScreen = InRotateAwayOffScreen;
		State = InState;
		Sprite = InSprite;
		OffScreenSprite = InOffScreenSprite;
		CachedSprite = InCachedSprite;
	}
}
