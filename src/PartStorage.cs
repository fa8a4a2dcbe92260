/*
 * Holds references to one plane's parts in fixed named slots plus two open-ended lists, and maps a
 * scene GameObject back to the slot that owns it. Each slot is a PartData whose Part member points
 * at an object in the scene, and a slot whose Part is null is passed over during lookup. GetPart
 * is the only behaviour. It walks the named slots in declaration order, then the EngineTurbine
 * list, then OtherMisc, and returns the first entry whose Part's gameObject is the object asked
 * about.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Serializable lets Unity store these slots inside the component that holds a PartStorage, so they
/// can be filled in the Inspector.
/// </summary>
[System.Serializable]
public class PartStorage
{
    /// <summary>
    /// A slot may leave its Part null when the plane lacks that piece, because GetPart tests Part
    /// before reading its gameObject.
    /// </summary>
    public PartData BodyFront;
    public PartData BodyMiddle;
    public PartData BodyRear;
    public PartData WingRight;
    public PartData WingLeft;
    public PartData WingInnerFlapRight;
    public PartData WingInnerFlapLeft;
    public PartData WingMiddleFlapRight;
    public PartData WingMiddleFlapLeft;
    public PartData WingOuterFlapRight;
    public PartData WingOuterFlapLeft;
    public PartData TailWingRight;
    public PartData TailWingLeft;
    public PartData TailWingRear;
    public PartData TailWingFlapRight;
    public PartData TailWingFlapLeft;
    public PartData TailWingFlapRear;
    /// <summary>
    /// There are nine gear slots in all: a front gear and four left/right pairs, the first pair
    /// without a number.
    /// </summary>
    public PartData LandingGearLeft;
    public PartData LandingGearRight;
    public PartData LandingGearFront;
    public PartData LandingGearLeft2;
    public PartData LandingGearRight2;
    public PartData LandingGearLeft3;
    public PartData LandingGearRight3;
    public PartData LandingGearLeft4;
    public PartData LandingGearRight4;
    public PartData WindowsFront;
    public PartData WindowsRear;
    public PartData FlightStickRight;
    public PartData FlightStickLeft;
    public PartData Propeller;
    public PartData Propeller2;
    public PartData Propeller3;
    public PartData Propeller4;
    /// <summary>
    /// These lists are for parts whose count varies. GetPart searches them only after every named
    /// slot has failed to match.
    /// </summary>
    public List<PartData> EngineTurbine = new List<PartData>();
    public List<PartData> OtherMisc = new List<PartData>();


    /// <summary>
    /// Returns the PartData whose Part sits on CompareObj, or null when nothing matches. Order
    /// settles duplicates: if one object were assigned to two slots, the slot checked first wins.
    /// For example, BodyFront beats WingRight, and any named slot beats an EngineTurbine entry.
    /// </summary>
    public PartData GetPart(GameObject CompareObj)
    {
        // Testing Part for null first skips an empty slot instead of reading gameObject from
        // nothing.
        if (BodyFront.Part != null && CompareObj == BodyFront.Part.gameObject) return BodyFront;
        if (BodyMiddle.Part != null && CompareObj == BodyMiddle.Part.gameObject) return BodyMiddle;
        if (BodyRear.Part != null && CompareObj == BodyRear.Part.gameObject) return BodyRear;
        if (WingRight.Part != null && CompareObj == WingRight.Part.gameObject) return WingRight;
        if (WingLeft.Part != null && CompareObj == WingLeft.Part.gameObject) return WingLeft;
        if (WingInnerFlapRight.Part != null && CompareObj == WingInnerFlapRight.Part.gameObject) return WingInnerFlapRight;
        if (WingInnerFlapLeft.Part != null && CompareObj == WingInnerFlapLeft.Part.gameObject) return WingInnerFlapLeft;
        if (WingMiddleFlapRight.Part != null && CompareObj == WingMiddleFlapRight.Part.gameObject) return WingMiddleFlapRight;
        if (WingMiddleFlapLeft.Part != null && CompareObj == WingMiddleFlapLeft.Part.gameObject) return WingMiddleFlapLeft;
        if (WingOuterFlapRight.Part != null && CompareObj == WingOuterFlapRight.Part.gameObject) return WingOuterFlapRight;
        if (WingOuterFlapLeft.Part != null && CompareObj == WingOuterFlapLeft.Part.gameObject) return WingOuterFlapLeft;
        if (TailWingRight.Part != null && CompareObj == TailWingRight.Part.gameObject) return TailWingRight;
        if (TailWingLeft.Part != null && CompareObj == TailWingLeft.Part.gameObject) return TailWingLeft;
        if (TailWingRear.Part != null && CompareObj == TailWingRear.Part.gameObject) return TailWingRear;
        if (TailWingFlapRight.Part != null && CompareObj == TailWingFlapRight.Part.gameObject) return TailWingFlapRight;
        if (TailWingFlapLeft.Part != null && CompareObj == TailWingFlapLeft.Part.gameObject) return TailWingFlapLeft;
        if (TailWingFlapRear.Part != null && CompareObj == TailWingFlapRear.Part.gameObject) return TailWingFlapRear;
        if (LandingGearLeft.Part != null && CompareObj == LandingGearLeft.Part.gameObject) return LandingGearLeft;
        if (LandingGearRight.Part != null && CompareObj == LandingGearRight.Part.gameObject) return LandingGearRight;
        if (LandingGearFront.Part != null && CompareObj == LandingGearFront.Part.gameObject) return LandingGearFront;
        if (LandingGearLeft2.Part != null && CompareObj == LandingGearLeft2.Part.gameObject) return LandingGearLeft2;
        if (LandingGearRight2.Part != null && CompareObj == LandingGearRight2.Part.gameObject) return LandingGearRight2;
        if (LandingGearLeft3.Part != null && CompareObj == LandingGearLeft3.Part.gameObject) return LandingGearLeft3;
        if (LandingGearRight3.Part != null && CompareObj == LandingGearRight3.Part.gameObject) return LandingGearRight3;
        if (LandingGearLeft4.Part != null && CompareObj == LandingGearLeft4.Part.gameObject) return LandingGearLeft4;
        if (LandingGearRight4.Part != null && CompareObj == LandingGearRight4.Part.gameObject) return LandingGearRight4;
        if (WindowsFront.Part != null && CompareObj == WindowsFront.Part.gameObject) return WindowsFront;
        if (WindowsRear.Part != null && CompareObj == WindowsRear.Part.gameObject) return WindowsRear;
        if (FlightStickRight.Part != null && CompareObj == FlightStickRight.Part.gameObject) return FlightStickRight;
        if (FlightStickLeft.Part != null && CompareObj == FlightStickLeft.Part.gameObject) return FlightStickLeft;
        if (Propeller.Part != null && CompareObj == Propeller.Part.gameObject) return Propeller;
        if (Propeller2.Part != null && CompareObj == Propeller2.Part.gameObject) return Propeller2;
        if (Propeller3.Part != null && CompareObj == Propeller3.Part.gameObject) return Propeller3;
        if (Propeller4.Part != null && CompareObj == Propeller4.Part.gameObject) return Propeller4;

        // Each list is scanned from index 0 upward, so the lowest index holding the object is the
        // one returned.
        foreach (PartData Part in EngineTurbine)
            if (Part.Part != null && CompareObj == Part.Part.gameObject) return Part;

        foreach (PartData Part in OtherMisc)
            if (Part.Part != null && CompareObj == Part.Part.gameObject) return Part;

        // Neither the named slots nor the lists matched, so callers must handle a null result.
        return null;
    }
}
