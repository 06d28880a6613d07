/*
 * Collects methods meant to be called from animation events. They play particle systems, switch
 * the interactable's grabbability, activate or deactivate two groups of objects each, switch the
 * rigidbody between kinematic and gravity-driven, and play one of two clips. The methods act only
 * on inspector-assigned references and keep no state of their own.
 */
namespace VRTK.Examples
{
    using UnityEngine;

    public class AnimationEvent : MonoBehaviour
    {
        public AudioSource sfx_AudioSource;
        public AudioClip sfx_AudioClip;
        public AudioClip sfx_AudioClip2;
        public Rigidbody rb;

        public VRTK_InteractableObject grabbingScript;

        public GameObject[] objsToTurnOn;
        public GameObject[] objsToTurnOn2;
        public GameObject[] objsToTurnOff;
        public GameObject[] objsToTurnOff2;

        public ParticleSystem[] particlesToPlay;

        //Call during animation to play particles
        public void PlayParticles()
        {
            // Every entry must be assigned, since a null element would throw partway through the
            // loop and leave the rest unplayed.
            for(int i = 0; i < particlesToPlay.Length; i++)
            {
                particlesToPlay[i].Play();
            }
        }

        //Call during animation to make open or close door grabbable or ungrabbable
        public void MakeGrabbable()
        {
            grabbingScript.isGrabbable = true;
        }
        public void MakeUngrabbable()
        {
            grabbingScript.isGrabbable = false;
        }

        //Call during animation to turn objects on or off
        public void TurnOnObj()
        {
            for(int i = 0; i < objsToTurnOn.Length; i++)
            {
                objsToTurnOn[i].SetActive(true);
            }
        }
        public void TurnOnObj2()
        {
            for (int i = 0; i < objsToTurnOn2.Length; i++)
            {
                objsToTurnOn2[i].SetActive(true);
            }
        }
        public void TurnOffObj()
        {
            for (int i = 0; i < objsToTurnOff.Length; i++)
            {
                objsToTurnOff[i].SetActive(false);
            }
        }
        public void TurnOffObj2()
        {
            for (int i = 0; i < objsToTurnOff2.Length; i++)
            {
                objsToTurnOff2[i].SetActive(false);
            }
        }

        //Call during animation to use physics on objects like the wheels moving randomly
        public void SetKinimatic()
        {
            // Kinematic with gravity off freezes the body so the animation drives it; SetGravity
            // reverses both flags to hand it back to physics.
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        public void SetGravity()
        {
            rb.useGravity = true;
            rb.isKinematic = false;
        }
        /// <summary>
        /// These are private but still callable by name from an animation event. Both share one
        /// source, so starting one cuts off the other if it is playing.
        /// </summary>
        private void AudioEvent()
        {
            sfx_AudioSource.clip = sfx_AudioClip;
            sfx_AudioSource.Play();
        }
        private void AudioEvent2()
        {
            sfx_AudioSource.clip = sfx_AudioClip2;
            sfx_AudioSource.Play();
        }
    }
}
