/*
 * A drop zone that accepts only objects in keyObjs. On such a snap it fires the enabled effects in
 * a fixed order: activate objects, deactivate objects, play a sound, play an animator state, turn
 * on particle objects and replace one material on a renderer. Any other object is pushed out with
 * ForceUnsnap. With playOnce, the effects fire only on the first accepted snap; without it they
 * fire on every one. Unsnapping undoes none of the effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRTK.Examples
{
    using UnityEngine;
    using VRTK;

    public class BabyVRTK_OnSnapEvent : VRTK_SnapDropZone
    {

        public bool playOnce;
        /// <summary>
        /// Set only when playOnce is on and an accepted snap has fired the effects; nothing here
        /// clears it.
        /// </summary>
        bool hasPlayed = false;

        /// <summary>
        /// Matched against the snapped GameObject by reference; an empty list turns every snap
        /// away.
        /// </summary>
        public List<GameObject> keyObjs = new List<GameObject>(0);

        public bool isAudioEvent;
        public AudioSource sfx_AudioSource;
        public AudioClip sfx_AudioClip;
        public float minPitch = 1f;
        public float maxPitch = 1f;
        public bool randomPitch;


        public bool isAnimEvent;
        public Animator anim;
        public float animSpeed = 1f;
        public string animName = string.Empty;

        public bool isParticalEvent;
        public GameObject[] particles;

        public bool changeMat;
        public Material mat;
        public MeshRenderer rend;
        /// <summary>
        /// Index into the renderer's material array; it must be below that array's length.
        /// </summary>
        public int materialLayer;
        Material[] tempMats;

        public bool activateOther;
        public GameObject[] objsToActivate;

        public bool deactivateOther;
        public GameObject[] objsToDeactivate;

        VRTK_InteractableObject grabingScript;


        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
            // Objects not in the list are unsnapped even after playOnce has used up the effects.
            if(keyObjs.Contains(currentSnappedObject.gameObject))
            {
                if(!hasPlayed)
                {
                    if(activateOther)
                    {
                        ActivateOtherObjs();
                    }
                    if(deactivateOther)
                    {
                        DeactivateOtherObjs();
                    }
                    if(isAudioEvent)
                    {
                        AudioEvent();
                    }
                    if(isAnimEvent)
                    {
                        AnimEvent();
                    }
                    if(isParticalEvent)
                    {
                        ParticalEvent(true);
                    }
                    if(changeMat)
                    {

                        // Renderer.materials hands back a copy, so the array is edited and
                        // assigned back. With two materials and materialLayer 1, only the second
                        // is replaced.
                        tempMats = rend.materials;
                        tempMats[materialLayer] = mat;
                        rend.materials = tempMats;
                    }
                    if(playOnce)
                    {
                        hasPlayed = true;
                    }
                }
            }
            else{
                ForceUnsnap();
            }
        }

        //Called when an object is removed or unsnapped from the drop zone.
        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
        }

        void AudioEvent(){
            sfx_AudioSource.clip = sfx_AudioClip;
            // Without randomPitch, the source keeps whatever pitch it already had.
            if(randomPitch){
                sfx_AudioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            }
            sfx_AudioSource.Play();
        }

        public void AnimEvent()
        {
            // Animator.speed scales every state on this animator, not just the one started here.
            anim.speed = animSpeed;
            anim.CrossFade(animName, 0);
        }

        /// <summary>
        /// Null entries are skipped; the snap handler only ever passes true.
        /// </summary>
        public void ParticalEvent(bool toggle)
        {
            if (particles.Length > 0)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    GameObject partical = particles[i];
                    if (partical)
                    {
                        partical.SetActive(toggle);
                    }
                }
            }
        }

        public void ActivateOtherObjs()
        {
            for (int j = 0; j < objsToActivate.Length; j++)
            {
                objsToActivate[j].SetActive(true);
            }
        }

         public void DeactivateOtherObjs()
        {
            for (int j = 0; j < objsToDeactivate.Length; j++)
            {
                objsToDeactivate[j].SetActive(false);
            }
        }
    }
}
