/*
 * Drives every part of one plane through its PartData entries. Start initializes all parts with
 * the root transform. Update forwards the per-frame update while in game, and the public methods
 * forward gear, repair, unfreeze and explode-view requests by method name. A broken part is handed
 * to its PartData, its new rigidbody is released after the next physics step, and losing the
 * middle or rear body or either wing reports a crash to FlightManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlanePartHandler : MonoBehaviour
{
    public PartStorage PlaneParts;
    public Transform RootPart;
    private bool HasInitialized = false;


    public float TotalRigidbodyMass { get; set; }
    public static PlanePartCollisionHandler ActiveCollisionHandler { get; set; }


    /// <summary>
    /// Physics.gravity is global, so enabling this component resets gravity for the whole scene.
    /// </summary>
    private void OnEnable()
    {
        ResetDefaults();
    }


    private void ResetDefaults()
    {
        Physics.gravity = new Vector3(0.0f, -9.81f, 0.0f);
    }


    /// <summary>
    /// Parts receive UpdatePart only while the level state is Ingame.
    /// </summary>
    private void Update()
    {
        if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame) return;

        InvokeOnAllParts("UpdatePart");
    }


    public void SetLandingGear(bool IsDown)
    {
        InvokeOnAllParts("SetLandingGear", new object[] { IsDown });
    }


    /// <summary>
    /// Returns the broken part's new rigidbody, or null when the object isn't a known part or is
    /// the root.
    /// </summary>
    public Rigidbody OnPartBreak(GameObject Part)
    {
        Rigidbody BrokenPartRigidbody = null;
        PartData PartToInvokePartBreak = PlaneParts.GetPart(Part);
        if (PartToInvokePartBreak != null)
        {
            BrokenPartRigidbody = PartToInvokePartBreak.BreakPart();
            if (BrokenPartRigidbody != null)
                StartCoroutine(UnfreezeBrokenPart(BrokenPartRigidbody));

            // Check for important parts being broken that would cause a crash without exploding
            if (PartToInvokePartBreak == PlaneParts.BodyMiddle) FlightManager.Instance.OnCrashed(FlightManager.CrashTypes.Other);
            // These checks run whether or not BreakPart returned a rigidbody, and each matching
            // slot reports its own crash.
            if (PartToInvokePartBreak == PlaneParts.BodyRear) FlightManager.Instance.OnCrashed(FlightManager.CrashTypes.Other);
            if (PartToInvokePartBreak == PlaneParts.WingLeft) FlightManager.Instance.OnCrashed(FlightManager.CrashTypes.Other);
            if (PartToInvokePartBreak == PlaneParts.WingRight) FlightManager.Instance.OnCrashed(FlightManager.CrashTypes.Other);
        }
        return BrokenPartRigidbody;
    }


    /// <summary>
    /// The part stays kinematic until the next physics step and then moves freely. After 0.5 s its
    /// collision detection drops to Discrete.
    /// </summary>
    private IEnumerator UnfreezeBrokenPart(Rigidbody BrokenPartRigidbody)
    {
        yield return new WaitForFixedUpdate();
        BrokenPartRigidbody.isKinematic = false;
        yield return new WaitForSeconds(0.5f);
        BrokenPartRigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
    }


    public bool IsPartBroken(GameObject Part)
    {
        PartData PartData = PlaneParts.GetPart(Part);
        if (PartData != null) return PartData.IsPartBroken;

        return false;
    }


    /// <summary>
    /// Calls Func on every fixed part slot, then on each turbine, then on the miscellaneous parts,
    /// all sharing one Param array. Slots with no Part assigned are skipped inside InvokePart.
    /// </summary>
    private void InvokeOnAllParts(string Func, System.Object[] Param = null)
    {
        // As these parts are initializing, we need to add extra
        // params to the method call to let the part know it's
        // part index so it can be set to the data
        if (Func == "InitializePart")
        {
            // For InitializePart, one extra trailing slot is appended and set to -1, which marks
            // an ordinary part.
            System.Object[] NewParams = new System.Object[Param.Length + 1];
            for (int i = 0; i < NewParams.Length - 1; i++)
                NewParams[i] = Param[i];

            NewParams[NewParams.Length - 1] = -1;
            Param = NewParams;
        }

        PartStorage Parts = PlaneParts;
        Parts.BodyFront.InvokePart(Func, Param);
        Parts.BodyMiddle.InvokePart(Func, Param);
        Parts.BodyRear.InvokePart(Func, Param);
        Parts.WingRight.InvokePart(Func, Param);
        Parts.WingLeft.InvokePart(Func, Param);
        Parts.WingInnerFlapRight.InvokePart(Func, Param);
        Parts.WingInnerFlapLeft.InvokePart(Func, Param);
        Parts.WingMiddleFlapRight.InvokePart(Func, Param);
        Parts.WingMiddleFlapLeft.InvokePart(Func, Param);
        Parts.WingOuterFlapRight.InvokePart(Func, Param);
        Parts.WingOuterFlapLeft.InvokePart(Func, Param);
        Parts.TailWingRight.InvokePart(Func, Param);
        Parts.TailWingLeft.InvokePart(Func, Param);
        Parts.TailWingRear.InvokePart(Func, Param);
        Parts.TailWingFlapRight.InvokePart(Func, Param);
        Parts.TailWingFlapLeft.InvokePart(Func, Param);
        Parts.TailWingFlapRear.InvokePart(Func, Param);
        Parts.LandingGearLeft.InvokePart(Func, Param);
        Parts.LandingGearRight.InvokePart(Func, Param);
        Parts.LandingGearFront.InvokePart(Func, Param);
        Parts.LandingGearLeft2.InvokePart(Func, Param);
        Parts.LandingGearRight2.InvokePart(Func, Param);
        Parts.LandingGearLeft3.InvokePart(Func, Param);
        Parts.LandingGearRight3.InvokePart(Func, Param);
        Parts.LandingGearLeft4.InvokePart(Func, Param);
        Parts.LandingGearRight4.InvokePart(Func, Param);
        Parts.WindowsFront.InvokePart(Func, Param);
        Parts.WindowsRear.InvokePart(Func, Param);
        Parts.FlightStickRight.InvokePart(Func, Param);
        Parts.FlightStickLeft.InvokePart(Func, Param);
        Parts.Propeller.InvokePart(Func, Param);
        Parts.Propeller2.InvokePart(Func, Param);
        Parts.Propeller3.InvokePart(Func, Param);
        Parts.Propeller4.InvokePart(Func, Param);

        // Missing index param for turbine parts, needs to be set here
        for (int i = 0; i < PlaneParts.EngineTurbine.Count; i++)
        {
            // This writes into the shared array, so parts in OtherMisc, invoked afterwards,
            // receive the last turbine's index, or -1 when there are no turbines.
            if (Func == "InitializePart")
                Param[Param.Length - 1] = i;

            Parts.EngineTurbine[i].InvokePart(Func, Param);
        }

        foreach (PartData Part in Parts.OtherMisc)
            Part.InvokePart(Func, Param);
    }


    public enum Axis
    {
        None,
        X,
        Y,
        Z,
    }


    public enum Dir
    {
        Forward,
        Right,
        Backward,
        Left,
        Up,
        Down,
    }


    /// <summary>
    /// Runs in Start, after every Awake, and reads the mass from the root part's rigidbody.
    /// </summary>
    private void Start()
    {
        InvokeOnAllParts("InitializePart", new object[] { RootPart });
        TotalRigidbodyMass = RootPart.GetComponent<Rigidbody>().mass;
        HasInitialized = true;
    }


    /// <summary>
    /// Ignored until Start has run. It passes false, so the repaired plane is left frozen until
    /// UnfreezePlane.
    /// </summary>
    public void InstantRepair()
    {
        if (!HasInitialized) return;
        ResetDefaults();
        InvokeOnAllParts("ResetDefaults", new object[] { false } );
    }
    
    // Used to unfreeze planes which may have been kept frozen
    public void UnfreezePlane()
    {
        InvokeOnAllParts("UnfreezePlane");
    }


    /// <summary>
    /// Value is an absolute offset for each part, so repeated calls don't accumulate.
    /// </summary>
    public void SetExplodeAmount(float Value)
    {
        InvokeOnAllParts("SetExplodeAmount", new object[] { Value } );
    }
}
