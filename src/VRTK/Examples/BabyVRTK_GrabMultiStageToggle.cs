/*
 * On each grab, plays an optional clip at a random pitch and flips the active state of every
 * object in toggleObjects, so repeated grabs switch them between shown and hidden.
 */
using UnityEngine;
using VRTK;
using System;

namespace VRTK.Examples
{
    public class BabyVRTK_GrabMultiStageToggle : VRTK_InteractableObject
    {
        public GameObject[] toggleObjects;
        public AudioClip grabClip;
        public AudioSource audioSource;
        public float minPitch = 1f;
        /// <summary>
        /// With both at 1 the pitch stays fixed.
        /// </summary>
        public float maxPitch = 1f;
        public MultiStageToggle multiStageToggle;

        public override void Grabbed(VRTK_InteractGrab currentGrabbingObject)
        {
            base.Grabbed(currentGrabbingObject);
            if (grabClip != null)
            {
                PlayGrabAudio();
            }
            for (int i = 0; i < toggleObjects.Length; i++)
            {
                // Each object flips on its own, so objects that start in mixed states stay mixed.
                toggleObjects[i].SetActive(!(toggleObjects[i].activeSelf));
            }
        }

        private void PlayGrabAudio()
        {
            audioSource.clip = grabClip;
            audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            audioSource.Play();
        }
    }
}
