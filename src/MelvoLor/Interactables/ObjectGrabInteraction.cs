using UnityEngine;

namespace MelvoLor.Interactables
{
    /// <summary>
    /// Base that subscribes to every VRTK grab event while enabled; subclasses override only the
    /// handlers they need.
    /// </summary>
    public abstract class ObjectGrabInteraction : ObjectInteraction
    {
        protected override void OnEnable()
        {
            // The base call must come first, because it fills in interactable before it is
            // subscribed to.
            base.OnEnable();
            interactable.InteractableObjectGrabbed += OnGrabbed;
            interactable.InteractableObjectUngrabbed += OnUngrabbed;
            interactable.InteractableObjectPrimaryGrabbed += OnPrimaryGrabbed;
            interactable.InteractableObjectPrimaryUngrabbed += OnPrimaryUngrabbed;
            interactable.InteractableObjectSecondaryGrabbed += OnSecondaryGrabbed;
            interactable.InteractableObjectSecondaryUngrabbed += OnSecondaryUngrabbed;
        }

        /// <summary>
        /// Mirrors OnEnable, so handlers never build up over repeated enable and disable; if
        /// interactable was not found these lines throw.
        /// </summary>
        protected virtual void OnDisable()
        {
            interactable.InteractableObjectGrabbed -= OnGrabbed;
            interactable.InteractableObjectUngrabbed -= OnUngrabbed;
            interactable.InteractableObjectPrimaryGrabbed -= OnPrimaryGrabbed;
            interactable.InteractableObjectPrimaryUngrabbed -= OnPrimaryUngrabbed;
            interactable.InteractableObjectSecondaryGrabbed -= OnSecondaryGrabbed;
            interactable.InteractableObjectSecondaryUngrabbed -= OnSecondaryUngrabbed;
        }

        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is grabbed with any hand.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }

        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is ungrabbed from any hand.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnUngrabbed(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }

        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is grabbed in the primary slot (i.e. with the primary hand).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnPrimaryGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }

        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is ungrabbed from the primary slot (i.e. primary hand is no longer grabbing it).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnPrimaryUngrabbed(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }

        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is grabbed in the secondary slot (i.e. with the secondary hand).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSecondaryGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }

        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is ungrabbed from the secondary slot (i.e. secondary hand is no longer grabbing it).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSecondaryUngrabbed(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }
    }
}
