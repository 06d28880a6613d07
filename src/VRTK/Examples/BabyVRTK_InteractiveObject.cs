/*
 * An interactable whose grab, release and use events drive optional effects set in the Inspector.
 * These are achievement objects, clip playback with cycling or random order and random pitch,
 * particle systems, animator states, toggled objects and turning on another object at once or
 * after a delay. Grabbed and Ungrabbed mirror each other: release removes the release-button
 * handler that grab subscribed, stops particles, clears the held flag and switches the other
 * object off. StartUsing handles the use effects separately and has no release counterpart. Grab
 * and drop clips share one AudioSource.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

namespace VRTK.Examples
{
    using UnityEngine;
    using VRTK;
    public class BabyVRTK_InteractiveObject : VRTK_InteractableObject
    {
        [HideInInspector]
        public bool isHeld;
        [HideInInspector]
        public GameObject currentGameObj;

        /// <summary>
        /// Pitch range drawn on each grab or drop clip; equal ends, as in the defaults of 1, give a
        /// fixed pitch.
        /// </summary>
        public float minPitch = 1f;
        public float maxPitch = 1f;

        public float turnOnDelayTime =0.2f;
        /// <summary>
        /// Half-width of the centred touchpad square inside which the override release button drops
        /// the object; 0 turns the check off.
        /// </summary>
        public float releaseButtonDeadzone;

        public GameObject achievment;
        public GameObject dropAchievment;

        #region AudioClips
        public bool playAudio;
        public bool randomClipOrder;
        public AudioClip[] grabClips;
        /// <summary>
        /// Next grab clip index when clips play in order; it wraps to 0 at the array's end.
        /// </summary>
        int _currentClip;

        public AudioClip[] dropClips;
        /// <summary>
        /// Next drop clip index, kept apart from the grab index.
        /// </summary>
        int _currentClip2;
        #endregion

        #region SFX Manager
        //Audio
        public AudioSource audioSource;
        int _currentSource;
        #endregion

        #region Grab
        public Animator grabAnim;
        public string grabAnimStateName;
        #endregion

        #region Ungrab
        
        public Animator ungrabbedAnim;
        public string ungrabbedAnimStateName;
        #endregion

        #region Use
        public AudioSource useAudio;
        public AudioClip useClip;
        public Animator useAnim;
        public string useAnimStateName;
        public GameObject[] usingToggle;
        #endregion

        #region Particles
        public bool playPartical;
        public ParticleSystem[] particles;
        public ParticleSystem[] useParticles;
        #endregion


        #region Crawl On Obj
        public bool crawlOffsetObj;
        #endregion

        #region OTherTurnOn
        public bool turnOtherOn;
        public bool turnOnDelay;
        public GameObject otherTurnOn;
        #endregion
        

        /// <summary>
        /// Subscribed in Grabbed to the override release button. With deadzone 0.2, a touchpad axis
        /// of (0.1, -0.15) is inside both strict bounds and forces the release, while (0.3, 0) or
        /// exactly (0.2, 0) does not.
        /// </summary>
        void ReleaseOverride(object sender, ControllerInteractionEventArgs e)
        {
            if (releaseButtonDeadzone == 0f ||
                    (e.touchpadAxis.x > -releaseButtonDeadzone && e.touchpadAxis.x < releaseButtonDeadzone
                    && e.touchpadAxis.y > -releaseButtonDeadzone && e.touchpadAxis.y < releaseButtonDeadzone))
                    {
                        ForceReleaseGrab();
                    }
        }

        public override void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            base.Grabbed(currentGrabbingObject);
            if(achievment != null){
                 achievment.SetActive(true);
            }

            // The handler goes on the grabbing controller's events and is removed in Ungrabbed
            // with the same button and handler.
            if (releaseGrabOverrideButton != VRTK_ControllerEvents.ButtonAlias.Undefined)
            {
                currentGrabbingObject.controllerEvents.SubscribeToButtonAliasEvent(releaseGrabOverrideButton, false, ReleaseOverride);
            }
 
            // The length check keeps PlayGrabAudio from indexing an empty array.
            if (grabClips.Length > 0 && playAudio)
            {
                PlayGrabAudio();
            }

            if(playPartical)
            {
                UpdatePartical(true);
            }

            if(crawlOffsetObj)
            {
                currentGameObj = currentGrabbingObject.gameObject;
                isHeld = true;
            }

           if(grabAnim)
            {
                grabAnim.CrossFade(grabAnimStateName,0);
            }

            if(turnOtherOn)
            {
                // With turnOnDelay, otherTurnOn switches on turnOnDelayTime seconds (0.2 by
                // default) after the grab instead of at once, unless the object is dropped first.
                if(turnOnDelay)
                {
                    // Started by name so Ungrabbed can stop it with StopCoroutine by the same
                    // name; name-based stopping only reaches coroutines started that way.
                    StartCoroutine("TurnOnDelay");
                }
                else
                {
                    otherTurnOn.SetActive(true);
                }
            }
        }

        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            base.Ungrabbed(previousGrabbingObject);
            if (releaseGrabOverrideButton != VRTK_ControllerEvents.ButtonAlias.Undefined)
            {
                previousGrabbingObject.controllerEvents.UnsubscribeToButtonAliasEvent(releaseGrabOverrideButton, false, ReleaseOverride);
            }
            if(dropAchievment != null){
                 dropAchievment.SetActive(true);
            }

            if (dropClips.Length > 0 && playAudio)
            {
                PlayDropAudio();
            }

            if(playPartical)
            {
                UpdatePartical(false);
            }

            if(crawlOffsetObj)
            {
                isHeld = false;
            }

            if(ungrabbedAnim)
            {
                ungrabbedAnim.CrossFade(ungrabbedAnimStateName,0);
            }

            if(turnOtherOn)
            {
               // Stopping first keeps a pending delayed activation from switching the object back
               // on after release.
               StopCoroutine("TurnOnDelay");
               otherTurnOn.SetActive(false);
            }

        }

        public override void StartUsing(VRTK_InteractUse currentUsingObject = null)
        {
            base.StartUsing(currentUsingObject);

            int i = 0;
            if(useAnim)
            {
                useAnim.CrossFade(useAnimStateName,0);
            }

            if(usingToggle.Length > 0)
            {
                for (int j = 0; j < usingToggle.Length; j++)
                {
                    // Each object flips its own active state, so a second use restores what the
                    // first changed.
                    usingToggle[j].SetActive(!usingToggle[j].activeSelf);
                }
            }

            for (i = 0; i < useParticles.Length; i++)
            {
                useParticles[i].Play();
            }

            if(useAudio != null)
            {
                useAudio.clip = useClip;
                useAudio.Play();
            }

        }

        void PlayGrabAudio()
        {
            if (randomClipOrder)
            {
                // The integer Random.Range excludes its maximum, so any index from 0 to Length - 1
                // can come up, repeats included.
                audioSource.clip = grabClips[UnityEngine.Random.Range(0, grabClips.Length)];
            }
            else if (!randomClipOrder)
            {
                // With three clips in order, successive grabs play indexes 0, 1, 2, 0 and so on.
                audioSource.clip = grabClips[_currentClip];
                _currentClip++;
                if (_currentClip >= grabClips.Length)
                {
                    _currentClip = 0;
                }
            }
            // The float Random.Range includes both ends of the range.
            audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            audioSource.Play();
            _currentSource++;
            if (_currentSource >= grabClips.Length)
            {
                _currentSource = 0;
            }
        }

        /// <summary>
        /// Plays a drop clip, picked with the same random or cycling rule as grab audio and at a
        /// random pitch, using its own index so grab and drop sequences advance separately.
        /// </summary>
        void PlayDropAudio()
        {
            if (randomClipOrder)
            {
                audioSource.clip = dropClips[UnityEngine.Random.Range(0, dropClips.Length)];
            }
            else if (!randomClipOrder)
            {
                audioSource.clip = dropClips[_currentClip2];
                _currentClip2++;
                if (_currentClip2 >= dropClips.Length)
                {
                    _currentClip2 = 0;
                }
            }
            audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            audioSource.Play();
        }

        /// <summary>
        /// Null entries are skipped. Play(toggle) passes the flag as withChildren, so true plays
        /// child systems too. False still calls Play, without children, and then deactivates the
        /// object.
        /// </summary>
        public void UpdatePartical(bool toggle)
        {
            if (particles.Length > 0)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    ParticleSystem partical = particles[i];
                    if (partical)
                    {
                        partical.Play(toggle);
                        partical.gameObject.SetActive(toggle);
                    }
                }
            }
        }

        /// <summary>
        /// Waits turnOnDelayTime in scaled game time before switching the other object on.
        /// </summary>
        public IEnumerator TurnOnDelay()
        {
            yield return new WaitForSeconds(turnOnDelayTime);
            otherTurnOn.SetActive(true);
        }
    }
}
