/*
 * While held, sends a haptic pulse of hapticStrength to the grabbing controller every frame and
 * plays hapticClip; releasing stops both.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
    public class BabyVRTK_HapticOnGrab : VRTK_InteractableObject
    {
        public AudioClip hapticClip;
        public AudioSource audioSource;
        public float hapticStrength;
        private bool isCurrentGrabbed;
        private VRTK_ControllerReference controllerReference;
        
        private void Start()
        {
            isCurrentGrabbed = false;
        }

        /// <summary>
        /// Calling RunHaptic each frame gives continuous vibration for as long as the object is
        /// held.
        /// </summary>
        protected override void Update()
        {
            if(isCurrentGrabbed)
            {
                RunHaptic();
            }
        }

        public override void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            base.Grabbed(currentGrabbingObject);
            isCurrentGrabbed = true;
            // currentGrabbingObject must be non-null here, since its controllerEvents is read.
            controllerReference = VRTK_ControllerReference.GetControllerReference(currentGrabbingObject.controllerEvents.gameObject);
            audioSource.clip = hapticClip;
            audioSource.Play();
        }

        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            base.Ungrabbed(previousGrabbingObject);
            isCurrentGrabbed = false;
            audioSource.Stop();
        }

        public void RunHaptic()
        {
            VRTK_ControllerHaptics.TriggerHapticPulse(controllerReference, hapticStrength);
        }
    }
}
