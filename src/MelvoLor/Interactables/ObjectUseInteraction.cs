using UnityEngine;

namespace MelvoLor.Interactables
{
    /// <summary>
    /// Adds the use and unuse events on top of the grab events.
    /// </summary>
    public abstract class ObjectUseInteraction : ObjectGrabInteraction
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            interactable.InteractableObjectUsed += OnUsed;
            interactable.InteractableObjectUnused += OnUnused;
        }

        /// <summary>
        /// The base call removes the grab handlers; both sets are removed together.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            interactable.InteractableObjectUsed -= OnUsed;
            interactable.InteractableObjectUnused -= OnUnused;
        }
        
        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is either grabbed and the Use button pressed, or the Use button is pressed while the object is touched.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnUsed(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }

        /// <summary>
        /// Implement this method in a sub class to perform actions when the object is no longer being used.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnUnused(object sender, VRTK.InteractableObjectEventArgs e)
        {
        }
    }
}
