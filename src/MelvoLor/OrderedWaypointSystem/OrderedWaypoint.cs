using UnityEngine;
using System.Collections.Generic;

namespace MelvoLor.OrderedWaypointSystem
{
    /// <summary>
    /// Base for checkpoints that count a tracked object as arriving once it is within
    /// activationDistance and moving inside allowedVelocityAngle of this forward. Detection runs
    /// only between Activate and Deactivate.
    /// </summary>
    [RequireComponent (typeof(Collider))]
    public abstract class OrderedWaypoint : MonoBehaviour
    {
        #region Variables
        private bool active = false;
        [HideInInspector] public OrderedWaypointManager manager;

        [Space(2)]
        [Tooltip("This is an angle relative to this forward direction, used to define the allowed entry directions. Typical values for this variable are 90 degrees (in each direction) and 180 degrees. A value of 180 or greater will allow any entry angle.")]
        [SerializeField] protected float allowedVelocityAngle = 180f;
        [Tooltip("This is the threshold distance the valid object must cross to count as reaching the waypoint. Different Waypoint types handle this differently.")]
        [SerializeField] protected float activationDistance = 1f;

        protected Collider detectionRange;
        /// <summary>
        /// detectedObjects and oldPositions are parallel lists: index i in one always matches index
        /// i in the other, so every add and remove goes through AddDetectedObject and RemoveAt.
        /// </summary>
        private List<Transform> detectedObjects = new List<Transform>();
        private List<Vector3> oldPositions = new List<Vector3>();
        #endregion //Variables

        #region Events
        //Activated event.
        public event OrderedWaypointManager.WaypointEvent Activated;
        //Deactivated event.
        public event OrderedWaypointManager.WaypointEvent Deactivated;
        //WaypointReached event.
        public event OrderedWaypointManager.WaypointEvent WaypointReached;
        #endregion //Events

        #region Properties
        protected int NumDetections { get { return detectedObjects.Count; } }
        protected virtual Collider Collider { get { return GetComponent<Collider>(); } }
        #endregion //Properties

        #region Functions

        #region Virtual Functions
        //Virtual function used to activate the waypoint.
        public virtual void Activate(OrderedWaypointManager _man)
        {
            // Clearing both lists here drops anything detected during an earlier activation, so
            // stale entries cannot complete this one.
            active = true;
            manager = _man;
            detectedObjects.Clear();
            oldPositions.Clear();

            // The collider is looked up once and cached, and it is forced into a trigger so
            // objects pass through it rather than bouncing off.
            if (detectionRange == null)
            {
                detectionRange = Collider;
            }
            detectionRange.isTrigger = true;
            detectionRange.enabled = true;

            if (Activated != null)
            {
                Activated();
            }
        }

        //Virtual function used to deactivate the waypoint.
        public virtual void Deactivate()
        {
            active = false;
            // Deactivate assumes Activate has run at least once, because detectionRange is only
            // assigned there.
            detectionRange.enabled = false;
            detectedObjects.Clear();
            oldPositions.Clear();

            if(Deactivated != null)
            {
                Deactivated();
            }
        }

        //Virtual function called during a OnTriggerEnter.
        protected virtual void OnTriggerEnter(Collider col)
        {
            if (!active)
            {
                return;
            }

            // Only objects in the manager's valid list are tracked, and the same Transform is
            // never added twice, so overlapping trigger callbacks do not create duplicate entries.
            if(manager.validObjects.Contains(col.gameObject) && !detectedObjects.Contains(col.transform))
            {
                AddDetectedObject(col.transform);
            }
        }

        //Virtual function called during a OnTriggerExit.
        protected virtual void OnTriggerExit(Collider col)
        {
            if (!active)
            {
                return;
            }
            
            RemoveDetectedObject(col.transform);
        }

        //Virtual function called every fixed time interval.
        protected virtual void FixedUpdate()
        {
            // Bounds are re-checked on every pass because entries can be removed inside the loop.
            for (int i = 0; IsIndexInBounds(i); i++)
            {
                //Get each Transform and velocity
                if (!CheckAndRemoveNullTransform(i))
                {
                    // The removal shifted the next entry down into slot i, so stepping back once
                    // makes the loop revisit that slot instead of skipping it.
                    i--;
                    continue;
                }
                Transform t = GetTransform(i);
                // Velocity must be read before StoreNewPosition overwrites the old position.
                // Otherwise the difference is always zero.
                Vector3 velocity = GetObjectVelocity(i);

                StoreNewPosition(i, t.position);

                // Distance is measured from this waypoint's pivot. For example, with
                // activationDistance 1, an object 1.5 units away keeps being tracked but cannot
                // complete the waypoint yet.
                if ((t.position - transform.position).magnitude > activationDistance)
                {
                    continue;
                }

                if (CheckVelocity(velocity))
                {
                    OnWaypointCompleted();
                    // The loop returns after the first completion, so one FixedUpdate raises
                    // WaypointReached at most once.
                    return;
                }
            }
        }
        #endregion //End Virtual Functions
        #region Protected Functions
        //Remove a Transform from the List of detections.
        protected virtual void RemoveDetectedObject(Transform t)
        {
            int detectionIndex = detectedObjects.FindIndex((Transform match) =>
            {
                return match == t;
            }
            );
            
            // A Transform that was never tracked is ignored, so an exit that has no matching enter
            // is harmless.
            if(detectionIndex < 0)
            {
                return;
            }
            
            RemoveAt(detectionIndex);
        }

        //Add a Transform to the List of detections.
        protected virtual void AddDetectedObject(Transform t)
        {
            detectedObjects.Add(t);
            // The entry position is the first reference point, so the first velocity is measured
            // from the moment of entry.
            oldPositions.Add(t.position);
        }

        //Remove the data at a certain index.
        protected virtual void RemoveAt(int index)
        {
            detectedObjects.RemoveAt(index);
            oldPositions.RemoveAt(index);
        }

        //Accessors and such
        protected Transform GetTransform(int index)
        {
            if (index < 0 || index >= detectedObjects.Count)
            {
                return null;
            }
            return detectedObjects[index];
        }

        //Get the position of the object at this index.
        protected Vector3 GetPosition(int index)
        {
            if(index < 0 || index >= oldPositions.Count)
            {
                return Vector3.zero;
            }
            return oldPositions[index];
        }

        //Change the stored position at this index.
        protected void StoreNewPosition(int index, Vector3 pos)
        {
            oldPositions[index] = pos;
        }
        
        //Function used to see if the Transform is Null.
        //It removes the Transform and returns false if it is.
        protected bool CheckAndRemoveNullTransform(Transform t)
        {
            if(t == null)
            {
                RemoveDetectedObject(t);
                return false;
            }
            return true;
        }

        //Function used to see if the Transform is Null.
        protected bool CheckAndRemoveNullTransform(int index)
        {
            Transform t = GetTransform(index);
            if(t == null)
            {
                RemoveAt(index);
                return false;
            }
            return true;
        }

        //Returns if the index is within the Transform list.
        protected bool IsIndexInBounds(int index)
        {
            return index >= 0 && index < detectedObjects.Count;
        }

        //Function used to calculate the velocity of the Transform.
        protected Vector3 GetObjectVelocity(int index)
        {
            Transform t = GetTransform(index);
            if(t == null)
            {
                return Vector3.zero;
            }

            Vector3 oldPos = GetPosition(index);
            // This is displacement per physics step, not units per second. Only its direction is
            // used.
            return t.position - oldPos;
        }

        //Function used to see if the velocity is within the Waypoints allowed angle.
        protected bool CheckVelocity(Vector3 vel)
        {
            // Angle is in degrees, from 0 to 180. With 90, any motion with a forward component
            // passes. With 180 or more, every direction passes. A zero displacement normalizes to
            // zero, which gives an angle of 90.
            float angle = Vector3.Angle(transform.forward, vel.normalized);

            if(angle <= allowedVelocityAngle)
            {
                return true;
            }
            return false;
        }
        //Function used to Invoke Waypoint reached events and such.
        protected virtual void OnWaypointCompleted()
        {
            if(WaypointReached != null)
            {
                WaypointReached();
            }
        }
        #endregion

        #region Abstract Functions
        public abstract Vector3 GetSize();

        //Function used for editor tweaking.
        public abstract void OnValidateProperties();

        //Function used to draw the gizmos in the editor.
        public abstract void DrawEditorGizmo();
        #endregion

        #region Public Functions
        //Used in the editor with gizmos turned on.
        //This draws "onions"
        public virtual void DrawOnionSkin()
        {
            DrawEditorGizmo();
        }
        #endregion
        #endregion //End Functions
    }
}
