/*
 * Runs a configurable set of reactions when a collider enters this trigger. With key objects
 * listed, only those objects fire it; with an empty list, any collider does. A firing runs each
 * enabled reaction, optionally removing the key object or hurting a HandState. playOnce latches
 * hasPlayed for good. playEveryOther also latches it, but a later entry while latched starts
 * ResetDelay, which clears the latch after timerLimit seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace VRTK.Examples
{
    public class OnTriggerEvent : MonoBehaviour
    {
        [Header("Trigger Settings")]
        public bool playOnce;
        /// <summary>
        /// A later entry while latched plays nothing itself and only starts the unlock timer.
        /// </summary>
        public bool playEveryOther;
        public bool hasPlayed;
        /// <summary>
        /// Seconds ResetDelay waits before clearing hasPlayed.
        /// </summary>
        public float timerLimit;
        [Header("Audio Tiggerevent")]
        public bool isAudioEvent;
        public AudioSource sfx_AudioSource;
        public AudioClip sfx_AudioClip;
        public bool randomPitch;
        public float minPitch = 1.0f;
        public float maxPitch = 1.0f;
        [Header("Animation Tiggerevent")]
        public bool isAnimEvent;
        public Animator anim;
        public float animSpeed = 1;
        public string animName = string.Empty;
        [Header("Partical Tiggerevent")]
        public bool isParticalEvent;
        public GameObject[] particles;
        [Header("Material Tiggerevent")]
        public bool changeMat;
        public Material mat;
        public MeshRenderer rend;
        public int materialLayer;
        private Material[] tempMats;
        [Header("Active Other Object Mode")]
        public bool activateOther;
        public GameObject[] objsToActivate;
        [Header("Deactive Other Object Mode")]
        public bool deactivateOther;
        public GameObject[] objsToDeactivate;
        [Header("Hurt Effect Mode")]
        public bool hurtEffect;
        private HandState handState;
        [Header("Remove Key Object Mode")]
        public bool removeKeyObj;
        private VRTK_InteractableObject grabingScript;
        [Header("Key Object Mode")]
        public List<GameObject> keyObjs = new List<GameObject>(0);
        private bool reset;
        private void OnTriggerEnter(Collider other)
        {
            if (keyObjs.Contains(other.gameObject) == true)
            {
                // This check comes before the play check. The entry that starts the timer still
                // sees hasPlayed set and so runs no reactions. Each such entry starts its own
                // timer.
                if (playEveryOther && hasPlayed)
                {
                    StartCoroutine(ResetDelay());
                }
                if (!hasPlayed)
                {
                    if (activateOther)
                    {
                        ActivateOtherObjs();
                    }
                    if (deactivateOther)
                    {
                        DeactivateOtherObjs();
                    }
                    if (removeKeyObj)
                    {
                        // The key object is unparented and its grab force-released through
                        // VRTK_InteractableObject before it is deactivated.
                        other.transform.parent = null;
                        grabingScript = other.GetComponent<VRTK_InteractableObject>();
                        grabingScript.ForceReleaseGrab();
                        other.gameObject.SetActive(false);
                    }
                    if (isAudioEvent)
                    {
                        AudioEvent();
                    }
                    if (isAnimEvent)
                    {
                        AnimEvent();
                    }
                    if (isParticalEvent)
                    {
                        ParticalEvent(true);
                    }
                    if (changeMat)
                    {
                        tempMats = rend.materials;
                        tempMats[materialLayer] = mat;
                        rend.materials = tempMats;
                    }
                    if (hurtEffect)
                    {
                        // Takes the HandState from the entering key object.
                        handState = other.GetComponent<HandState>();
                        HurtEffect();
                    }
                    // With neither option set, hasPlayed stays false and every qualifying entry
                    // fires again.
                    if (playOnce || playEveryOther)
                    {
                        hasPlayed = true;
                    }
                }
            }
            // With no key objects, any entry runs the reactions under the same play-once and
            // every-other rules.
            if (keyObjs.Count == 0 && playEveryOther && hasPlayed)
            {
                StartCoroutine(ResetDelay());
            }
            if (keyObjs.Count == 0 && !hasPlayed)
            {
                if (activateOther)
                {
                    ActivateOtherObjs();
                }
                if (deactivateOther)
                {
                    DeactivateOtherObjs();
                }
                if (isAudioEvent)
                {
                    AudioEvent();
                }
                if (isAnimEvent)
                {
                    AnimEvent();
                }
                if (isParticalEvent)
                {
                    ParticalEvent(true);
                }
                if (changeMat)
                {
                    tempMats = rend.materials;
                    tempMats[materialLayer] = mat;
                    rend.materials = tempMats;
                }
                // Any collider can enter here, so only one carrying a HandState is hurt.
                if (hurtEffect && other.GetComponent<HandState>() != null)
                {
                    handState = other.GetComponent<HandState>();
                    HurtEffect();
                }
                if (playOnce || playEveryOther)
                {
                    hasPlayed = true;
                }
            }
        }
        private void AudioEvent()
        {
            sfx_AudioSource.clip = sfx_AudioClip;
            if (randomPitch)
            {
                sfx_AudioSource.pitch = Random.Range(minPitch, maxPitch);
            }
            sfx_AudioSource.Play();
        }
        public void AnimEvent()
        {
            anim.speed = animSpeed;
            anim.CrossFade(animName, 0);
        }
        public void ParticalEvent(bool toggle)
        {
            if (particles.Length > 0)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    GameObject go = particles[i];
                    if (go)
                    {
                        go.SetActive(toggle);
                    }
                }
            }
        }
        public void ActivateOtherObjs()
        {
            for (int i = 0; i < objsToActivate.Length; i++)
            {
                objsToActivate[i].SetActive(true);
            }
        }
        public void DeactivateOtherObjs()
        {
            for (int i = 0; i < objsToDeactivate.Length; i++)
            {
                objsToDeactivate[i].SetActive(false);
            }
        }
        public void HurtEffect()
        {
            handState.Hurt();
        }
        public IEnumerator ResetDelay()
        {
            // With timerLimit 2: enter, reactions play and hasPlayed is set; enter again, the
            // timer starts and nothing plays; two seconds later the next entry plays.
            yield return new WaitForSeconds(timerLimit);
            hasPlayed = false;
        }
    }
}
