/*
 * Manages the list of planes and the plane-selection screen. Awake fixes the plane count, and Init
 * must then run once to record each preview model's starting pose and create one icon per plane,
 * in Planes order, so icon i always belongs to plane i. Entering selection refreshes the icons and
 * selects the last used plane without user input. That selection centers the scrolling list on its
 * icon, shows the plane's stats and preview model, and, outside Low quality, renders a one-frame
 * ground reflection. PlaneConfig and PlaneInternalData hold each plane's inspector-set tuning and
 * catalogue data.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PlaneManager : MonoBehaviour
{
    public static PlaneManager Instance;

    public GameObject PlaneSelectIconContainer;
    public GameObject PlaneSelectIconTemplate;
    public RightPlaneInfoHandler PlaneSelectRightInfo;
    public AutoScrollUntilTouched AutoScroller;
    public UICenterOnChild PlaneSelectCenterOnChild;
    public UITable PlaneSelectUITable;
    public Camera PlaneReflectionCamera;
    public List<PlaneInternalData> Planes = new List<PlaneInternalData>();
    private List<GameObject> GeneratedPlaneIcons = new List<GameObject>();

    /// <summary>
    /// Copied from Planes.Count in Awake; planes added to the list later are not covered by the
    /// loops below.
    /// </summary>
    public int TotalPlanes { get; set; }
    public int CurrentPlane { get; set; }
    /// <summary>
    /// Starts at 0, so the first MarkSelectedPlane call clears icon 0's highlight.
    /// </summary>
    public int SelectedPlaneID { get; private set; }

    private void Awake()
    {
        Instance = this;

        TotalPlanes = Planes.Count;
    }

    /// <summary>
    /// Must run after Awake and before OnEnterPlaneSelection or UpdatePlaneList, which index
    /// GeneratedPlaneIcons.
    /// </summary>
    public void Init()
    {
        SetOriginalPlanePositions();
        GeneratePlaneList();
    }

    public void OnEnterPlaneSelection()
    {
        UpdatePlaneList();
        SelectPlane(SaveDataManager.Instance.PlayerAnalytics.LastUsedPlaneID, false);
    }

    private void SetOriginalPlanePositions()
    {
        foreach (var plane in Planes)
        {
            plane.OriginalPos = plane.PlaneSelectModel.transform.position;
            plane.OriginalRot = plane.PlaneSelectModel.transform.rotation;
        }
    }

    public void ResetPlanePositions()
    {
        foreach (var plane in Planes)
        {
            plane.PlaneSelectModel.transform.position = plane.OriginalPos;
            plane.PlaneSelectModel.transform.rotation = plane.OriginalRot;
        }
    }

    public enum CockpitReferences
    {
        Beluga,
        Airbus,
        Cessna,
        Default,
        SeaPlane,
    }

    /// <summary>
    /// Moves the highlight from the previous icon to PlaneID; a negative ID clears the selection
    /// without highlighting anything.
    /// </summary>
    public void MarkSelectedPlane(int PlaneID)
    {
        if (SelectedPlaneID >= 0)
        {
            GeneratedPlaneIcons[SelectedPlaneID].GetComponent<PlaneSelectIconDataHandler>().SetSelectedState(false);
        }

        if (PlaneID >= 0)
        {
            GeneratedPlaneIcons[PlaneID].GetComponent<PlaneSelectIconDataHandler>().SetSelectedState(true);
        }

        SelectedPlaneID = PlaneID;
    }

    /// <summary>
    /// Shows only the chosen plane's preview model. The stat panel and the list centering are
    /// updated only while the level state is PlaneSelection. Every plane is offered as buyable at
    /// cost 0, with reward info hidden.
    /// </summary>
    public void SelectPlane(int PlaneID, bool ManualSelection = true)
    {
        HideAllPlaneSelectPlanes();

        var plane = Instance.Planes[PlaneID];

        plane.PlaneSelectModel.SetActive(true);

        if (LevelManager.Instance.ActiveLevelState == LevelManager.PlayerLevelStates.PlaneSelection)
        {
            var planeName = plane.PlaneName;
            var PlaneSpd = plane.Speed;
            var PlaneHandling = plane.Handling;
            var PlaneWt = plane.Weight;
            var PlaneFuel = plane.Fuel;
            var PlaneSeats = plane.Seats;
            var PlaneBuyable = true;
            var PlaneBuyableViaCash = true;
            var ShowRewardInfo = false;
            var enableButton = true;

            var lockDesc = Planes[PlaneID].ShortRewardLockMessage;
            var lockMessage = Planes[PlaneID].UnlockViaRewardLockMessage;

            var PlaneCost = 0;

            PlaneSelectRightInfo.SetValues(planeName, PlaneSpd, PlaneHandling, PlaneWt, PlaneFuel, PlaneSeats, PlaneBuyable, enableButton, PlaneBuyableViaCash,
                ShowRewardInfo, lockDesc, lockMessage, PlaneCost, false);

            // Both paths stop auto-scrolling. A non-manual selection also scrolls the list to the
            // plane's icon, since the user didn't tap it.
            if (ManualSelection)
            {
                AutoScroller.Touched();
            }
            else
            {
                AutoScroller.Touched();
                PlaneSelectCenterOnChild.enabled = true;
                PlaneSelectCenterOnChild.Recenter();
                PlaneSelectCenterOnChild.CenterOn(GeneratedPlaneIcons[PlaneID].transform);
                // Removing the handler before adding it keeps FinishedInitialCentering from being
                // attached twice when this runs repeatedly.
                PlaneSelectCenterOnChild.onFinished -= FinishedInitialCentering;
                PlaneSelectCenterOnChild.onFinished += FinishedInitialCentering;
                // CenterOn is called now and again once the frame has ended.
                StartCoroutine(CenterOnNextFrame(GeneratedPlaneIcons[PlaneID].transform));
            }
        }

        if (SaveDataManager.Instance.PlayerSettings.QualityLevel != GameManager.QualityLevels.Low)
        {
            StartCoroutine(RenderGroundReflection());
        }

        MarkSelectedPlane(PlaneID);
    }

    /// <summary>
    /// Enables the reflection camera and turns it off at the end of the frame, so it renders a
    /// single frame.
    /// </summary>
    private IEnumerator RenderGroundReflection()
    {
        PlaneReflectionCamera.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        PlaneReflectionCamera.gameObject.SetActive(false);
    }

    private IEnumerator CenterOnNextFrame(Transform ObjTransform)
    {
        yield return new WaitForEndOfFrame();
        PlaneSelectCenterOnChild.CenterOn(ObjTransform);
    }

    /// <summary>
    /// After centering completes, the centering component is disabled and auto-scroll is switched
    /// back on.
    /// </summary>
    public void FinishedInitialCentering()
    {
        PlaneSelectCenterOnChild.enabled = false;
        AutoScroller.Activate();
    }

    void GeneratePlaneList()
    {
        long unixTimestamp = (long)(System.DateTime.UtcNow - GameManager.Instance.EpochStart).TotalSeconds;

        for (int i = 0; i < TotalPlanes; i++)
        {
            // NGUITools.AddChild instantiates the template under the container, and the icon's
            // position in GeneratedPlaneIcons equals the plane index.
            var PlaneSelectIcon = NGUITools.AddChild(PlaneSelectIconContainer, PlaneSelectIconTemplate);
            GeneratedPlaneIcons.Add(PlaneSelectIcon);

            CalculatePlaneIconInfo(unixTimestamp, i, PlaneSelectIcon);
        }

        // Reposition lays out the table once all icons exist.
        PlaneSelectUITable.Reposition();
    }

    public void UpdatePlaneList()
    {
        long unixTimestamp = (long)(System.DateTime.UtcNow - GameManager.Instance.EpochStart).TotalSeconds;

        for (int i = 0; i < TotalPlanes; i++)
        {
            CalculatePlaneIconInfo(unixTimestamp, i, GeneratedPlaneIcons[i]);
        }

        PlaneSelectUITable.Reposition();
    }

    /// <summary>
    /// Every plane gets a white tint, its lower-case short name, no reward marker, price 0 and
    /// purchase allowed.
    /// </summary>
    public void CalculatePlaneIconInfo(long Timestamp, int PlaneID, GameObject PlaneSelectIcon)
    {
        Color planeCol = Color.white;
        string spriteName = Planes[PlaneID].IconSpriteName;
        string planeShortName = Planes[PlaneID].PlaneShortName.ToLower();

        bool rewardPlane = false;
        int coinPrice = 0;
        bool canBuy = true;

        PlaneSelectIcon.GetComponent<PlaneSelectIconDataHandler>().SetValues(PlaneID, planeCol, spriteName, planeShortName, rewardPlane, Planes[PlaneID].PlaneSelectModel, canBuy, coinPrice);
    }

    public void HideAllPlaneSelectPlanes()
    {
        for (int i = 0; i < TotalPlanes; i++)
        {
            Planes[i].PlaneSelectModel.SetActive(false);
        }
    }

    public PlaneInternalData GetPlaneData(int ID)
    {
        return Planes[ID];
    }
}

/// <summary>
/// Per-plane flight tuning edited in the inspector. Header and Space only group the fields there,
/// and Range limits the inspector sliders but not values set from code.
/// </summary>
[System.Serializable]
public class PlaneConfig
{
    public float UpliftFactor = 1.0f;

    [Header("Simple settings")]
    public float AccelerationSpeed = 0.05f;
    public float MaxSpeed = 30000f;
    public float ForwardForce = 700;

    [Header("Velocity decay rates")]
    [Range(0.0f, 1.0f)]
    public float GroundAngVeloNoControlDecay = 0.84f;
    [Range(0.0f, 1.0f)]
    public float GroundVeloNoControlDecay = 0.96f;
    [Range(0.0f, 1.0f)]
    public float FlightAngVeloNoControlDecay = 0.9f;
    [Range(0.0f, 1.0f)]
    public float FlightVeloNoControlDecay = 0.96f;

    [Space]

    [Range(0.0f, 1.0f)]
    public float GroundAngVeloControlDecay = 0.8f;
    [Range(0.0f, 1.0f)]
    public float GroundVeloControlDecay = 0.94f;
    [Range(0.0f, 1.0f)]
    public float FlightAngVeloControlDecay = 0.8f;
    [Range(0.0f, 1.0f)]
    public float FlightVeloControlDecay = 0.95f;

    [Header("Yaw, roll and pitch speeds for different control methods")]
    [Range(0.0f, 2.0f)]
    public float AccelerometerYawSpeed = 0.3f;
    [Range(0.0f, 2.0f)]
    public float AccelerometerRollSpeed = 0.15f;
    [Range(0.0f, 2.0f)]
    public float AccelerometerPitchSpeed = 0.15f;

    [Space]

    [Range(0.0f, 2.0f)]
    public float ButtonYawSpeed = 0.3f;
    [Range(0.0f, 2.0f)]
    public float ButtonRollSpeed = 0.03f;
    [Range(0.0f, 2.0f)]
    public float ButtonPitchSpeed = 0.2f;

    [Header("Pitch, altitude and roll limits")]
    public float MaxPitchAngle = 35f;
    public float MaxRoll = 25f;

    [Space]

    public float RollResetSpeedMultiplier = 1;
    public float YawResetSpeedMultiplier = 1;

    [Header("Acceleration rates from X speed to Y speed based on throttle position")]
    public float AccelSpeedUpMaxGrounded = 1;
    public float AccelSpeedUpMax = 1;
    public float AccelSlowDownMaxGrounded = 3;
    public float AccelSlowDownMax = 0.5f;

    [Space]

    public float AccelSpeedUpMidHighGrounded = 0.8f;
    public float AccelSpeedUpMidHigh = 1;
    public float AccelSlowDownMidHighGrounded = 4;
    public float AccelSlowDownMidHigh = 1;

    [Space]

    public float AccelSpeedUpMidLowGrounded = 0.8f;
    public float AccelSpeedUpMidLow = 1;
    public float AccelSlowDownMidLowGrounded = 5;
    public float AccelSlowDownMidLow = 2;

    [Space]

    public float AccelSpeedUpMinGrounded = 0.8f;
    public float AccelSpeedUpMin = 1;
    public float AccelSlowDownMinGrounded = 6.5f;
    public float AccelSlowDownMin = 2.5f;

    [Space]

    public float AccelSpeedUpReverseGrounded = 4.0f;
    public float AccelSlowDownReverseGrounded = 50.0f;
}

/// <summary>
/// Catalogue entry for one plane. OriginalPos and OriginalRot are auto-properties, so Unity doesn't
/// serialize them; PlaneManager.Init fills them.
/// </summary>
[System.Serializable]
public class PlaneInternalData
{
    public Vector3 OriginalPos { get; set; }
    public Quaternion OriginalRot { get; set; }

    public string PlaneName;
    public string PlaneShortName;
    public string IconSpriteName;

    public float Speed;
    public float Handling;
    public float Weight;
    public float Fuel;
    public float ZoomDistance;

    public int Seats;
    public int Price;
    public int MinRequiredLevel;
    /// <summary>
    /// PartData.UpdatePart uses this to decide whether turbines split between the left and right
    /// throttles.
    /// </summary>
    public int TotalEngines;

    public bool IsSeaPlane;
    public bool IsUnlockedViaRewardOnly;
    public bool HasLandingGear;

    /// <summary>
    /// Multiline shows a multi-line text box in the inspector.
    /// </summary>
    [Multiline]
    public string UnlockViaRewardLockMessage;
    [Multiline]
    public string ShortRewardLockMessage;

    public PlaneConfig PlaneSettings;
    public GameObject PlaneSelectModel;

    public PlaneManager.CockpitReferences CockpitRef;
}
