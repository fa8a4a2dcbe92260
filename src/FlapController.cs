using UnityEngine;

public class FlapController : MonoBehaviour
{
    public float MaxAngle = 20.0f;
    private float CurAngle = 0.0f;
    private bool IsBroken = false;
    private Quaternion OriginalLocalRot;


    private void Awake()
    {
        OriginalLocalRot = transform.localRotation;
    }


    public void ResetFlap()
    {
        CurAngle = 0.0f;
        IsBroken = false;
        transform.localRotation = OriginalLocalRot;
    }


    public void PartBroken()
    {
        IsBroken = true;
    }


    private void Update()
    {
        if (IsBroken || LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame) return;

        FlightHandler FH = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane];
        PartStorage Parts = FH.SelfPlanePartHandler.PlaneParts;
        PartData Data = Parts.GetPart(gameObject);
        if (Data == null) return;   // a flap of a plane not being flown

        // Tail flaps (elevators) follow pitch; wing flaps (ailerons) and the rear flap (rudder) follow roll, the left ailerons the other way
        float ControlInput = (Data == Parts.TailWingFlapLeft || Data == Parts.TailWingFlapRight) ? FH.PlayerPitchInput : FH.PlayerRollInput;
        if (Data == Parts.WingInnerFlapLeft || Data == Parts.WingMiddleFlapLeft || Data == Parts.WingOuterFlapLeft) ControlInput = -ControlInput;

        // The part's RotationAxis is the hinge
        Vector3 Hinge = Vector3.zero;
        if (Data.RotationAxis == PlanePartHandler.Axis.X) Hinge = Vector3.right;
        else if (Data.RotationAxis == PlanePartHandler.Axis.Y) Hinge = Vector3.up;
        else if (Data.RotationAxis == PlanePartHandler.Axis.Z) Hinge = Vector3.forward;

        CurAngle = Mathf.Lerp(CurAngle, ControlInput * MaxAngle, 5.0f * Time.deltaTime);
        transform.localRotation = OriginalLocalRot * Quaternion.Euler(Hinge * CurAngle);
    }
}
