/*
 * An interactable that fires its enabled effects on each use: activate objects, deactivate
 * objects, toggle a sound, play an animator state and turn on particle objects. With playOnce, any
 * enabled effect sets hasPlayed. The first use therefore fires all of them, and later uses fire
 * none. The sound switches between playing and stopped on each use. alreadyPlayingAudio tracks
 * this, not the AudioSource's own state.
 */
using System;
using UnityEngine;

namespace VRTK.Examples
{
    using UnityEngine;
    using VRTK;

    public class BabyVRTK_OnUseEvent : VRTK_InteractableObject
    {
        public bool playOnce;
        bool hasPlayed = false;

        public bool isAudioEvent;
        public AudioSource sfx_AudioSource;
        public AudioClip sfx_AudioClip;
        public float minPitch = 1f;
        public float maxPitch = 1f;
        public bool randomPitch;
        /// <summary>
        /// Public and shown in the Inspector. If it starts true, the first use stops the source
        /// instead of playing it. It isn't cleared when a clip ends on its own.
        /// </summary>
        public bool alreadyPlayingAudio;


        public bool isAnimEvent;
        public Animator anim;
        public string animName = string.Empty;

        public bool isParticalEvent;
        public GameObject[] particles;


        public bool activateOther;
        public GameObject[] objsToActivate;

        public bool deactivateOther;
        public GameObject[] objsToDeactivate;


        public override void StartUsing(VRTK_InteractUse usingObject)
        {
            base.StartUsing(usingObject);
            // hasPlayed is set inside each branch, but it is only checked here, so every enabled
            // effect still fires on the use that sets it.
            if(!hasPlayed)
            {
                if (activateOther)
                {
                    if (playOnce)
                    {
                        hasPlayed = true;
                    }
                    ActivateOtherObjs();
                }
                if(deactivateOther)
                {
                    if(playOnce)
                    {
                        hasPlayed = true;
                    }
                    DeactivateOtherObjs();
                }
                if(isAudioEvent)
                {
                    if(playOnce)
                    {
                        hasPlayed = true;
                    }
                    AudioEvent();
                }
                if(isAnimEvent)
                {
                    if(playOnce)
                    {
                        hasPlayed = true;
                    }
                    AnimEvent();
                }
                if(isParticalEvent)
                {
                    if(playOnce)
                    {
                        hasPlayed = true;
                    }
                    // Particle objects are only ever switched on here; nothing in this class turns
                    // them off.
                    ParticalEvent(true);
                }
            }
        }

        void AudioEvent(){
            sfx_AudioSource.clip = sfx_AudioClip;

            // Without randomPitch, the source keeps whatever pitch it already had.
            if(randomPitch){
                sfx_AudioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            }
            // Starting from false, uses 1, 2 and 3 give play, stop and play.
            if (alreadyPlayingAudio)
            {
                sfx_AudioSource.Stop();
                alreadyPlayingAudio = false;
            }else
                {
                    sfx_AudioSource.Play();
                    alreadyPlayingAudio = true;
                }
        }

        void AnimEvent()
        {
            anim.CrossFade(animName, 0);
        }

        /// <summary>
        /// Null entries are skipped; StartUsing only ever passes true.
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

        void ActivateOtherObjs()
        {
            for (int j = 0; j < objsToActivate.Length; j++)
            {
                objsToActivate[j].SetActive(true);
            }
        }

         void DeactivateOtherObjs()
        {
            for (int j = 0; j < objsToDeactivate.Length; j++)
            {
                objsToDeactivate[j].SetActive(false);
            }
        }

    }
}
