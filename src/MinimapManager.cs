/*
 * Places a minimap icon for each tracked world position, relative to the player, on every refresh,
 * with zoom and optional rotation with the minimap camera. Markers are kept in one list per
 * MarkerType, created through CreateMarker or CreateMarkerPool, and later addressed by type plus
 * the index returned at creation. Setters only change stored marker data; Update reads that data,
 * shows markers within MinimapSize * ZoomLevel, pins AlwaysVisible ones to the edge and hides the
 * rest. Awake must run before any marker call, and PlayerTransform and MinimapCamera.Instance must
 * exist while UpdatingEnabled is true.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MinimapManager : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Assigned in Awake, so it holds whichever instance awoke last.
    /// </summary>
    public static MinimapManager Instance;
    /// <summary>
    /// Each value is also an index into Markers, because Awake creates one storage per value in
    /// declaration order.
    /// </summary>
    public enum MarkerType : int { Waypoint, Collectable, LandingZone, SelfMarker }
    public enum MarkerStates : int { Hidden, Visible, Disabled }
    /// <summary>
    /// Each value is used as an index into MarkerSpriteNames, so that list needs a name at the
    /// position of every value that is used.
    /// </summary>
    public enum MarkerSprites : int { Default, DefaultOffScreen, Waypoint, Collectable, LandingZone, SelfMarker, GoldRing }

    List<MarkerStorage> Markers = new List<MarkerStorage>();
    public List<string> MarkerSpriteNames = new List<string>();
    /// <summary>
    /// The visible world radius is MinimapSize * ZoomLevel, so raising ZoomLevel shows more ground.
    /// For example, 120 at zoom 2 covers 240 world units, still drawn within 120 local units.
    /// </summary>
    public float MinimapSize = 120f, ZoomLevel = 1f, MaxZoom = 5f, MinZoom = 0.5f;
    /// <summary>
    /// Seconds accumulated since the last refresh; used only when UpdateFrequency is above zero.
    /// </summary>
    float LastUpdate;

    public bool UpdatingEnabled
    {
        get;
        set;
    }

    public Transform PlayerTransform
    {
        get;
        set;
    }

    /// <summary>
    /// Every marker is a clone of IconTemplate parented under MinimapContainer. The container's
    /// origin stands for the player, and rotate-away markers turn toward its position.
    /// </summary>
    public GameObject IconTemplate, MinimapContainer;
    /// <summary>
    /// Seconds between refreshes; zero or less refreshes every frame.
    /// </summary>
    public float UpdateFrequency;
    #endregion
    #region Functions
    void Awake()
    {
        Instance = this;
        for (int i = 0; i < Enum.GetValues(typeof(MarkerType)).Length; i++)
        {
            Markers.Add(new MarkerStorage());
        }
        // end i loop
    }

    public void ClearAllMarkers()
    {
        for (int i = 0; i < Markers.Count; i++)
        {
            ClearMarkers((MarkerType)i);
        }
        // end i loop
    }
    /// <summary>
    /// Emptying the list restarts this type's IDs at 0, so IDs held from before now miss or point
    /// at newer markers.
    /// </summary>
    public void ClearMarkers(MarkerType Type)
    {
        foreach (MarkerData m in Markers[(int)Type].Data)
        {
            Destroy(m.Obj);
        }
        // end MarkerData m loop
        Markers[(int)Type].Data.Clear();
    }
    /// <summary>
    /// Replaces every marker of the type with Amount hidden markers. Marker i takes LocationData[i]
    /// when present and the world origin otherwise, so a null or short list is accepted.
    /// </summary>
    public void CreateMarkerPool(MarkerType Type, int Amount, List<Vector3> LocationData = null, MarkerSprites Sprite = MarkerSprites.Default)
    {
        ClearMarkers(Type);
        for (int i = 0; i < Amount; i++)
        {
            Vector3 Location = LocationData != null && LocationData.Count > i ? LocationData[i] : Vector3.zero;
            CreateMarker(Type, Location, Vector3.one, Color.white, false, false, false, MarkerStates.Hidden, Sprite, MarkerSprites.DefaultOffScreen);
        }
    }
    public int CreateMarker(MarkerType Type, Vector3 LocationData) { return CreateMarker(Type, LocationData, Vector3.one, Color.white, false, false, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen); }
    public int CreateMarker(MarkerType Type, Vector3 LocationData, Vector3 Scale, Color Color, bool AlwaysVisible, bool RotateAway) { return CreateMarker(Type, LocationData, Scale, Color, AlwaysVisible, RotateAway, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen); }
    /// <summary>
    /// The returned ID is the marker's index in its type's list and stays valid until that type is
    /// cleared.
    /// </summary>
    public int CreateMarker(MarkerType Type, Vector3 LocationData, Vector3 Scale, Color Color, bool AlwaysVisible, bool RotateAway, bool RotateAwayOffScreen, MarkerStates State, MarkerSprites Sprite, MarkerSprites OffScreenSprite)
    {
        GameObject MarkerObj = NGUITools.AddChild(MinimapContainer, IconTemplate);
        UISprite MarkerSprite = MarkerObj.GetComponent<UISprite>();
        MarkerSprite.depth = 5;
        Markers[(int)Type].Data.Add(new MarkerData(MarkerObj, LocationData, Scale, Color, AlwaysVisible, RotateAway, RotateAwayOffScreen, State, Sprite, OffScreenSprite, MarkerSprite));
        int id = Markers[(int)Type].Data.Count - 1; // get our id for setting state
        // Force is required because the new data already stores State; without it the equal-state
        // check would return before SetActive runs, leaving the clone active.
        SetMarkerState(Type, State, id, true);
        return id;
    }
    /// <summary>
    /// Like the setters below, this silently ignores IDs past the end of the list, and the change
    /// shows on the next refresh.
    /// </summary>
    public void SetMarkerSprite(MarkerType Type, int ID, MarkerSprites Sprite) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].Sprite = Sprite; }
    public void SetMarkerOffScreenSprite(MarkerType Type, int ID, MarkerSprites OffScreenSprite) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].OffScreenSprite = OffScreenSprite; }
    public void SetMarkerLocation(MarkerType Type, int ID, Vector3 Location) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].Location = Location; }
    public void SetMarkerScale(MarkerType Type, int ID, Vector3 Scale) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].Scale = Scale; }
    public void SetMarkerColor(MarkerType Type, int ID, Color Color) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].Color = Color; }
    public void SetMarkerRotateAway(MarkerType Type, int ID, bool RotateAway) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].RotateAway = RotateAway; }
    public void SetMarkerRotateAwayOffScreen(MarkerType Type, int ID, bool RotateAwayOffScreen) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].RotateAwayOffScreen = RotateAwayOffScreen; }
    public void SetMarkerAlwaysVisible(MarkerType Type, int ID, bool AlwaysVisible) { if (Markers[(int)Type].Data.Count > ID) Markers[(int)Type].Data[ID].AlwaysVisible = AlwaysVisible; }
    /// <summary>
    /// Hidden and Disabled both deactivate the object, but Update skips Disabled markers entirely,
    /// while Hidden ones are re-tested and may reappear.
    /// </summary>
    public void SetMarkerState(MarkerType Type, MarkerStates State, int ID, bool Force = false)
    {
        if (Markers[(int)Type].Data.Count <= ID)
            return;
        if (Markers[(int)Type].Data[ID].State == State && !Force)
            return;
        Markers[(int)Type].Data[ID].State = State;
        switch (State)
        {
            case MarkerStates.Hidden:
            case MarkerStates.Disabled:
                Markers[(int)Type].Data[ID].Obj.SetActive(false);
                break;
            case MarkerStates.Visible:
                Markers[(int)Type].Data[ID].Obj.SetActive(true);
                break;
        }
        // end switch State
    }
    #endregion
    #region Update
    void Update()
    {
        if (!UpdatingEnabled)
            return;
        if (UpdateFrequency > 0)
        {
            // Throttles refreshes; resetting to 0 drops any time beyond UpdateFrequency rather
            // than carrying it over.
            LastUpdate += Time.deltaTime;
            if (LastUpdate < UpdateFrequency)
                return;
            LastUpdate = 0;
        }
        // end update freq
        
        Vector3 SelfCoords = PlayerTransform.position;
        SelfCoords.y = 0; // remove height bias

        // These stay zero when rotation is off and are read only inside DoRotate branches.
        float Sin = 0f, Cos = 0f;
        if (MinimapCamera.Instance.DoRotate)
        {
            /* Update our cos and sin rotation values */
            float rotAngle = MinimapCamera.Instance.SelfCamera.transform.rotation.eulerAngles.y;
            Sin = Mathf.Sin(rotAngle * Mathf.Deg2Rad);
            Cos = Mathf.Cos(rotAngle * Mathf.Deg2Rad);
        }

        for (int i = 0; i < Markers.Count; i++) // do each type of icon
        {
            List<MarkerData> MarkerList = Markers[i].Data;
            for (int j = 0; j < MarkerList.Count; j++) // each type of icon has a list of marker data
            {
                MarkerData Marker = MarkerList[j];
                // Heights are dropped for player and marker alike, so range and placement use only
                // the horizontal plane.
                Marker.Location.y = 0;
                if (Marker.State == MarkerStates.Disabled)
                    continue;
                // This is the squared distance, compared with a squared range to avoid a square
                // root for every marker.
                float SqrDistance = Vector3.SqrMagnitude(SelfCoords - Marker.Location);
                float RangeSquared = Mathf.Pow(MinimapSize * ZoomLevel, 2);
                bool OutOfRange = SqrDistance > RangeSquared; // general range check, should almost always be true unless super zoomed
                if (!OutOfRange || Marker.AlwaysVisible)
                {
                    if (Marker.AlwaysVisible && OutOfRange)
                    {
                        // Clamping the squared distance to RangeSquared puts the marker on the
                        // edge. At zoom 1 with size 120, a marker 300 units away is drawn 120
                        // units out, in its true direction.
                        SqrDistance = Mathf.Clamp(SqrDistance, 0, RangeSquared); // clamps it, because it's out of range
                    }
                    // end if else always visible
                    SetMarkerState((MarkerType)i, MarkerStates.Visible, j); // will only set if it isn't currently
                    /* Formula: PIXEL location = (this loc - player loc).normalized * sqrt(distance) / zoom; */
                    Vector3 Direction = (Marker.Location - SelfCoords).normalized;
                    // World x maps to map x and world z to map y, scaled by distance / zoom. For
                    // example, an offset of (30, 0, 40) at zoom 1 gives (0.6, 0.8) * 50 = (30,
                    // 40); at zoom 2 it gives (15, 20).
                    Vector2 PixelPos = new Vector2
                    {
                        x = Direction.x,
                        y = Direction.z
                    } * (Mathf.Sqrt(SqrDistance) / ZoomLevel);

                    //Rotate around point
                    if (MinimapCamera.Instance.DoRotate)
                    {
                        Vector2 Point = PixelPos;
                        // Standard 2D rotation of the map position by the minimap camera's yaw.
                        PixelPos.x = Cos * Point.x - Sin * Point.y;
                        PixelPos.y = Sin * Point.x + Cos * Point.y;
                    }

                    Marker.Obj.transform.localPosition = PixelPos;

                    UISprite Sprite = Marker.CachedSprite;
                    // The off-screen sprite is chosen whenever the marker is beyond range, which
                    // is only possible for AlwaysVisible markers here.
                    string SpriteName = MarkerSpriteNames[(int)(OutOfRange ? Marker.OffScreenSprite : Marker.Sprite)];
                    if (Sprite.spriteName != SpriteName)
                        Sprite.spriteName = SpriteName;
                    // okay, we've got the sprite name
                    if (Sprite.color != Marker.Color)
                        Sprite.color = Marker.Color; // set color
                    // The divisor is clamped to 1–1.25. Zooming in below 1 leaves the size
                    // unchanged, and zoom 2 shrinks a unit scale to 0.8.
                    Vector3 ObjScale = Marker.Scale / Mathf.Clamp(ZoomLevel, 1, 1.25f);
                    // Sprite name, color and scale are assigned only when they differ, so
                    // unchanged markers cause no writes.
                    if (Marker.Obj.transform.localScale != ObjScale)
                        Marker.Obj.transform.localScale = ObjScale;

                    /* rotate it to where the player is */
                    if ((Marker.RotateAway && !OutOfRange) || (Marker.RotateAwayOffScreen && OutOfRange))
                    {
                        Marker.Obj.transform.LookAt(MinimapContainer.transform.position);
                        // this has problems when the container is in negative space and this object is in positive, u turn/v turn around x axis
                        // it also seems to invert the rotation
                        Vector3 FlippedRotation = Marker.Obj.transform.localEulerAngles;
                        // Brings x below 180 by whole turns, so 300 becomes -60.
                        while (FlippedRotation.x >= 180)
                        {
                            FlippedRotation.x -= 360;
                        }
                        // Only a z rotation is kept. With y at most 180 it is |x - 90|, so x = -60
                        // gives 150; otherwise it is x - 90.
                        Marker.Obj.transform.localEulerAngles = new Vector3(0, 0, FlippedRotation.y <= 180 ? Mathf.Abs(FlippedRotation.x - 90) : FlippedRotation.x - 90);
                    }
                    // end rotate if
                }
                else
                {
                    SetMarkerState((MarkerType)i, MarkerStates.Hidden, j);
                }
                // end if else!outofrange
            }
            // end j loop
        }
        // end i loop
    }
    /// <summary>
    /// The bound is tested before the step, so the level can end up to one Amount past MaxZoom;
    /// ZoomIn behaves the same way at MinZoom.
    /// </summary>
    public void ZoomOut(float Amount = 0.5f) { if (ZoomLevel < MaxZoom) ZoomLevel += Amount; }
    public void ZoomIn(float Amount = 0.5f) { if (ZoomLevel > MinZoom) ZoomLevel -= Amount; }
    #endregion
}
