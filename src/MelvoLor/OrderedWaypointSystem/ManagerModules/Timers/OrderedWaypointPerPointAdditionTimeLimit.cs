using UnityEngine;
using MelvoLor.OrderedWaypointSystem.Waypoints;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules.Timers
{
    [AddComponentMenu("Ordered Waypoint System/Manager Modules/Timers/Per Point Addition Time Limit")]
    /// <summary>
    /// A module to create a time limit to get from point to point, with the amount of time to progress to the next point balancing negatively/positively to extend or shrink total time limit.
    /// </summary>
    public class OrderedWaypointPerPointAdditionTimeLimit : OrderedWaypointTimeLimit
    {
        [SerializeField]
        private float defaultAddition=5;

        /// <summary>
        /// Reaching a waypoint subtracts its WaypointTimerAddition value, or defaultAddition, from
        /// the elapsed timer. Example: timer 12, addition 5 gives timer 7, so 5 more seconds
        /// remain. A negative addition shortens the remaining time.
        /// </summary>
        protected override void OnWaypointReached()
        {
            var _timerAddition = manager.CurrentWaypoint.gameObject.GetComponent<WaypointTimerAddition>();
            float _addition = defaultAddition;
            if (_timerAddition != null)
            {
                _addition = _timerAddition.timerAddition;
            }

            timer -= _addition;
        }
    }
}
