/*
 * Freezes the Animation component on one named clip at a given time, so each SetTime call scrubs
 * it to a fixed pose.
 */
using UnityEngine;

namespace MelvoLor.Utilities.Animations
{
    public class AnimationFrameSetter : MonoBehaviour
    {
        public                 Animation animationTimeline;
        [SerializeField] private string  clipName = string.Empty;

        public void SetTime(float time)
        {
            animationTimeline[clipName].speed = 0f;
            animationTimeline[clipName].time  = time;
            animationTimeline.Play(clipName);
        }
    }
}
