using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules.Timers
{
    /// <summary>
    /// Base for timers. The countdown coroutine runs from sequence start until the sequence ends or
    /// this module is disabled.
    /// </summary>
    public abstract class OrderedWaypointBaseTimeLimit : OrderedWaypointManagerModule
    {
        [SerializeField]
        protected float timeLimit;
        protected float timer;
        [SerializeField]
        protected OrderedWaypointBaseTimerVisual visual;

        /// <summary>
        /// The timer run by this class. This Function will be run as a coroutine by the manager. You can override this to make your own timer, but you may not need to.
        /// </summary>
        protected abstract IEnumerator TimeLimit();

        protected override void OnSequenceStart()
        {
            StartCoroutine(TimeLimit());
        }

        /// <summary>
        /// Stops every coroutine on this component, not only the timer.
        /// </summary>
        protected override void OnSequenceEnd()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Stops the timer and unsubscribes from the manager's events.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            OnSequenceEnd();
        }
    }
}
