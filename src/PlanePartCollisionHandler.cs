using System.Collections.Generic;
using UnityEngine;

// Added at runtime to a plane's root part: its Rigidbody receives the collisions and triggers of all the parts,
// which are passed to the current FlightHandler; a hit harder than the break force breaks the part that was hit
public class PlanePartCollisionHandler : MonoBehaviour
{
    public float BreakForce = 10000.0f;     // collision impulse a part takes at a strength multiplier of 1
    private List<GameObject> ActiveCollisions = new List<GameObject>();


    // Forgets the contacts from before the plane was reset (FlightHandler clears its own too)
    public void ResetCollisionHandler()
    {
        ActiveCollisions.Clear();
    }


    private FlightHandler CurrentFlightHandler()
    {
        if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame) return null;

        return FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane];
    }


    private void OnCollisionEnter(Collision CollisionData)
    {
        FlightHandler FH = CurrentFlightHandler();
        if (FH == null) return;

        if (AddContact(CollisionData.gameObject))
        {
            FH.PlanePartCollisionEnter(CollisionData.gameObject, CollisionData.contacts[0].point, CollisionData.impulse);
        }

        float PartBreakForce = BreakForce * FlightManager.Instance.BreakForceMultiplier;
        if (CollisionData.impulse.sqrMagnitude > PartBreakForce * PartBreakForce)
        {
            FH.SelfPlanePartHandler.OnPartBreak(CollisionData.contacts[0].thisCollider.gameObject);
        }
    }


    private void OnCollisionStay(Collision CollisionData)
    {
        FlightHandler FH = CurrentFlightHandler();
        if (FH != null) FH.PlanePartCollisionStay(CollisionData.gameObject);
    }


    private void OnCollisionExit(Collision CollisionData)
    {
        PartCollisionExit(CollisionData.gameObject);
    }


    private void OnTriggerEnter(Collider Other)
    {
        FlightHandler FH = CurrentFlightHandler();
        if (FH == null) return;

        if (AddContact(Other.gameObject))
        {
            FH.PlanePartCollisionEnter(Other.gameObject);
        }
    }


    private void OnTriggerStay(Collider Other)
    {
        FlightHandler FH = CurrentFlightHandler();
        if (FH != null) FH.PlanePartCollisionStay(Other.gameObject);
    }


    private void OnTriggerExit(Collider Other)
    {
        PartCollisionExit(Other.gameObject);
    }


    // Several parts may touch one object: it is passed on when the first part enters it
    private bool AddContact(GameObject CollisionObj)
    {
        bool IsNew = !ActiveCollisions.Contains(CollisionObj);
        ActiveCollisions.Add(CollisionObj);
        return IsNew;
    }


    // and when the last part that entered it leaves it
    private void PartCollisionExit(GameObject CollisionObj)
    {
        FlightHandler FH = CurrentFlightHandler();
        if (ActiveCollisions.Remove(CollisionObj) && !ActiveCollisions.Contains(CollisionObj) && FH != null)
        {
            FH.PlanePartCollisionExit(CollisionObj);
        }
    }
}
