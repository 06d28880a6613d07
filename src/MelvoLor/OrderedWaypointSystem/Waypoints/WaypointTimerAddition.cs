/*
 * Holds one public timerAddition value, which defaults to 5.
 */
using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.Waypoints
{
    public class WaypointTimerAddition : MonoBehaviour
    {
        //Variables
        public float timerAddition = 5f;
    }
}
