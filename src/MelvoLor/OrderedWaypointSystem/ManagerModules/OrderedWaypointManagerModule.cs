/*
 * Base class for components that react to an OrderedWaypointManager's events. OnEnable resolves
 * the manager from the serialized field, then from this object, then from its children, and
 * subscribes one virtual handler to each manager event. OnDisable removes the same handlers.
 * Subclasses override only the handlers they need and must call the base OnEnable and OnDisable so
 * that subscriptions stay paired.
 */
using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules
{
    /// <summary>
    /// Base module for creating modules that work with the OrderedWaypointManager.
    /// </summary>
    public abstract class OrderedWaypointManagerModule : MonoBehaviour
    {
        /// <summary>
        /// The Ordered Waypoint Manager this module will interface with.
        /// </summary>
        [SerializeField]
        protected OrderedWaypointManager manager;

        protected virtual void OnEnable()
        {
            if (manager == null)
            {
                manager = GetComponent<OrderedWaypointManager>();
                if (manager == null)
                {
                    manager = GetComponentInChildren<OrderedWaypointManager>();
                    if (manager == null)
                    {
                        Debug.LogError("Could not find suitable OrderedWaypointManager on " + gameObject.name + ". Please assign in editor. This component will now self-destruct.");
                        // Destroy takes effect at the end of the frame, so the return is what
                        // keeps the subscriptions below from dereferencing null.
                        Destroy(this);
                        return;
                    }
                }
            }

            // One handler per event, seven in all; the removals in OnDisable must mirror this list
            // exactly.
            manager.SequenceStarted += OnSequenceStart;
            manager.SequenceEnded += OnSequenceEnd;
            manager.SequenceReset += OnSequenceReset;
            manager.Success += OnSuccess;
            manager.Failure += OnFailure;
            manager.WaypointReached += OnWaypointReached;
            manager.WaypointStarted += OnWaypointStarted;
        }

        protected virtual void OnDisable()
        {
            // Covers the self-destruct case, in which nothing was subscribed.
            if (manager == null)
            {
                return;
            }

            manager.SequenceStarted -= OnSequenceStart;
            manager.SequenceEnded -= OnSequenceEnd;
            manager.SequenceReset -= OnSequenceReset;
            manager.Success -= OnSuccess;
            manager.Failure -= OnFailure;
            manager.WaypointReached -= OnWaypointReached;
            manager.WaypointStarted -= OnWaypointStarted;
        }

        /// <summary>
        /// Empty defaults, so a subclass does not have to override every event.
        /// </summary>
        protected virtual void OnSequenceStart()
        {
        }

        protected virtual void OnSequenceEnd()
        {
        }

        protected virtual void OnSequenceReset()
        {
        }

        protected virtual void OnWaypointReached()
        {
        }

        protected virtual void OnSuccess()
        {
        }

        protected virtual void OnFailure()
        {
        }

        protected virtual void OnWaypointStarted()
        {
        }
    }
}
