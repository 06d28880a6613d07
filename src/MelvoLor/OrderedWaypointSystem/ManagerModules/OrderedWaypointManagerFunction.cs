/*
 * Base class for modules that run a single abstract Function when one manager event, chosen in the
 * inspector, fires. OnEnable first lets the base module find the manager and subscribe its
 * handlers, then adds Function to the event that matches managerEvent. OnDisable removes the base
 * subscriptions and then removes Function using the same managerEvent value. managerEvent must
 * therefore not change while the component is enabled, or the removal would target a different
 * event than the one Function was added to.
 */
using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules
{
    /// <summary>
    /// A little module that performs a function when the waypoint sequence manager <see cref="ManagerEventType"/> referenced occurs.
    /// </summary>
    public abstract class OrderedWaypointManagerFunction : OrderedWaypointManagerModule
    {
        [SerializeField]
        private ManagerEventType managerEvent;

        /// <summary>
        /// Each value maps to exactly one manager event; SequenceReset has no entry, so Function
        /// cannot be bound to a reset.
        /// </summary>
        public enum ManagerEventType
        {
            Start,
            End,
            Fail,
            Success,
            WaypointReached,
            WaypointStarted
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            BindMethodToManagerEventByType(managerEvent);
        }

        /// <summary>
        /// Called when the referenced manager event occurs.
        /// </summary>
        public abstract void Function();

        protected override void OnDisable()
        {
            base.OnDisable();

            UnbindMethodByManagerEventType(managerEvent);
        }

        /// <summary>
        /// Adds Function once per enable; because each OnEnable is paired with an OnDisable, the
        /// matching removal stops it from being bound twice.
        /// </summary>
        void BindMethodToManagerEventByType(ManagerEventType _type)
        {
            switch (_type)
            {
                case ManagerEventType.Start:
                    manager.SequenceStarted += Function;
                    break;

                case ManagerEventType.End:
                    manager.SequenceEnded += Function;
                    break;

                case ManagerEventType.Fail:
                    manager.Failure += Function;
                    break;

                case ManagerEventType.Success:
                    manager.Success += Function;
                    break;

                case ManagerEventType.WaypointReached:
                    manager.WaypointReached += Function;
                    break;

                case ManagerEventType.WaypointStarted:
                    manager.WaypointStarted += Function;
                    break;

                // Only reached if managerEvent holds a value outside the enum, for example an
                // integer cast to it.
                default:
                    Debug.LogError("Attempting to bind to unhandled type.");
                    break;
            }
        }

        void UnbindMethodByManagerEventType(ManagerEventType _type)
        {
            // Base OnDisable has already skipped its own removals when manager is null; returning
            // here avoids dereferencing a missing manager.
            if (manager == null)
            {
                return;
            }

            // Unlike binding, an unknown value falls through here without any log.
            switch (_type)
            {
                case ManagerEventType.Start:
                    manager.SequenceStarted -= Function;
                    break;

                case ManagerEventType.End:
                    manager.SequenceEnded -= Function;
                    break;

                case ManagerEventType.Fail:
                    manager.Failure -= Function;
                    break;

                case ManagerEventType.Success:
                    manager.Success -= Function;
                    break;

                case ManagerEventType.WaypointReached:
                    manager.WaypointReached -= Function;
                    break;

                case ManagerEventType.WaypointStarted:
                    manager.WaypointStarted -= Function;
                    break;
            }
        }
    }
}
