/*
 * Toggles a door between open and closed on each use, switching instantly to the chosen animation
 * state and playing an optional clip at a random pitch.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
    public class BabyVRTK_Door : VRTK_InteractableObject
    {
        public Animator anim;
        public string animOpen = string.Empty;
        public string animClose = string.Empty;

        /// <summary>
        /// Starts false, so the first use plays animOpen.
        /// </summary>
        private bool open;

        public AudioSource audioSource;
        public AudioClip audioClip;
        public float minPitch = 0.8f;
        public float maxPitch = 1.2f;

        public override void StartUsing(VRTK_InteractUse usingObject)
        {
            base.StartUsing(usingObject);
            if(open)
            {
                anim.CrossFade(animClose, 0);
                open = false;
            }
            else
            {
                anim.CrossFade(animOpen, 0);
                open = true;
            }
            if(audioClip != null)
            {
                audioSource.clip = audioClip;
                // audioSource must be set whenever audioClip is.
                audioSource.pitch = Random.Range(minPitch, maxPitch);
                audioSource.Play();
            }
        }
    }
}
