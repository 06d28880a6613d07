// Replacement of the VRTK toolkit: the interactable object that controllers touch, grab and use
using System.Collections.Generic;
using UnityEngine;
using VRTK.GrabAttachMechanics;
using VRTK.SecondaryControllerGrabActions;

namespace VRTK
{
    public struct InteractableObjectEventArgs
    {
        public GameObject interactingObject;
    }

    public delegate void InteractableObjectEventHandler(object sender, InteractableObjectEventArgs e);

    public class VRTK_InteractableObject : MonoBehaviour
    {
        public bool isGrabbable;
        public bool isUsable;
        /// <summary>With holdButtonToUse, releasing the use button stops using; without it, a second press does.</summary>
        public bool holdButtonToUse = true;
        /// <summary>
        /// Stored only: this stub draws no highlight, whereas VRTK tints the object in this colour
        /// while a controller touches it, and a clear colour turns the highlight off.
        /// </summary>
        public Color touchHighlightColor = Color.clear;
        public VRTK_ControllerEvents.ButtonAlias grabOverrideButton = VRTK_ControllerEvents.ButtonAlias.Undefined;
        /// <summary>
        /// When set, letting go of the grab button keeps the object held; the release is left to
        /// whoever listens to this button (e.g. through SubscribeToButtonAliasEvent) and calls ForceReleaseGrab.
        /// </summary>
        public VRTK_ControllerEvents.ButtonAlias releaseGrabOverrideButton = VRTK_ControllerEvents.ButtonAlias.Undefined;
        /// <summary>Defaults to the one found on this object, its children or parents; a child-of-controller attach is added when none exists.</summary>
        public VRTK_BaseGrabAttach grabAttachMechanicScript;
        /// <summary>Defaults to the one found on this object, its children or parents; without one a second hand cannot grab.</summary>
        public VRTK_BaseGrabAction secondaryGrabActionScript;

        public event InteractableObjectEventHandler InteractableObjectGrabbed;
        public event InteractableObjectEventHandler InteractableObjectUngrabbed;
        public event InteractableObjectEventHandler InteractableObjectPrimaryGrabbed;
        public event InteractableObjectEventHandler InteractableObjectPrimaryUngrabbed;
        public event InteractableObjectEventHandler InteractableObjectSecondaryGrabbed;
        public event InteractableObjectEventHandler InteractableObjectSecondaryUngrabbed;
        public event InteractableObjectEventHandler InteractableObjectUsed;
        public event InteractableObjectEventHandler InteractableObjectUnused;

        internal VRTK_InteractGrab primaryGrabber, secondaryGrabber;
        internal VRTK_InteractUse usingObject;
        internal readonly List<VRTK_InteractTouch> touchingObjects = new List<VRTK_InteractTouch>();
        bool kinematicWithoutBody;

        /// <summary>The Rigidbody's isKinematic (an object without one keeps the value itself).</summary>
        public bool isKinematic
        {
            get
            {
                Rigidbody body = GetComponent<Rigidbody>();
                return body != null ? body.isKinematic : kinematicWithoutBody;
            }
            set
            {
                Rigidbody body = GetComponent<Rigidbody>();
                if (body != null)
                {
                    body.isKinematic = value;
                }
                kinematicWithoutBody = value;
            }
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
            ForceStopInteracting();
        }

        /// <summary>
        /// Empty in this stub. In VRTK, the object's Update and FixedUpdate drive the grab attach
        /// mechanic and the secondary grab action each frame while the object is held; here those
        /// run only through StartGrab and StopGrab, plus the secondary hand's Update.
        /// </summary>
        protected virtual void Update()
        {
        }

        protected virtual void FixedUpdate()
        {
        }

        public virtual void StartTouching(VRTK_InteractTouch currentTouchingObject = null)
        {
            if (currentTouchingObject != null && !touchingObjects.Contains(currentTouchingObject))
            {
                touchingObjects.Add(currentTouchingObject);
            }
        }

        public virtual void StopTouching(VRTK_InteractTouch previousTouchingObject = null)
        {
            touchingObjects.Remove(previousTouchingObject);
        }

        /// <summary>Called by the grabbing hand: the first hand is the primary grab, a second one the secondary grab.</summary>
        public virtual void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            bool secondary = primaryGrabber != null && primaryGrabber != currentGrabbingObject;
            if (secondary)
            {
                secondaryGrabber = currentGrabbingObject;
            }
            else
            {
                primaryGrabber = currentGrabbingObject;
            }
            InteractableObjectEventArgs e = Args(currentGrabbingObject);
            OnInteractableObjectGrabbed(e);
            (secondary ? InteractableObjectSecondaryGrabbed : InteractableObjectPrimaryGrabbed)?.Invoke(this, e);
        }

        public virtual void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            bool secondary = previousGrabbingObject != null && previousGrabbingObject == secondaryGrabber;
            if (secondary)
            {
                secondaryGrabber = null;
            }
            else
            {
                primaryGrabber = null;
            }
            InteractableObjectEventArgs e = Args(previousGrabbingObject);
            OnInteractableObjectUngrabbed(e);
            (secondary ? InteractableObjectSecondaryUngrabbed : InteractableObjectPrimaryUngrabbed)?.Invoke(this, e);
        }

        public virtual void StartUsing(VRTK_InteractUse currentUsingObject = null)
        {
            usingObject = currentUsingObject;
            InteractableObjectUsed?.Invoke(this, Args(currentUsingObject));
        }

        public virtual void StopUsing(VRTK_InteractUse previousUsingObject = null)
        {
            usingObject = null;
            InteractableObjectUnused?.Invoke(this, Args(previousUsingObject));
        }

        public virtual void OnInteractableObjectGrabbed(InteractableObjectEventArgs e)
        {
            InteractableObjectGrabbed?.Invoke(this, e);
        }

        public virtual void OnInteractableObjectUngrabbed(InteractableObjectEventArgs e)
        {
            InteractableObjectUngrabbed?.Invoke(this, e);
        }

        public virtual bool IsGrabbed(GameObject grabbedBy = null)
        {
            if (grabbedBy == null)
            {
                return primaryGrabber != null;
            }
            return (primaryGrabber != null && primaryGrabber.gameObject == grabbedBy)
                || (secondaryGrabber != null && secondaryGrabber.gameObject == grabbedBy);
        }

        /// <summary>The primary grabbing controller, or null.</summary>
        public virtual GameObject GetGrabbingObject()
        {
            return primaryGrabber != null ? primaryGrabber.gameObject : null;
        }

        /// <summary>Both hands let go (the primary release also ends the secondary grab).</summary>
        public virtual void ForceReleaseGrab()
        {
            if (primaryGrabber != null)
            {
                primaryGrabber.ForceRelease();
            }
            else if (secondaryGrabber != null)
            {
                secondaryGrabber.ForceRelease();
            }
        }

        public virtual void ForceStopInteracting()
        {
            ForceReleaseGrab();
            if (usingObject != null)
            {
                usingObject.ForceStopUsing();
            }
            foreach (VRTK_InteractTouch touch in touchingObjects.ToArray())
            {
                if (touch != null)
                {
                    touch.ForceStopTouching();
                }
            }
            touchingObjects.Clear();
        }

        internal VRTK_BaseGrabAttach GrabAttach()
        {
            if (grabAttachMechanicScript == null)
            {
                grabAttachMechanicScript = Near<VRTK_BaseGrabAttach>();
            }
            if (grabAttachMechanicScript == null)
            {
                grabAttachMechanicScript = gameObject.AddComponent<VRTK_ChildOfControllerGrabAttach>();
            }
            return grabAttachMechanicScript;
        }

        internal VRTK_BaseGrabAction SecondaryGrabAction()
        {
            if (secondaryGrabActionScript == null)
            {
                secondaryGrabActionScript = Near<VRTK_BaseGrabAction>();
            }
            return secondaryGrabActionScript;
        }

        T Near<T>() where T : Component
        {
            T found = GetComponentInChildren<T>();
            return found != null ? found : GetComponentInParent<T>();
        }

        static InteractableObjectEventArgs Args(Component interactor)
        {
            return new InteractableObjectEventArgs { interactingObject = interactor != null ? interactor.gameObject : null };
        }
    }
}
