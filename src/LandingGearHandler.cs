/*
 * Moves a landing gear part between the down pose it has at Awake and a folded pose, at a constant
 * rate that takes FoldTime seconds for a full fold. Fold and UnFold set only the target, Update
 * steps toward it each frame, and a broken gear stays where it is until ResetLandingGear snaps it
 * back down.
 */
using UnityEngine;

public class LandingGearHandler : MonoBehaviour
{
    // Folded pose, relative to the down pose the gear has in the scene
    public Vector3 FoldedAngles = new Vector3(90.0f, 0.0f, 0.0f);
    public Vector3 FoldedOffset = Vector3.zero;
    public float FoldTime = 1.0f;

    private Vector3 DownLocalPos;
    private Quaternion DownLocalRot;
    private float FoldAmount = 0.0f;    // 0 = down, 1 = folded
    private float TargetFoldAmount = 0.0f;
    private bool IsBroken = false;


    private void Awake()
    {
        DownLocalPos = transform.localPosition;
        DownLocalRot = transform.localRotation;
    }


    public void FoldLandingGear()
    {
        TargetFoldAmount = 1.0f;
    }


    public void UnFoldLandingGear()
    {
        TargetFoldAmount = 0.0f;
    }


    public void PartBroken()
    {
        IsBroken = true;
    }


    public void ResetLandingGear()
    {
        IsBroken = false;
        FoldAmount = TargetFoldAmount = 0.0f;
        SetPose();
    }


    private void Update()
    {
        if (IsBroken || FoldAmount == TargetFoldAmount) return;

        // With FoldTime 1 and a frame of 0.02 s, each frame moves 0.02, so a full fold takes 50
        // frames; with FoldTime 0 the step is infinite and Clamp01 lands on the end at once.
        float Step = Time.deltaTime / FoldTime;
        // Clamping lands exactly on 0 or 1, so the equality check above stops further updates.
        FoldAmount = Mathf.Clamp01(TargetFoldAmount > FoldAmount ? FoldAmount + Step : FoldAmount - Step);
        SetPose();
    }


    private void SetPose()
    {
        transform.localPosition = DownLocalPos + FoldedOffset * FoldAmount;
        // Offset and angles scale linearly with FoldAmount; halfway folded with the default angles
        // is 45 degrees about x.
        transform.localRotation = DownLocalRot * Quaternion.Euler(FoldedAngles * FoldAmount);
    }
}
