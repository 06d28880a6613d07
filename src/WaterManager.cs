/*
 * Handles objects entering water. Any VRTK interactable is released from the hand, and a
 * FloatableObject loses gravity and has its floatParent moved under this object's parent,
 * flattened onto it, and marked floating. Leaving restores gravity and clears the flag, but leaves
 * floatParent where it is.
 */
using UnityEngine;
using VRTK;

public class WaterManager : MonoBehaviour
{
    /// <summary>
    /// Scratch fields reused by every trigger call; enter and exit keep separate sets.
    /// </summary>
    FloatableObject tempFloater;
    Rigidbody tempRigidBody;
    Vector3 tempPos;
    Quaternion tempRot;
    FloatableObject tempExitFloater;
    Rigidbody tempExitRigidBody;
    VRTK_InteractableObject tempInteractable;

    void OnTriggerEnter(Collider other)
    {
        tempInteractable = other.gameObject.GetComponent<VRTK_InteractableObject>();

        if (tempInteractable != null)
        {
            tempInteractable.ForceReleaseGrab();
        }
        tempFloater = other.GetComponent<FloatableObject>();
        if (tempFloater != null)
        {
            tempRigidBody = other.GetComponent<Rigidbody>();
            if (tempRigidBody != null)
            {
                tempRigidBody.useGravity = false;
            }

            tempFloater.floatParent.parent = transform.parent;
            tempFloater.floatParent.position = tempFloater.transform.position;

            // For example, a local position of (2, -0.7, 5) becomes (2, 0, 5), and the rotation
            // keeps only its quaternion y and w parts.
            tempPos = tempFloater.floatParent.localPosition;
            tempPos.y = 0;

            tempRot = tempFloater.floatParent.localRotation;
            tempRot.x = 0;
            tempRot.z = 0;

            tempFloater.floatParent.localPosition = tempPos;
            tempFloater.floatParent.localRotation = tempRot;
            tempFloater.isFloating = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        tempExitFloater = other.gameObject.GetComponent<FloatableObject>();
        if (tempExitFloater != null)
        {
            tempExitRigidBody = other.GetComponent<Rigidbody>();
            if (tempExitRigidBody != null)
            {
                tempExitRigidBody.useGravity = true;
            }
            tempExitFloater.isFloating = false;
        }
    }
}
