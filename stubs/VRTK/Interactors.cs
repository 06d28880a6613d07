// Replacement of the VRTK toolkit: the controller's touch, grab and use interactors
using System.Collections.Generic;
using UnityEngine;
using VRTK.GrabAttachMechanics;
using VRTK.SecondaryControllerGrabActions;

namespace VRTK
{
    /// <summary>
    /// Touches the interactable whose collider overlaps the controller's collider (the engine's
    /// trigger messages on the controller object), or the one given to ForceTouch.
    /// </summary>
    public class VRTK_InteractTouch : MonoBehaviour
    {
        protected GameObject touchedObject;
        /// <summary>The touched object's colliders that overlap the controller now.</summary>
        protected List<Collider> touchedObjectActiveColliders = new List<Collider>();
        readonly List<Collider> overlapping = new List<Collider>();

        public virtual GameObject GetTouchedObject()
        {
            return touchedObject;
        }

        public virtual void ForceTouch(GameObject obj)
        {
            VRTK_InteractableObject target = obj != null ? obj.GetComponentInParent<VRTK_InteractableObject>() : null;
            if (target == null)
            {
                return;
            }
            if (touchedObject != target.gameObject)
            {
                ForceStopTouching();
                StartTouch(target);
            }
        }

        public virtual void ForceStopTouching()
        {
            GameObject previous = touchedObject;
            touchedObject = null;
            touchedObjectActiveColliders.Clear();
            VRTK_InteractableObject target = previous != null ? previous.GetComponent<VRTK_InteractableObject>() : null;
            if (target != null)
            {
                target.StopTouching(this);
            }
        }

        protected virtual void OnTriggerEnter(Collider collider)
        {
            TriggerStart(collider);
        }

        protected virtual void OnTriggerStay(Collider collider)
        {
            TriggerStart(collider);
        }

        /// <summary>Ends the touch once none of the touched object's colliders overlap; another overlapping interactable is then touched.</summary>
        protected virtual void OnTriggerExit(Collider collider)
        {
            overlapping.Remove(collider);
            if (touchedObjectActiveColliders.Remove(collider) && touchedObjectActiveColliders.Count == 0)
            {
                ForceStopTouching();
                foreach (Collider other in overlapping.ToArray())
                {
                    TriggerStart(other);
                }
            }
        }

        /// <summary>
        /// Starts touching the collider's interactable when nothing is touched yet and returns that
        /// interactable's object (null for a collider without one).
        /// </summary>
        protected virtual GameObject TriggerStart(Collider collider)
        {
            VRTK_InteractableObject target = Interactable(collider);
            if (target == null || !target.isActiveAndEnabled)
            {
                return null;
            }
            if (!overlapping.Contains(collider))
            {
                overlapping.Add(collider);
            }
            if (touchedObject == null)
            {
                StartTouch(target);
            }
            if (touchedObject == target.gameObject && !touchedObjectActiveColliders.Contains(collider))
            {
                touchedObjectActiveColliders.Add(collider);
            }
            return target.gameObject;
        }

        void StartTouch(VRTK_InteractableObject target)
        {
            touchedObject = target.gameObject;
            target.StartTouching(this);
        }

        /// <summary>The collider's interactable; a snap drop zone's collider touches nothing.</summary>
        static VRTK_InteractableObject Interactable(Collider collider)
        {
            return collider != null && collider.GetComponent<VRTK_SnapDropZone>() == null ? collider.GetComponentInParent<VRTK_InteractableObject>() : null;
        }
    }

    /// <summary>
    /// Grabs the touched grabbable object while the grab button (the object's grabOverrideButton
    /// if set) is held: the first hand is the primary grab, a second hand the secondary grab
    /// through the object's secondary grab action.
    /// </summary>
    public class VRTK_InteractGrab : MonoBehaviour
    {
        public VRTK_ControllerEvents.ButtonAlias grabButton = VRTK_ControllerEvents.ButtonAlias.GripPress;
        /// <summary>Where held objects are attached; defaults to the controller's own Rigidbody.</summary>
        public Rigidbody controllerAttachPoint;
        public VRTK_ControllerEvents controllerEvents;
        public VRTK_InteractTouch interactTouch;

        GameObject grabbedObject;
        VRTK_ControllerEvents subscribed;
        Vector3 lastPosition;
        /// <summary>The controller's motion over the last frame, per second.</summary>
        internal Vector3 velocity;

        protected virtual void OnEnable()
        {
            lastPosition = transform.position;
            Resolve();
            subscribed = controllerEvents;
            if (subscribed != null)
            {
                subscribed.ButtonChanged += OnButton;
            }
        }

        protected virtual void OnDisable()
        {
            if (subscribed != null)
            {
                subscribed.ButtonChanged -= OnButton;
            }
            ForceRelease();
        }

        protected virtual void Update()
        {
            if (Time.deltaTime > 0)
            {
                // A per-frame estimate from the transform's own motion, with no angular velocity.
                // VRTK throws with the controller's tracked velocity from the SDK, scaled by a
                // throw multiplier.
                velocity = (transform.position - lastPosition) / Time.deltaTime;
            }
            lastPosition = transform.position;
            VRTK_InteractableObject held = Held();
            if (held != null && held.secondaryGrabber == this && held.SecondaryGrabAction() != null)
            {
                // In this stub the secondary grabbing hand drives ProcessUpdate; VRTK calls it
                // from the interactable object's Update.
                held.SecondaryGrabAction().ProcessUpdate();
            }
        }

        public virtual GameObject GetGrabbedObject()
        {
            return grabbedObject;
        }

        /// <summary>Grabs the touched object now, as a press of the grab button does.</summary>
        public virtual void AttemptGrab()
        {
            Resolve();
            GameObject touched = interactTouch != null ? interactTouch.GetTouchedObject() : null;
            VRTK_InteractableObject target = touched != null ? touched.GetComponent<VRTK_InteractableObject>() : null;
            if (grabbedObject != null || target == null || !target.isGrabbable || !target.isActiveAndEnabled)
            {
                return;
            }
            if (target.primaryGrabber == null)
            {
                VRTK_BaseGrabAttach attach = target.GrabAttach();
                grabbedObject = target.gameObject;
                target.Grabbed(this);
                if (grabbedObject != null && !attach.StartGrab(gameObject, target.gameObject, controllerAttachPoint))
                {
                    grabbedObject = null;
                    target.Ungrabbed(this);
                }
            }
            else if (target.secondaryGrabber == null && target.SecondaryGrabAction() != null)
            {
                VRTK_InteractGrab primary = target.primaryGrabber;
                grabbedObject = target.gameObject;
                target.Grabbed(this);
                Transform primaryPoint = primary.controllerAttachPoint != null ? primary.controllerAttachPoint.transform : primary.transform;
                target.SecondaryGrabAction().Initialise(target, primary, this, primaryPoint, transform);
            }
        }

        /// <summary>
        /// Lets go of the held object. The primary release runs the secondary grab action's drop
        /// action (when actionable) and ends the secondary grab too.
        /// </summary>
        public virtual void ForceRelease(bool applyGrabbingObjectVelocity = false)
        {
            VRTK_InteractableObject target = Held();
            grabbedObject = null;
            if (target == null)
            {
                return;
            }
            VRTK_BaseGrabAction action = target.SecondaryGrabAction();
            if (target.secondaryGrabber == this)
            {
                if (action != null)
                {
                    action.ResetAction();
                }
                target.Ungrabbed(this);
                return;
            }
            if (target.primaryGrabber != this)
            {
                return;
            }
            if (target.secondaryGrabber != null)
            {
                if (action != null && action.isActionable)
                {
                    action.OnDropAction();
                }
                target.secondaryGrabber.ForceRelease(applyGrabbingObjectVelocity);
            }
            if (target.grabAttachMechanicScript != null)
            {
                target.grabAttachMechanicScript.StopGrab(applyGrabbingObjectVelocity);
            }
            target.Ungrabbed(this);
            VRTK_SnapDropZone.Released(target);
        }

        void Resolve()
        {
            if (controllerEvents == null)
            {
                controllerEvents = GetComponent<VRTK_ControllerEvents>();
            }
            if (interactTouch == null)
            {
                interactTouch = GetComponent<VRTK_InteractTouch>();
            }
            if (controllerAttachPoint == null)
            {
                controllerAttachPoint = GetComponent<Rigidbody>();
            }
        }

        VRTK_InteractableObject Held()
        {
            return grabbedObject != null ? grabbedObject.GetComponent<VRTK_InteractableObject>() : null;
        }

        void OnButton(VRTK_ControllerEvents.ButtonAlias button, bool down)
        {
            if (down && grabbedObject == null)
            {
                GameObject touched = interactTouch != null ? interactTouch.GetTouchedObject() : null;
                VRTK_InteractableObject target = touched != null ? touched.GetComponent<VRTK_InteractableObject>() : null;
                if (target != null && button == GrabButton(target))
                {
                    AttemptGrab();
                }
            }
            else if (!down)
            {
                VRTK_InteractableObject target = Held();
                if (target != null && button == GrabButton(target)
                    && target.releaseGrabOverrideButton == VRTK_ControllerEvents.ButtonAlias.Undefined)
                {
                    ForceRelease(true);
                }
            }
        }

        VRTK_ControllerEvents.ButtonAlias GrabButton(VRTK_InteractableObject target)
        {
            return target.grabOverrideButton != VRTK_ControllerEvents.ButtonAlias.Undefined ? target.grabOverrideButton : grabButton;
        }
    }

    /// <summary>
    /// Uses the held object (else the touched one) when the use button is pressed; with the
    /// object's holdButtonToUse the release stops using, without it the next press does.
    /// </summary>
    public class VRTK_InteractUse : MonoBehaviour
    {
        public VRTK_ControllerEvents.ButtonAlias useButton = VRTK_ControllerEvents.ButtonAlias.TriggerPress;
        public VRTK_ControllerEvents controllerEvents;

        VRTK_InteractableObject usingObject;
        VRTK_ControllerEvents subscribed;

        protected virtual void OnEnable()
        {
            if (controllerEvents == null)
            {
                controllerEvents = GetComponent<VRTK_ControllerEvents>();
            }
            subscribed = controllerEvents;
            if (subscribed != null)
            {
                subscribed.ButtonChanged += OnButton;
            }
        }

        protected virtual void OnDisable()
        {
            if (subscribed != null)
            {
                subscribed.ButtonChanged -= OnButton;
            }
            ForceStopUsing();
        }

        public virtual void ForceStopUsing()
        {
            VRTK_InteractableObject target = usingObject;
            usingObject = null;
            if (target != null && target.usingObject == this)
            {
                target.StopUsing(this);
            }
        }

        void OnButton(VRTK_ControllerEvents.ButtonAlias button, bool down)
        {
            // Only the controller's own useButton counts here. VRTK also honours an interactable's
            // useOverrideButton, which this stub lacks.
            if (button != useButton)
            {
                return;
            }
            if (!down)
            {
                if (usingObject != null && usingObject.holdButtonToUse)
                {
                    ForceStopUsing();
                }
                return;
            }
            if (usingObject != null)
            {
                ForceStopUsing();
                return;
            }
            VRTK_InteractGrab grab = GetComponent<VRTK_InteractGrab>();
            GameObject target = grab != null ? grab.GetGrabbedObject() : null;
            if (target == null)
            {
                VRTK_InteractTouch touch = GetComponent<VRTK_InteractTouch>();
                target = touch != null ? touch.GetTouchedObject() : null;
            }
            VRTK_InteractableObject usable = target != null ? target.GetComponent<VRTK_InteractableObject>() : null;
            // Any usable touched object starts being used here. In VRTK, an object with
            // useOnlyIfGrabbed must be held first, a setting this stub does not have.
            if (usable != null && usable.isUsable && usable.isActiveAndEnabled)
            {
                usingObject = usable;
                usable.StartUsing(this);
            }
        }
    }
}
