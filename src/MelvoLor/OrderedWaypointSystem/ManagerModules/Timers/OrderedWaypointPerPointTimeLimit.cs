using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules.Timers
{
    [AddComponentMenu("Ordered Waypoint System/Manager Modules/Timers/Per Point Time Limit")]
    /// <summary>
    /// A module to create a time limit to get from point to point.
    /// </summary>
    public class OrderedWaypointPerPointTimeLimit : OrderedWaypointTimeLimit
    {
        /// <summary>
        /// Sets the elapsed time to zero each time a new waypoint becomes current, so timeLimit
        /// applies to each leg separately.
        /// </summary>
        protected override void OnWaypointStarted()
        {
            base.OnWaypointStarted();
            timer = 0;
        }
    }
}
