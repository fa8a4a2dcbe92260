/*
 * Spins a propeller about its local Z axis. It ramps up while the engine runs, winds down when the
 * engine stops or the plane crashes, and is scaled by the throttle for its side. ResetPropeller
 * restores the starting rotation and reads the engine count from PlaneManager. PartBroken freezes
 * the propeller where it is until the next reset.
 */
using UnityEngine;

public class PropellerController : MonoBehaviour
{
    public float MaxSpeed = 50.0f;
    public float TimeToMax = 5.0f;
    private float CurSpeed = 0.0f;
    private bool IsBroken = false;
    public bool AlwaysOn = false;
    private Quaternion OriginalLocalRot;
    float Angle;
    public int PropellerID;
    private int TotalEngines = 0;


    private void Awake()
    {
        // Captured before ResetPropeller runs, because that method writes this rotation back to
        // the transform.
        OriginalLocalRot = transform.localRotation;
        ResetPropeller();
    }


    public void ResetPropeller()
    {
        CurSpeed = 0.0f;
        IsBroken = false;
        transform.localRotation = OriginalLocalRot;

        if (PlaneManager.Instance != null)
        {
            // When CurrentPlane is negative, the engine count comes from SelectedPlaneID instead.
            if (PlaneManager.Instance.CurrentPlane >= 0)
                TotalEngines = PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines;
            else
                TotalEngines = PlaneManager.Instance.Planes[PlaneManager.Instance.SelectedPlaneID].TotalEngines;
        }
    }


    public void PartBroken()
    {
        IsBroken = true;
    }


    private void Update()
    {
        if (IsBroken) return;

        float AddSpeed = 0.0f;
        float SpeedMod = 1.0f;
        if (!AlwaysOn)
        {
            AddSpeed = ((FlightManager.Instance.IsEngineStarted == true && FlightManager.Instance.IsCrashed == false) ? 1.0f : -1.0f) * Time.deltaTime * (MaxSpeed / TimeToMax);
            if (ThrottleStateHandler.Instance != null)
            {
                if (TotalEngines > 1)
                {
                    // Integer halving splits propellers by ID. With 4 engines, IDs 0 and 1 follow
                    // the left throttle and IDs 2 and 3 the right; with 3 engines, only ID 0 is on
                    // the left.
                    if (PropellerID < TotalEngines / 2)
                        SpeedMod = Mathf.Clamp(ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Left), 0.05f, 1.0f);
                    else
                        SpeedMod = Mathf.Clamp(ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Right), 0.05f, 1.0f);
                }
                else
                    SpeedMod = Mathf.Clamp(ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Middle), 0.05f, 1.0f);
            }

            CurSpeed = Mathf.Clamp(CurSpeed + AddSpeed, 0.0f, MaxSpeed);
        }
        else
        {
            CurSpeed = MaxSpeed;
        }

        // This step is skipped while slowing down, so a stopped engine decays linearly at
        // MaxSpeed/TimeToMax per second. Otherwise speed eases 3*dt of the way toward SpeedMod
        // times MaxSpeed. For example, with MaxSpeed 50, TimeToMax 5, dt 0.02 and SpeedMod 1, a
        // speed of 20 ramps to 20.2 and then eases to about 22.
        if (AddSpeed >= 0.0f)
            CurSpeed = Mathf.Lerp((CurSpeed / MaxSpeed), SpeedMod, 3.0f * Time.deltaTime) * MaxSpeed;

        // CurSpeed acts as degrees per second here, since Quaternion.Euler takes degrees.
        Angle += CurSpeed * Time.deltaTime;
        transform.localRotation = OriginalLocalRot * Quaternion.Euler(new Vector3(0.0f, 0.0f, Angle));
    }
}
