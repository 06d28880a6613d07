/*
 * Base class for displays that a time-limit module updates every frame with the remaining seconds.
 */
using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules.Timers
{
    public abstract class OrderedWaypointBaseTimerVisual : MonoBehaviour
    {
        public abstract void UpdateVisual(float value);
    }
}
