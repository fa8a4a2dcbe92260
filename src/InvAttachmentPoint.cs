/*
 * Keeps at most one instance of a prefab as a child of this transform, replacing it when a
 * different prefab is attached.
 */
using UnityEngine;

/// <summary>
/// Attachments allow arbitrary prefabs to be attached as children of equipment. It could be a weapon's sheath, for example.
/// This is a simple script that will allow you to specify where specific items should be attached.
/// Think of this as a "socket".
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
    /// <summary>
    /// Slot from which this point will listen to attachment changes.
    /// </summary>

    public InvBaseItem.Slot slot;

    GameObject mPrefab;
    GameObject mChild;

    /// <summary>
    /// Function that actually instantiates the prefab and attaches it to the wanted transform.
    /// </summary>

    public GameObject Attach(GameObject prefab)
    {
        // Attaching the same prefab again keeps the existing child. Passing null destroys the
        // current child and leaves nothing attached.
        if (mPrefab != prefab)
        {
            mPrefab = prefab;

            // Destroy the previous attached child
            if (mChild != null) Destroy(mChild);

            // Create the child and attach it
            if (mPrefab != null)
            {
                Transform t = transform;
                mChild = GameObject.Instantiate(mPrefab, t.position, t.rotation);
                Transform trans = mChild.transform;
                // After parenting, the local transform is reset, so the child sits exactly on the
                // socket with unit scale whatever the prefab's own transform values.
                trans.parent = t;
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.identity;
                trans.localScale = Vector3.one;
            }
        }
        // Returns the current child, which is null after attaching null.
        return mChild;
    }
}
