/*
 * Switches a hand between two poses from controller trigger events. Pressing crossfades instantly
 * to the closed pose and activates the closed collider. Releasing returns to the curled pose with
 * the open collider. triggerPressed mirrors the current state.
 */
namespace VRTK.Examples
{
    using UnityEngine;

    public class HandAnimation : MonoBehaviour
    {
        public Animator animController;
        public GameObject openCollider;
        public GameObject closedCollider;

        public VRTK_ControllerEvents events;

        public bool triggerPressed;

        private void Start()
        {
            // events must be assigned before Start, since the handlers are attached here.
            events.TriggerPressed += new ControllerInteractionEventHandler(DoTriggerPressed);
            events.TriggerReleased += new ControllerInteractionEventHandler(DoTriggerReleased);
        }

        private void DoTriggerPressed(object sender, ControllerInteractionEventArgs e)
        {
            // While the hand model is inactive, presses are ignored entirely, leaving the
            // colliders and triggerPressed as they were.
            if (!animController.gameObject.activeInHierarchy)
                return;

            animController.CrossFade("Closed_Pose", 0f);
            openCollider.SetActive(false);
            closedCollider.SetActive(true);
            triggerPressed = true;
        }

        private void DoTriggerReleased(object sender, ControllerInteractionEventArgs e)
        {
            if (!animController.gameObject.activeInHierarchy)
                return;

            animController.CrossFade("Curled_Pose", 0f);
            openCollider.SetActive(true);
            closedCollider.SetActive(false);
            triggerPressed = false;
        }
    }
}
