using UnityEngine;
using VRTK;

/// <summary>
/// Something that floats. WaterManager places floatParent on the water, upright, and sets
/// isFloating; while floating, and not held, the object keeps floatParent's position and
/// rotation and its Rigidbody is held still. Leaving the water clears isFloating.
/// </summary>
public class FloatableObject : MonoBehaviour
{
    public Transform floatParent;
    public bool isFloating;

    private Rigidbody rb;
    private VRTK_InteractableObject interactable;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        interactable = GetComponent<VRTK_InteractableObject>();
    }

    void FixedUpdate()
    {
        // A grabbed object follows the hand, so it can be lifted out of the water.
        if (!isFloating || floatParent == null || (interactable != null && interactable.IsGrabbed()))
        {
            return;
        }
        transform.position = floatParent.position;
        transform.rotation = floatParent.rotation;
        if (rb != null)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }
}
