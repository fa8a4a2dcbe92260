/*
 * Holds the runtime state of one plane part and drives its reset, breaking, exhaust and
 * explode-view behaviour. InitializePart captures the resting local pose and component references
 * once. ResetDefaults restores that pose, reattaches a broken part to its recorded parent,
 * destroys the rigidbody BreakPart gave it and freezes the root rigidbody. PlanePartHandler
 * reaches these methods by name through InvokePart, which calls UpdatePart directly and any other
 * public method through cached reflection. The root part also creates the collision handler that
 * is shared statically through PlanePartHandler.ActiveCollisionHandler.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

/// <summary>
/// Plain container of joint settings: the joint component type, the connected body, anchors, axes,
/// the motion mode for each linear and angular axis, and the break force.
/// </summary>
public class JointData
{
    public Type JointType;
    public Rigidbody ConnectedBody;

    public Vector3 Anchor;
    public Vector3 Axis;

    public Vector3 ConnectedAnchor;
    public Vector3 SecondaryAxis;

    public ConfigurableJointMotion XMotion;
    public ConfigurableJointMotion YMotion;
    public ConfigurableJointMotion ZMotion;

    public ConfigurableJointMotion AngularXMotion;
    public ConfigurableJointMotion AngularYMotion;
    public ConfigurableJointMotion AngularZMotion;

    public float BreakForce;
}

/// <summary>
/// Serializable lets Unity store and edit instances inside other components. The auto-properties
/// below are not serialized and are filled at runtime.
/// </summary>
[Serializable]
public class PartData
{
    /// <summary>
    /// The part's transform. When it is unassigned, InvokePart ignores every call on this part.
    /// </summary>
    public Transform Part;

    public bool IsPartBroken { get; set; }
    public PropellerController SelfPropeller { get; set; }
    public FlapController SelfFlap { get; set; }

    public PartWaterDrag SelfWaterDrag { get; set; }

    public LandingGearHandler SelfGearHandler { get; set; }
    public ParticleSystem SelfParticleSystem { get; set; }

    public Collider SelfCollider { get; set; }

    private bool IsRootPart;
    private Transform AttachedParent;
    private Rigidbody SelfRigidbody;

    /// <summary>
    /// Resting local pose captured on first initialization; resets return to it and explode offsets
    /// are measured from it.
    /// </summary>
    private Vector3 DefaultLocalPos;
    private Quaternion DefaultLocalRot;
    public PlanePartHandler.Axis RotationAxis;
    public PlanePartHandler.Dir PartMovementAxis;
    private float CurrentScriptedExplosionAmount;

    public int EngineTurbineID { get; set; }

    private bool HasPartInitialized;
    private int JointBreakForceTime = 0;
    private bool PendingJointForce = false;

    /// <summary>
    /// Runs once per instance, and later calls return at once, so the resting pose is never
    /// re-captured from a moved or broken part. inEngineTurbineID is -1 for ordinary parts and the
    /// turbine's list index otherwise.
    /// </summary>
    public void InitializePart(Transform RootPart, int inEngineTurbineID)
    {
        if (HasPartInitialized)
        {
            return;
        }

        HasPartInitialized = true;

        DefaultLocalPos = Part.localPosition;
        DefaultLocalRot = Part.localRotation;

        IsRootPart = Part == RootPart;
        SelfPropeller = Part.GetComponent<PropellerController>();
        SelfFlap = Part.GetComponent<FlapController>();
        SelfGearHandler = Part.GetComponent<LandingGearHandler>();
        SelfCollider = Part.GetComponent<Collider>();

        // Only the root part keeps a rigidbody reference and receives water drag. Every other part
        // remembers its parent so it can be reattached after breaking.
        if (IsRootPart)
        {
            Rigidbody tmpRB = Part.gameObject.GetComponent<Rigidbody>();
            if (tmpRB != null)
            {
                SelfRigidbody = tmpRB;
                SelfWaterDrag = Part.gameObject.AddComponent<PartWaterDrag>();
            }
            else
            {
                Debug.Log("The root part of this plane does not have a rigidbody!", Part.gameObject);
            }
        }
        else
        {
            AttachedParent = Part.parent;
        }

        // Exhaust particles are looked up only for turbine parts, so UpdatePart does nothing for
        // parts initialized with -1.
        if (inEngineTurbineID >= 0)
        {
            ParticleSystem exhaustPS = Part.gameObject.GetComponentInChildren<ParticleSystem>();
            if (exhaustPS != null)
            {
                SelfParticleSystem = exhaustPS;
            }

            EngineTurbineID = inEngineTurbineID;
        }

        // The handler is stored in a single static slot, so the most recently initialized root
        // part's handler is the active one.
        if (IsRootPart)
        {
            PlanePartHandler.ActiveCollisionHandler = Part.gameObject.AddComponent<PlanePartCollisionHandler>();
        }

        // Called with AutoUnfreeze false, so the plane starts frozen: kinematic and without
        // gravity until UnfreezePlane or a reset with true.
        ResetDefaults();
    }

    /// <summary>
    /// Converts a direction into the part's current world-space axis. Every Dir value is mapped, so
    /// the zero vector results only from a value outside the enum.
    /// </summary>
    private Vector3 DirToTransformDirection(PlanePartHandler.Dir InputDir)
    {
        Vector3 targetDir = Vector3.zero;

        switch (InputDir)
        {
            case PlanePartHandler.Dir.Forward:
                targetDir = Part.forward;
                break;

            case PlanePartHandler.Dir.Right:
                targetDir = Part.right;
                break;

            case PlanePartHandler.Dir.Backward:
                targetDir = -Part.forward;
                break;

            case PlanePartHandler.Dir.Left:
                targetDir = -Part.right;
                break;

            case PlanePartHandler.Dir.Up:
                targetDir = Part.up;
                break;

            case PlanePartHandler.Dir.Down:
                targetDir = -Part.up;
                break;
        }

        return targetDir;
    }

    /// <summary>
    /// The offset is absolute, not cumulative: the part sits Value units along its movement axis
    /// from the resting position. So 0 returns it home, and 2 with Dir.Up gives DefaultLocalPos + 2
    /// * Part.up.
    /// </summary>
    public void SetExplodeAmount(float Value)
    {
        CurrentScriptedExplosionAmount = Value;

        Part.localPosition = DefaultLocalPos + DirToTransformDirection(PartMovementAxis) * Value;
    }

    public void ResetDefaults(bool AutoUnfreeze = false)
    {
        IsPartBroken = false;
        CurrentScriptedExplosionAmount = 0;

        // Removes the rigidbody that BreakPart added; Unity's Destroy takes effect at the end of
        // the frame.
        if (!IsRootPart)
        {
            Rigidbody tmpRB = Part.gameObject.GetComponent<Rigidbody>();

            if (tmpRB != null)
            {
                GameObject.Destroy(tmpRB);
            }
        }

        // Reparenting must come before the pose restore, because localPosition and localRotation
        // are relative to the parent and a broken part has none.
        if (!IsRootPart)
        {
            Part.parent = AttachedParent;
        }

        Part.localPosition = DefaultLocalPos;
        Part.localRotation = DefaultLocalRot;

        // Velocities are zeroed so the root keeps no motion from before the reset. With
        // AutoUnfreeze false it is left kinematic and without gravity.
        if (SelfRigidbody != null)
        {
            SelfRigidbody.angularVelocity = Vector3.zero;
            SelfRigidbody.velocity = Vector3.zero;
            SelfRigidbody.isKinematic = AutoUnfreeze ? false : true;
            SelfRigidbody.useGravity = AutoUnfreeze ? true : false;

            if (SelfWaterDrag != null)
            {
                SelfWaterDrag.Reset();
            }
        }

        if (SelfPropeller != null)
        {
            SelfPropeller.ResetPropeller();
        }
        if (SelfFlap != null)
        {
            SelfFlap.ResetFlap();
        }
        if (SelfGearHandler != null)
        {
            SelfGearHandler.ResetLandingGear();
        }

        if (IsRootPart)
        {
            PlanePartHandler.ActiveCollisionHandler.ResetCollisionHandler();
        }
    }

    public void UnfreezePlane()
    {
        if (SelfRigidbody != null)
        {
            SelfRigidbody.isKinematic = false;
            SelfRigidbody.useGravity = true;
        }
    }

    //sets particle rate for plane
    public void UpdatePart()
    {
        // Runs every in-game frame. It does nothing for parts without exhaust, or when no
        // ThrottleStateHandler exists.
        if (SelfParticleSystem != null && ThrottleStateHandler.Instance != null)
        {
            // Engine percent scales the throttle and is 0 before the engine starts, which switches
            // the exhaust off whatever the throttle.
            var RPMBoost = FlightManager.Instance.IsEngineStarted ? FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EnginePercent : 0;

            // EmissionModule is a struct, but setting its enabled property changes the particle
            // system itself.
            ParticleSystem.EmissionModule EPS = SelfParticleSystem.emission;

            // Lifetime is throttle * 1.75 * engine percent, so throttle 0.5 with engine percent
            // 0.8 gives 0.7. A single-engine plane always follows the left throttle.
            if (PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines == 1)
            {
                if (ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Left) > 0 && RPMBoost > 0)
                {
                    EPS.enabled = true;
                    SelfParticleSystem.startLifetime = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Left) * 1.75f * RPMBoost;
                }
                else
                {
                    EPS.enabled = false;
                }
            }
            else
            {
                //left side
                if (EngineTurbineID <= PlaneManager.Instance.Planes[PlaneManager.Instance.CurrentPlane].TotalEngines / 2 - 1)
                {
                    // Turbines are split by index using integer division. With 4 engines, IDs 0
                    // and 1 (up to 4/2 - 1 = 1) follow the left throttle and IDs 2 and 3 the
                    // right. With 3 engines only ID 0 is on the left.
                    if (ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Left) > 0 && RPMBoost > 0)
                    {
                        EPS.enabled = true;
                        SelfParticleSystem.startLifetime = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Left) * 1.75f * RPMBoost;
                    }
                    else
                    {
                        EPS.enabled = false;
                    }
                }
                //right side
                else
                {
                    if (ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Right) > 0 && RPMBoost > 0)
                    {
                        EPS.enabled = true;
                        SelfParticleSystem.startLifetime = ThrottleStateHandler.Instance.GetThrottle(ThrottleStateHandler.ThrottleType.Right) * 1.75f * RPMBoost;
                    }
                    else
                    {
                        EPS.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null for the root part, which can't break. Otherwise it notifies the part's
    /// components, adds a kinematic rigidbody that the caller releases, and detaches the part to
    /// the scene root so it stops following the plane.
    /// </summary>
    public Rigidbody BreakPart()
    {
        if (IsRootPart)   //can't break the root part of a plane
        {
            return null;
        }

        IsPartBroken = true;
        if (SelfPropeller != null)
        {
            SelfPropeller.PartBroken();
        }
        if (SelfFlap != null)
        {
            SelfFlap.PartBroken();
        }
        if (SelfGearHandler != null)
        {
            SelfGearHandler.PartBroken();
        }

        Rigidbody SelfRB = Part.gameObject.AddComponent<Rigidbody>();
        SelfRB.mass = 10f;
        SelfRB.isKinematic = true;
        SelfRB.useGravity = true;
        SelfRB.interpolation = RigidbodyInterpolation.Interpolate;
        SelfRB.constraints = RigidbodyConstraints.None;
        // PlanePartHandler switches this to Discrete half a second after releasing the part.
        SelfRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        SelfRB.drag = 0;
        SelfRB.angularDrag = 0;
        SelfRB.ResetCenterOfMass();

        Part.parent = null;

        return SelfRB;
    }

    public void SetLandingGear(bool IsDown)
    {
        // Uses Unity's object truth test, so a destroyed gear handler also counts as absent.
        if (SelfGearHandler)
        {
            if (IsDown)
            {
                SelfGearHandler.UnFoldLandingGear();
            }
            else
            {
                SelfGearHandler.FoldLandingGear();
            }
        }
    }

    /// <summary>
    /// Caches method lookups by name, so reflection searches once per name per part.
    /// </summary>
    Dictionary<string, MethodInfo> CachedMethodInfo = new Dictionary<string, MethodInfo>();

    public void InvokePart(string FunctionName, object[] Parameters)
    {
        if (Part == null)
        {
            return;
        }

        // UpdatePart is requested every in-game frame, so it is dispatched directly instead of
        // through reflection.
        switch (FunctionName)
        {
            case "UpdatePart":
                UpdatePart();
                break;

            default:
                MethodInfo Method;
                if (!CachedMethodInfo.TryGetValue(FunctionName, out Method))
                {
                    // GetMethod(string) finds only public methods, so the name must match a public
                    // PartData method, and Parameters must fit its signature.
                    Method = this.GetType().GetMethod(FunctionName);
                    CachedMethodInfo.Add(FunctionName, Method);
                }

                Method.Invoke(this, Parameters);
                break;
        }
    }
}
