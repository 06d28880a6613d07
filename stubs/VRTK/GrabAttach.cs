// Replacement of the VRTK toolkit: grab attach mechanics, which hold a grabbed object at the controller
using UnityEngine;

namespace VRTK.GrabAttachMechanics
{
    public abstract class VRTK_BaseGrabAttach : MonoBehaviour
    {
        /// <summary>The object's point that meets the controller's attach point, per hand (none: the object's origin).</summary>
        public Transform rightSnapHandle;
        public Transform leftSnapHandle;

        protected bool tracked;
        protected bool climbable;
        protected bool kinematic;
        protected GameObject grabbedObject;
        protected VRTK_InteractableObject grabbedObjectScript;
        protected Transform grabbedSnapHandle;
        protected Rigidbody controllerAttachPoint;

        Transform previousParent;
        bool previousKinematic;

        protected virtual void Awake()
        {
            Initialise();
        }

        protected abstract void Initialise();

        /// <summary>Records the grab (object, attach point, snap handle of the grabbing hand) and the object's parent and kinematic state to restore on release.</summary>
        public virtual bool StartGrab(GameObject grabbingObject, GameObject givenGrabbedObject, Rigidbody givenControllerAttachPoint)
        {
            VRTK_InteractableObject script = givenGrabbedObject != null ? givenGrabbedObject.GetComponent<VRTK_InteractableObject>() : null;
            if (script == null)
            {
                return false;
            }
            grabbedObject = givenGrabbedObject;
            grabbedObjectScript = script;
            controllerAttachPoint = givenControllerAttachPoint;
            grabbedSnapHandle = VRTK_DeviceFinder.IsControllerLeftHand(grabbingObject) ? leftSnapHandle : rightSnapHandle;
            previousParent = grabbedObject.transform.parent;
            previousKinematic = script.isKinematic;
            return true;
        }

        public virtual void StopGrab(bool applyGrabbingObjectVelocity)
        {
            grabbedObject = null;
            grabbedObjectScript = null;
            grabbedSnapHandle = null;
            controllerAttachPoint = null;
        }

        /// <summary>Gives the object back its parent and kinematic state from before the grab; with the flag it takes the grabbing controller's velocity.</summary>
        protected virtual void ReleaseObject(bool applyGrabbingObjectVelocity)
        {
            if (grabbedObject == null)
            {
                return;
            }
            grabbedObject.transform.SetParent(previousParent, true);
            grabbedObjectScript.isKinematic = previousKinematic;
            Rigidbody body = grabbedObject.GetComponent<Rigidbody>();
            if (applyGrabbingObjectVelocity && body != null && grabbedObjectScript.primaryGrabber != null)
            {
                body.velocity = grabbedObjectScript.primaryGrabber.velocity;
            }
        }
    }

    /// <summary>Holds the object as a child of the controller's attach point, its snap handle (or origin) on the point.</summary>
    public class VRTK_ChildOfControllerGrabAttach : VRTK_BaseGrabAttach
    {
        protected override void Initialise()
        {
            tracked = false;
            climbable = false;
            kinematic = true;
        }

        public override bool StartGrab(GameObject grabbingObject, GameObject givenGrabbedObject, Rigidbody givenControllerAttachPoint)
        {
            if (!base.StartGrab(grabbingObject, givenGrabbedObject, givenControllerAttachPoint))
            {
                return false;
            }
            Transform point = givenControllerAttachPoint != null ? givenControllerAttachPoint.transform : grabbingObject.transform;
            Transform held = grabbedObject.transform;
            if (kinematic)
            {
                grabbedObjectScript.isKinematic = true;
            }
            held.SetParent(point, true);
            if (grabbedSnapHandle != null)
            {
                held.rotation = point.rotation * Quaternion.Inverse(Quaternion.Inverse(held.rotation) * grabbedSnapHandle.rotation);
                held.position += point.position - grabbedSnapHandle.position;
            }
            else
            {
                held.position = point.position;
            }
            return true;
        }

        public override void StopGrab(bool applyGrabbingObjectVelocity)
        {
            ReleaseObject(applyGrabbingObjectVelocity);
            base.StopGrab(applyGrabbingObjectVelocity);
        }
    }
}
