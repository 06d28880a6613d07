/*
 * When the chosen manager event fires, stops whatever the assigned source is playing, then plays
 * the clip with a fixed volume and a random pitch between minPitch and maxPitch.
 */
using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules
{
    [AddComponentMenu("Ordered Waypoint System/Manager Modules/ Play Sound")]
    /// <summary>
    /// A simple module to play a sound.
    /// </summary>
    public class OrderedWaypointPlaySound : OrderedWaypointManagerFunction
    {
        [SerializeField]
        private AudioClip clip;

        [SerializeField]
        private AudioSource source;

        [SerializeField]
        private float minPitch=1, maxPitch=1, volume=1;

        public override void Function()
        {
            source.Stop();
            source.clip = clip;
            source.pitch = Random.Range(minPitch, maxPitch);
            source.volume = volume;
            source.Play();
        }
    }
}
