/*
 * Relays each of the manager's seven events to a UnityEvent set up in the inspector, so scene
 * objects can respond to the sequence without code. Each handler only invokes its event; the base
 * module handles subscribing and unsubscribing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules
{
    [AddComponentMenu("Ordered Waypoint System/Manager Modules/Waypoint Unity Events")]
    /// <summary>
    /// A simple module to fire the UnityEvents in each section.
    /// </summary>
    public class OrderedWaypointManagerModuleUnityEvents : OrderedWaypointManagerModule
    {
        /// <summary>
        /// Unity's serializer fills these fields, so invoking an event that has no listeners
        /// assigned does nothing.
        /// </summary>
        [SerializeField]
        private UnityEvent Started;

        [SerializeField]
        private UnityEvent WaypointReached;

        [SerializeField]
        private UnityEvent WaypointStarted;

        [SerializeField]
        private UnityEvent Succeeded;

        [SerializeField]
        private UnityEvent Failed;

        [SerializeField]
        private UnityEvent Reset;

        [SerializeField]
        private UnityEvent Ended;

        protected override void OnSequenceStart()
        {
            Started.Invoke();
        }

        protected override void OnWaypointReached()
        {
            WaypointReached.Invoke();
        }

        protected override void OnWaypointStarted()
        {
            WaypointStarted.Invoke();
        }

        protected override void OnSuccess()
        {
            Succeeded.Invoke();
        }

        protected override void OnFailure()
        {
            Failed.Invoke();
        }

        /// <summary>
        /// When the manager ends with a reset, Reset fires after Ended and before any restart.
        /// </summary>
        protected override void OnSequenceReset()
        {
            Reset.Invoke();
        }

        protected override void OnSequenceEnd()
        {
            Ended.Invoke();
        }
    }
}
