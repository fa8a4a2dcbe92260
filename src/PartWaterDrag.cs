using UnityEngine;

// Added at runtime to a plane's root part: slows its Rigidbody while its parts are in water (water that is a trigger, as after a crash)
public class PartWaterDrag : MonoBehaviour
{
    public float WaterDrag = 3.0f;
    private int WaterContacts = 0;


    public void Reset()
    {
        WaterContacts = 0;
    }


    private void OnTriggerEnter(Collider Other)
    {
        if (Other.tag == "Water") WaterContacts++;
    }


    private void OnTriggerExit(Collider Other)
    {
        if (Other.tag == "Water" && WaterContacts > 0) WaterContacts--;
    }


    private void FixedUpdate()
    {
        if (WaterContacts <= 0) return;

        Rigidbody SelfRigidbody = GetComponent<Rigidbody>();
        SelfRigidbody.AddForce(-SelfRigidbody.velocity * WaterDrag, ForceMode.Acceleration);
        SelfRigidbody.angularVelocity *= Mathf.Clamp01(1.0f - WaterDrag * Time.fixedDeltaTime);
    }
}
