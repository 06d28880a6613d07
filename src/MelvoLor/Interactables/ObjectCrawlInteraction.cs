using UnityEngine;
using VRTK;

namespace MelvoLor.Interactables
{
    /// <summary>
    /// Abstract class that provides functionality for storing the object-grabbing hands.
    /// </summary>
    /// <remarks>
    /// This allows you to treat different hands differently when interacting with the object.
    /// </remarks>
    public abstract class ObjectCrawlInteraction : ObjectUseInteraction
    {
        /// <summary>
        /// Set only between primary grab and primary ungrab; null otherwise.
        /// </summary>
        protected HandModule grabbingHand;

        protected override void OnPrimaryGrabbed(object sender, InteractableObjectEventArgs e)
        {
            // Any hand that is not the left one is treated as the right.
            var isHandLeft = VRTKDeviceInfo.IsLeftHand(e.interactingObject);
            if (isHandLeft)
            {
                grabbingHand = BabyParts.LeftHandModule;
            }
            else
            {
                grabbingHand = BabyParts.RightHandModule;
            }
        }

        protected override void OnPrimaryUngrabbed(object sender, InteractableObjectEventArgs e)
        {
            grabbingHand = null;
        }
    }
}
