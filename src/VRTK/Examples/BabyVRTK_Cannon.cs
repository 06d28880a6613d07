/*
 * Turns a snap drop zone into a timed launcher. Snapping an object stores its rigidbody, plays the
 * load sound and starts a timer in Update, and unsnapping before the shot cancels it. When the
 * timer reaches timerLimit, AddForce plays the fire sound and shows objsToActivate for 1.5
 * seconds. It then makes the body non-kinematic, pushes it along the cannon's forward by
 * forcePower, and clears the loaded state.
 */
using UnityEngine;
using System.Collections;

namespace VRTK.Examples
{

    public class BabyVRTK_Cannon : VRTK_SnapDropZone
    {
        public float forcePower;
        public AudioClip loadClip;
        public AudioClip fireClip;
        public AudioSource audioSource;
        public float timerLimit = 2f;
        public float minPitch = 1f;
        public float maxPitch = 1f;
        private Rigidbody rb;
        public GameObject[] objsToActivate;
        private bool isItemInCannon = false;
        private float timer;

        void Update()
        {
            if(isItemInCannon == true)
            {
                timer += Time.deltaTime;
                // With timerLimit 2, the shot fires on the first frame whose accumulated time
                // reaches 2 seconds.
                if(timer >= timerLimit)
                {
                    AddForce(transform.forward, 100);
                }
            } else
            {
                // Reset whenever the cannon is empty, so each loaded item waits the full
                // timerLimit.
                timer = 0f;
            }
            
        }

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);

            rb = currentSnappedObject.GetComponent<Rigidbody>();

            if (loadClip != null)
            {
                PlayLoadAudio();
            }

            isItemInCannon = true;
        }

        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
            // An item taken out before the shot is not fired.
            isItemInCannon = false;
        }

        public void AddForce(Vector3 pos, float speed)
        {
            if(fireClip != null)
            {
                PlayFireAudio();
            }

            if(objsToActivate != null)
            {
                ActivateOtherObjs();
            }

            rb.isKinematic = false;
            // Direction and size come from transform.forward and forcePower.
            rb.AddForce(transform.forward * forcePower);
            timer = 0f;
            rb = null;
            isItemInCannon = false;
        }

        void PlayFireAudio()
        {
            audioSource.clip = fireClip;
            // Pitch is random between minPitch and maxPitch; with both at 1, it does not vary.
            audioSource.pitch = Random.Range(minPitch, maxPitch);
            audioSource.Play();
        }

        void PlayLoadAudio()
        {
            audioSource.clip = loadClip;
            audioSource.pitch = Random.Range(minPitch, maxPitch);
            audioSource.Play();
        }

        public void ActivateOtherObjs()
        {
            for (int i = 0; i < objsToActivate.Length; i++)
            {
                objsToActivate[i].SetActive(true);
            }

            // Turn off after a few seconds using this coroutine.
            StartCoroutine(OtherReset());
            
        }
        
        /// <summary>
        /// Each firing starts its own reset, which hides every object 1.5 seconds after that shot.
        /// </summary>
        public IEnumerator OtherReset()
        {
            yield return new WaitForSeconds(1.5f);
            for (int i = 0; i < objsToActivate.Length; i++)
            {
                objsToActivate[i].SetActive(false);
            }            
        }
    }
}
