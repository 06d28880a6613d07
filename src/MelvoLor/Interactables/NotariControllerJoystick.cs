/*
 * A VRTK secondary grab action on the joystick part. When the second hand grabs, Initialise starts
 * the controller's joystick session and, if disableCrawl is set, turns off crawling for the
 * joystick hand; ResetAction ends the session and restores crawling. The crawlDisabled flag keeps
 * the enable and disable calls paired.
 */
using UnityEngine;
using VRTK;
using VRTK.SecondaryControllerGrabActions;

namespace MelvoLor.Interactables
{
    /// <summary>
    /// Used to exclusively hold the joystick for the NotariController. Disables crawling by default, optionally.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class NotariControllerJoystick : VRTK_BaseGrabAction
    {
        [SerializeField]
        NotariController controller;

        bool crawlDisabled;

        [SerializeField]
        bool disableCrawl = true;

        protected virtual void OnEnable()
        {
            // Found on this object or a parent when not assigned in the inspector.
            if (controller == null)
                controller = GetComponentInParent<NotariController>();

            isActionable = true;
            // Non-swappable, so the second hand does not take over as the primary grabber.
            isSwappable = false;
        }

        public override void ResetAction()
        {
            base.ResetAction();

            // Releasing zeroes the axis and stops UpdateAxis before crawling is restored.
            controller.ReleaseJoystick();

            if (disableCrawl)
            {
                EnableCrawl();
            }
        }

        public override void Initialise(VRTK_InteractableObject currentGrabbdObject, VRTK_InteractGrab currentPrimaryGrabbingObject, VRTK_InteractGrab currentSecondaryGrabbingObject, Transform primaryGrabPoint, Transform secondaryGrabPoint)
        {
            base.Initialise(currentGrabbdObject, currentPrimaryGrabbingObject, currentSecondaryGrabbingObject, primaryGrabPoint, secondaryGrabPoint);
            controller.GrabJoystick();

            if (disableCrawl)
            {
                DisableCrawl();
            }
        }

        /// <summary>
        /// Acts on the hand opposite the primary, which is the hand holding the joystick; the flag
        /// makes repeated calls no-ops.
        /// </summary>
        protected virtual void DisableCrawl()
        {
            if (crawlDisabled) return;

            crawlDisabled = true;
            if (controller.PrimaryIsLeft)
            {
                BabyParts.RightHandModule.DisableCrawl();
            }
            else
            {
                BabyParts.LeftHandModule.DisableCrawl();
            }

        }

        /// <summary>
        /// Mirrors DisableCrawl and does nothing unless DisableCrawl ran first.
        /// </summary>
        protected virtual void EnableCrawl()
        {
            if (!crawlDisabled) return;

            crawlDisabled = false;
            if (controller.PrimaryIsLeft)
            {
                BabyParts.RightHandModule.EnableCrawl();
            }
            else
            {
                BabyParts.LeftHandModule.EnableCrawl();
            }
        }
    }
}
