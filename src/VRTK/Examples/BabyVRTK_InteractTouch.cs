/*
 * The hand animator follows touch events. When the hand enters a new interactable that isn't held,
 * it crossfades to the interaction idle state. When the last touched collider is left, it returns
 * to the curled pose. Both changes are skipped while the hand animation reports the trigger as
 * pressed.
 */
namespace VRTK.Examples
{
    using UnityEngine;

    public class BabyVRTK_InteractTouch : VRTK_InteractTouch
    {
        public Animator animController;
        public HandAnimation handAnimation;

        protected override void OnTriggerEnter(Collider collider)
        {
            base.OnTriggerEnter(collider);
            if(!handAnimation.triggerPressed){
                GameObject obj = TriggerStart(collider);
                VRTK_InteractableObject interactable = touchedObject != null ? touchedObject.GetComponent<VRTK_InteractableObject>() : null;
                if (touchedObject != null && obj != null && touchedObject != obj && interactable != null && !interactable.IsGrabbed()) {
                    // A transition time of 0 switches state at once.
                    animController.CrossFade("Interaction_Idle",0);
                }
            }

        }

        protected override void OnTriggerExit(Collider collider)
        {
            base.OnTriggerExit(collider);
            if(!handAnimation.triggerPressed){
                // The base exit handler has already run, so a count of zero means no touched
                // collider is left.
                if (touchedObjectActiveColliders.Count == 0){
                    animController.CrossFade("Curled_Pose", 0);
                }
            }
        }
    }
}
