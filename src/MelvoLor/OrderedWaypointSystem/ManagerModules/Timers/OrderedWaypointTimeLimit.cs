using UnityEngine;
using System.Collections;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules.Timers
{
    [AddComponentMenu("Ordered Waypoint System/Manager Modules/Timers/ Basic Time Limit")]
    /// <summary>
    /// A module to add a basic time limit to a waypoint sequence.
    /// </summary>
    public class OrderedWaypointTimeLimit : OrderedWaypointBaseTimeLimit
    {
        // Start our timer
        protected override IEnumerator TimeLimit()
        {
            // timer counts elapsed seconds up toward timeLimit. The visual is passed the remaining
            // time.
            timer = 0;

            while (gameObject != null && timer < timeLimit)
            {
                timer += Time.deltaTime;

                // Update our timer visual if we have one
                if (visual != null)
                {
                    visual.UpdateVisual(timeLimit - timer);
                }
                yield return null;
            }

            // Reached only when time runs out. Failure restarts the sequence when the manager
            // loops.
            manager.FailState(manager.loop);
        }
    }
}
