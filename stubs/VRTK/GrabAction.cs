// Replacement of the VRTK toolkit: the secondary grab action, run while a second hand holds a grabbed object
using UnityEngine;

namespace VRTK.SecondaryControllerGrabActions
{
    /// <summary>
    /// Initialise when the second hand grabs, ProcessUpdate every frame of that grab, ResetAction
    /// when it ends; OnDropAction (if actionable) when the primary hand lets go during it.
    /// </summary>
    public abstract class VRTK_BaseGrabAction : MonoBehaviour
    {
        protected VRTK_InteractableObject grabbedObject;
        protected VRTK_InteractGrab primaryGrabbingObject;
        protected VRTK_InteractGrab secondaryGrabbingObject;
        protected internal bool isActionable = true;
        protected internal bool isSwappable;

        public virtual void Initialise(VRTK_InteractableObject currentGrabbdObject, VRTK_InteractGrab currentPrimaryGrabbingObject, VRTK_InteractGrab currentSecondaryGrabbingObject, Transform primaryGrabPoint, Transform secondaryGrabPoint)
        {
            grabbedObject = currentGrabbdObject;
            primaryGrabbingObject = currentPrimaryGrabbingObject;
            secondaryGrabbingObject = currentSecondaryGrabbingObject;
        }

        public virtual void ResetAction()
        {
            grabbedObject = null;
            primaryGrabbingObject = null;
            secondaryGrabbingObject = null;
        }

        public virtual void ProcessUpdate()
        {
        }

        public virtual void OnDropAction()
        {
        }
    }
}
