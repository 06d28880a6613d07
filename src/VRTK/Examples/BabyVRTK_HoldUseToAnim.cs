/*
 * Plays a looping animation and audio while the object is used. Once use has added up to more than
 * loopTime seconds, it switches to the finish animation and toggles toggleFinish. StopUsing only
 * pauses, so time adds up across separate holds. Using again after finishing resets the cycle.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
    public class BabyVRTK_HoldUseToAnim: VRTK_InteractableObject
    {
        public Animator anim;
        public AudioSource sfx_loopAudio;
        public string animLoopName = string.Empty;
        public string animFinishName = string.Empty;

        public GameObject toggleFinish;
        /// <summary>
        /// Grows only while looping and is not reset by StopUsing: three 4-second holds with
        /// loopTime 10 finish during the third.
        /// </summary>
        private float elapsedLoopTime;
        public float loopTime = 10f;

        //Whether this is being used and the loop is playing
        private bool isLooping;

        //Whether the loop has been played for the required amount of time
        private bool isFinished;

        public override void StartUsing(VRTK_InteractUse usingObject)
        {
            base.StartUsing(usingObject);
            //If already finished, reset and play again
            if (isFinished)
            {
                isFinished = false;
                anim.speed = 0f;
                elapsedLoopTime = 0f;

                // Stop makes the next Play start the audio from the beginning; after a plain
                // Pause, Play resumes it.
                sfx_loopAudio.Stop();
                if (toggleFinish != null)
                    toggleFinish.SetActive(!(toggleFinish.activeSelf));
            }

            anim.CrossFade(animLoopName, 0);
            isLooping = true;
            anim.speed = 1f;
            sfx_loopAudio.Play();
        }
        public override void StopUsing(VRTK_InteractUse usingObject)
        {
            base.StopUsing(usingObject);

            isLooping = false;
            // After finishing the animator keeps running, so the finish animation plays out.
            if(!isFinished)
                anim.speed = 0f;
            sfx_loopAudio.Pause();
        }
        
        protected override void Update()
        {
            if (isLooping)
            {
                elapsedLoopTime += Time.deltaTime;
                // The isFinished check makes the finish fire once per cycle, even though elapsed
                // time keeps growing while looping.
                if (elapsedLoopTime > loopTime && !isFinished)
                {
                    isFinished = true;
                    anim.CrossFade(animFinishName, 0f);

                    if (toggleFinish != null)
                        toggleFinish.SetActive(!(toggleFinish.activeSelf));
                }
            }

        }
    }
}
