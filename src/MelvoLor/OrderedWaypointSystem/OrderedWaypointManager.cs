/*
 * Runs an ordered sequence of OrderedWaypoint components. Each waypoint is activated in turn, and
 * when it raises its WaypointReached event the manager deactivates it and moves on to the next.
 * The step index, the active and succeeded flags and the current waypoint form the shared state,
 * changed through StartWaypointSequence, NextWaypoint, EndSequence and the success and failure
 * calls, with events notifying modules at each stage. Optional current and next visuals are moved,
 * rotated and scaled to match their waypoints. Reaching the end raises Success and resets the
 * sequence, then restarts it if loop is set.
 */
using UnityEngine;
using System.Collections.Generic;
using MelvoLor.OrderedWaypointSystem.Waypoints;
using MelvoLor.Utilities.Editor;

namespace MelvoLor.OrderedWaypointSystem
{
    [AddComponentMenu("Ordered Waypoint System/Waypoint Manager")]
    ///<summary>Contains a sequence of Waypoints in an ordered list </summary>
    ///<remarks>A child of this object. please add a <see cref="OrderedWaypoint"/> as a child to specify the start points to get to the desired area.</remarks>
    public class OrderedWaypointManager : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Collected with GetComponentsInChildren in OnEnable, so it includes this object and its
        /// children in hierarchy order, which is the order the waypoints are visited.
        /// </summary>
        OrderedWaypoint[] waypoints;
        [Tooltip("This is a list of all objects that contain colliders that can activate the waypoints in this sequence.")]
        public List<GameObject> validObjects;

        [Tooltip("If this is true, the sequecne will be started when the manager is enabled.")]
        [SerializeField]
        private bool activeOnEnable;

        [Tooltip("If this is true, the waypoint system will auto reset and start again when the last waypoint is reached, rather than stopping the sequence.")]
        public bool loop = false;

        /// <summary>
        /// active is true from StartWaypointSequence until EndSequence; succeeded is set by
        /// SuccessState and cleared on start or on failure.
        /// </summary>
        bool active, succeeded;

        [Tooltip("This visual object will be placed at the transform of the current waypoint in the sequence." +
                 "If that object has a WaypointBase Component, it will be told to check if the base should be shown after moving it.")]
        [SerializeField]
        private GameObject currentWaypointVisual;

        [Tooltip("This visual object will be placed at the transform of the next waypoint in the sequence, or the first waypoint if the sequence loops." +
                 "If that object has a WaypointBase Component, it will be told to check if the base should be shown after moving it.")]
        [SerializeField]
        private GameObject nextWaypointVisual;

        /// <summary>
        /// The visuals' original local scales, recorded in Awake only when a visual has no
        /// WaypointVisualTransform; they act as per-axis multipliers of the waypoint's size.
        /// </summary>
        private Vector3 currentWaypointVisualScale, nextWaypointVisualScale;

        private WaypointVisualTransform currentVisualTransform, nextVisualTransform;

        private IWaypointVisualBase currentBase, nextBase;

        OrderedWaypoint _currentWaypoint;

        /// <summary>
        /// Index of the current waypoint, where -1 means not started; reaching waypoints.Length
        /// means the run is complete.
        /// </summary>
        int step=-1;

        #endregion Variables

        #region Events
        public delegate void WaypointEvent();

        public event WaypointEvent SequenceStarted,
                                   WaypointReached,
                                   WaypointStarted,
                                   SequenceEnded,
                                   Success,
                                   Failure,
                                   SequenceReset;

        public OrderedWaypoint CurrentWaypoint
        {
            get
            {
                return _currentWaypoint;
            }

            private set
            {
                _currentWaypoint = value;
            }
        }

        public bool Succeeded
        {
            get
            {
                return succeeded;
            }

            private set
            {
                succeeded = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return active;
            }

            private set
            {
                active = value;
            }
        }

        /// <summary>
        /// Awake runs before OnEnable, so the cached components and scales are ready before
        /// activeOnEnable can start the sequence.
        /// </summary>
        private void Awake()
        {
            if (currentWaypointVisual != null)
            {
                currentVisualTransform = currentWaypointVisual.GetComponent<WaypointVisualTransform>();
                if (currentVisualTransform == null)
                {
                    currentWaypointVisualScale = currentWaypointVisual.transform.localScale;
                }
                currentBase = currentWaypointVisual.GetComponent<IWaypointVisualBase>();
            }

            if (nextWaypointVisual != null)
            {
                nextVisualTransform = nextWaypointVisual.GetComponent<WaypointVisualTransform>();
                if (nextVisualTransform == null)
                {
                    nextWaypointVisualScale = nextWaypointVisual.transform.localScale;
                }
                nextBase = nextWaypointVisual.GetComponent<IWaypointVisualBase>();
            }
        }

        void OnEnable()
        {
            active = false;
            succeeded = false;
            step = -1;

            waypoints = GetComponentsInChildren<OrderedWaypoint>();
            if (waypoints == null || waypoints.Length == 0)
            {
                // Invalid child count. Don't activate. 
                Debug.LogError("No child waypoints found, please add some. This invalid manager will be destroyed.");
                // Destroy takes effect later, so the return keeps the rest of OnEnable, including
                // a possible start, from running with no waypoints.
                Destroy(this);
                return;
            }

            if (currentWaypointVisual == null)
            {
                Debug.LogWarning("no current waypoint visual assigned on " + gameObject.name);
            }
            else
            {
                currentWaypointVisual.SetActive(false);
            }
            if (nextWaypointVisual == null)
            {
                Debug.LogWarning("no next waypoint visual assigned on " + gameObject.name);
            }
            else
            {
                nextWaypointVisual.SetActive(false);
            }

            if (activeOnEnable)
            {
                StartWaypointSequence();
            }
        }

        /// <summary>
        /// EndSequence(false, false) leaves step unchanged and does not raise SequenceReset;
        /// OnEnable later sets step back to -1 directly.
        /// </summary>
        void OnDisable()
        {
            // Ends a running sequence, so its current waypoint no longer advances a disabled manager.
            EndSequence(false, false);

            if (currentWaypointVisual != null && currentWaypointVisual.activeInHierarchy)
            {
                currentWaypointVisual.SetActive(false);
            }
            if (nextWaypointVisual != null && nextWaypointVisual.activeInHierarchy)
            {
                nextWaypointVisual.SetActive(false);
            }
        }
        #endregion

        #region Main Methods

        /// <summary>
        /// Starts the waypoint sequence. If the sequence is at its end, it will be reset before starting.
        /// </summary>
        public void StartWaypointSequence()
        {
            // A second start while running is ignored, so a running sequence cannot be restarted
            // without calling EndSequence first.
            if (active)
            { return; }
            // Guards against starting with step already past the last waypoint, for example from a
            // SequenceEnded handler, which runs before EndSequence resets step.
            if (step >= waypoints.Length)
            {
                Debug.LogWarning("Attempted to start the waypoint system, but the waypoint system is at the end of " +
                    "the sequence. You must reset before continuing. The waypoint system will now be auto reset, please check if " +
                    "this is the intention.");
                ResetWaypoints();
            }
            succeeded = false;
            active = true;

            // NextWaypoint runs first, so subscribers receive WaypointStarted for the first
            // waypoint before SequenceStarted.
            NextWaypoint();

            if (SequenceStarted != null)
            {
                SequenceStarted();
            }
        }

        /// <summary>
        /// Serves both as the first step called from StartWaypointSequence and as the handler for
        /// the current waypoint's WaypointReached event. On the first call CurrentWaypoint is null,
        /// so WaypointReached is not raised.
        /// </summary>
        void NextWaypoint()
        {
            if (CurrentWaypoint != null)
            {
                if (WaypointReached != null)
                {
                    WaypointReached();
                }
                // Unsubscribing before moving on stops a finished waypoint from advancing the
                // sequence again.
                CurrentWaypoint.WaypointReached -= NextWaypoint;
                CurrentWaypoint.Deactivate();
                CurrentWaypoint = null;
            }

            // With three waypoints, step goes 0, 1, 2, and the call after the third waypoint is
            // reached makes it 3, which ends the run.
            step++;
            if (step >= waypoints.Length)
            {
                // SuccessState ends the sequence with a reset and, when loop is true, restarts it
                // at once, so a looping run begins again at waypoint 0.
                SuccessState(loop);
                // The return is needed even when looping, because the restart has already placed
                // the first waypoint and its visuals.
                return;
            }

            CurrentWaypoint = waypoints[step];
            CurrentWaypoint.WaypointReached += NextWaypoint;
            // Subscribing before Activate means that a reached event raised from inside Activate
            // still advances the sequence.
            CurrentWaypoint.Activate(this);

            if (currentWaypointVisual != null)
            {
                currentWaypointVisual.SetActive(true);
                currentWaypointVisual.transform.position = CurrentWaypoint.transform.position;
                // Without a WaypointVisualTransform the visual is sized directly: a waypoint size
                // of (2, 1, 1) and a stored scale of (0.5, 0.5, 0.5) give a local scale of (1,
                // 0.5, 0.5).
                if (currentVisualTransform == null)
                {
                    currentWaypointVisual.transform.rotation = CurrentWaypoint.transform.rotation;
                    var size = CurrentWaypoint.GetSize();
                    currentWaypointVisual.transform.localScale = new Vector3(size.x * currentWaypointVisualScale.x,
                                                                             size.y * currentWaypointVisualScale.y,
                                                                             size.z * currentWaypointVisualScale.z);
                }
                else
                {
                    currentVisualTransform.SetRotation(CurrentWaypoint.transform.rotation);
                    currentVisualTransform.SetSize(CurrentWaypoint.GetSize());
                }

                if (currentBase != null)
                {
                    currentBase.CheckBase();
                }
            }

            // The next index is step + 1, wrapping to 0 only when looping; with three waypoints at
            // step 2 it becomes 0 if loop is true, otherwise it stays 3 and the next visual is
            // hidden.
            int _nextWaypoint = step + 1;
            if (_nextWaypoint >= waypoints.Length && loop == false)
            { 
                if (nextWaypointVisual != null)
                {
                    nextWaypointVisual.SetActive(false);
                }
            }
            else if (_nextWaypoint >= waypoints.Length && loop == true)
            {
                _nextWaypoint = 0;
            }

            if (nextWaypointVisual != null && _nextWaypoint < waypoints.Length)
            {
                var nextWaypoint = waypoints[_nextWaypoint];
                nextWaypointVisual.SetActive(true);
                nextWaypointVisual.transform.position = nextWaypoint.transform.position;
                if (nextVisualTransform == null)
                {
                    nextWaypointVisual.transform.rotation = nextWaypoint.transform.rotation;
                    var size = nextWaypoint.GetSize();
                    nextWaypointVisual.transform.localScale = new Vector3(size.x * nextWaypointVisualScale.x,
                                                                             size.y * nextWaypointVisualScale.y,
                                                                             size.z * nextWaypointVisualScale.z);
                }
                else
                {
                    nextVisualTransform.SetRotation(nextWaypoint.transform.rotation);
                    nextVisualTransform.SetSize(nextWaypoint.GetSize());
                }

                if (nextBase != null)
                {
                    nextBase.CheckBase();
                }
            }

            if (WaypointStarted != null)
            {
                WaypointStarted();
            }
        }

        void ResetWaypoints()
        {
            step = -1;
        }

        /// <summary>
        /// Call this to force the system to call its failure methods.
        /// </summary>
        public void FailState(bool startAgain)
        {
            // Failure is raised before EndSequence, so handlers still see the sequence as active
            // and the current waypoint as set.
            succeeded = false;
            if (Failure != null)
            {
                Failure();
            }
            EndSequence(true, startAgain);
        }

        /// <summary>
        /// Call this to force the system to call its success methods.
        /// </summary>
        public void SuccessState(bool startAgain)
        {
            // Success is raised while the sequence is still active; EndSequence then always
            // resets, and NextWaypoint passes loop as startAgain.
            succeeded = true;
            if (Success != null)
            {
                Success();
            }
            EndSequence(true, startAgain);
        }

        /// <summary>
        /// Stops the sequence, resetting the waypoints if requested.
        /// </summary>
        public void EndSequence(bool reset, bool startAgain)
        {
            // startAgain is honoured only together with reset; otherwise it is ignored after this
            // warning.
            if (!reset && startAgain)
            {
                Debug.LogWarning("The sequence is being started again immediately without resetting first. Was this intended?" + 
                    " startAgain will be ignored. If this was intended please call StartWaypointSequence() explicitly after calling EndSequence() and ignore this message.");
            }

            // Captured before active is cleared, so SequenceEnded fires only if a run was in
            // progress; ending an idle manager still resets and raises SequenceReset.
            bool _sendSequenceEndMessage = active;

            active = false;

            if (currentWaypointVisual != null)
            {
                currentWaypointVisual.SetActive(false);
            }

            if (nextWaypointVisual != null)
            {
                nextWaypointVisual.SetActive(false);
            }

            if (CurrentWaypoint != null)
            {
                CurrentWaypoint.WaypointReached -= NextWaypoint;
                CurrentWaypoint.Deactivate();
                CurrentWaypoint = null;
            }

            if (SequenceEnded != null && _sendSequenceEndMessage)
            {
                SequenceEnded();
            }

            // On a full end the order is SequenceEnded, then SequenceReset, then a fresh start if
            // one was requested.
            if (reset)
            {
                ResetWaypoints();

                if (SequenceReset != null)
                {
                    SequenceReset();
                }

                // The restart comes after the reset, so StartWaypointSequence begins at step 0
                // without its end-of-sequence warning.
                if (startAgain)
                {
                    StartWaypointSequence();
                }
            }
        }

        #endregion
    }
}
