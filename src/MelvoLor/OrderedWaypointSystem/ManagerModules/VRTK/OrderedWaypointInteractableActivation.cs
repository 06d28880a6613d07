/*
 * Starts the manager's sequence when any listed VRTK interactable is grabbed or used. The grab
 * group and the use group are independent, and each can optionally end and reset the sequence
 * first, so that an interaction restarts from the first waypoint even during a run. Subscriptions
 * to the interactables' events are added after the base module's subscriptions in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using System;
using VRTK;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules.VRTK
{
    [AddComponentMenu("Ordered Waypoint System/Manager Modules/VRTK/ Interactable Activation")]
    /// <summary>
    /// Pass me a list of VRTK Interactables and I'll let you know when they're grabbed or used.
    /// </summary>
    public class OrderedWaypointInteractableActivation : OrderedWaypointManagerModule
    {
        [Tooltip("When interactables defined here are grabbed, the Waypoint Sequesnce will be reset if desired and then started.")]
        [SerializeField]
        private InteractableActivator activeOnGrab;

        [Tooltip("When interactables defined here are used, the Waypoint Sequesnce will be reset if desired and then started.")]
        [SerializeField]
        private InteractableActivator activeOnUse;

        protected override void OnEnable()
        {
            base.OnEnable();
            // A null or empty array simply skips binding; every element must be non-null, because
            // the loop dereferences each one.
            if (activeOnGrab.interactables != null && activeOnGrab.interactables.Length > 0)
            {
                for (int i = 0; i < activeOnGrab.interactables.Length; i++)
                {
                    activeOnGrab.interactables[i].InteractableObjectGrabbed += OnGrabbed;
                }
            }
            if (activeOnUse.interactables != null && activeOnUse.interactables.Length > 0)
            {
                for (int i = 0; i < activeOnUse.interactables.Length; i++)
                {
                    activeOnUse.interactables[i].InteractableObjectUsed += OnUsed;
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (activeOnGrab.interactables != null && activeOnGrab.interactables.Length > 0)
            {
                for (int i = 0; i < activeOnGrab.interactables.Length; i++)
                {
                    activeOnGrab.interactables[i].InteractableObjectGrabbed -= OnGrabbed;
                }
            }
            if (activeOnUse.interactables != null && activeOnUse.interactables.Length > 0)
            {
                for (int i = 0; i < activeOnUse.interactables.Length; i++)
                {
                    activeOnUse.interactables[i].InteractableObjectUsed -= OnUsed;
                }
            }
        }

        /// <summary>
        /// Without forceReset, a grab during a running sequence has no effect, because
        /// StartWaypointSequence returns while the sequence is active. With forceReset,
        /// EndSequence(true, false) first deactivates the current waypoint, raises SequenceEnded if
        /// a run was in progress, and raises SequenceReset, so the start then begins at the first
        /// waypoint.
        /// </summary>
        private void OnGrabbed(object sender, InteractableObjectEventArgs e)
        {
            if (activeOnGrab.forceReset)
            {
                manager.EndSequence(true, false);
            }
            manager.StartWaypointSequence();
        }

        /// <summary>
        /// Follows the same flow as OnGrabbed, but uses the use group's settings.
        /// </summary>
        private void OnUsed(object sender, InteractableObjectEventArgs e)
        {
            if (activeOnUse.forceReset)
            {
                manager.EndSequence(true, false);
            }
            manager.StartWaypointSequence();
        }

        /// <summary>
        /// Marked serializable so the inspector shows the array and the flag as a nested group.
        /// </summary>
        [Serializable]
        public class InteractableActivator
        {
            public VRTK_InteractableObject[] interactables;
            public bool forceReset;
        }
    }
}
