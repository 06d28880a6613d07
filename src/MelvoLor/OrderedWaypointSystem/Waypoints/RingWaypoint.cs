/*
 * Completes the waypoint when a tracked object is within activationDistance of the ring's plane
 * along the ring's local z axis, and its last-step movement lies inside the allowed entry angle.
 * Only depth through the plane is measured, so sideways reach is limited by the sphere trigger
 * alone.
 */
using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.Waypoints
{
    [RequireComponent (typeof(SphereCollider))]
    [AddComponentMenu("Ordered Waypoint System/Waypoints/Ring Waypoint")]

    public class RingWaypoint : OrderedWaypoint
    {
        #region Variables
        [Tooltip("The collider radius is 1/3 size.")]
        [SerializeField] private float size = 1f;
        #endregion

        #region Properties
        protected override Collider Collider { get { return GetComponent<SphereCollider>(); } }
        #endregion

        #region Functions
        protected override void FixedUpdate()
        {
            for (int i = 0; IsIndexInBounds(i); i++)
            {
                //Get each Transform and velocity
                if (!CheckAndRemoveNullTransform(i))
                {
                    // Removal shifts later entries down, so stepping i back makes the next pass
                    // look at the entry that moved into this slot.
                    i--;
                    continue;
                }
                Transform t = GetTransform(i);
                Vector3 velocity = GetObjectVelocity(i);

                StoreNewPosition(i, t.position);

                //Check if object crossed the plane first
                Vector3 pos = t.position - transform.position;
                // The inverse rotation turns the offset into ring space; with the ring turned 90
                // degrees about y, a world +x offset of 0.5 becomes local z 0.5.
                pos = Quaternion.Inverse(transform.rotation) * (pos);

                if(Mathf.Abs(pos.z) > activationDistance)
                {
                    continue;
                }

                if (CheckVelocity(velocity))
                {
                    // The loop keeps going after this, so each qualifying object in one step
                    // raises WaypointReached.
                    OnWaypointCompleted();
                }
            }
        }

        public override void DrawEditorGizmo()
        {
        }

        public override void OnValidateProperties()
        {
        }

        public override Vector3 GetSize()
        {
            // Only x and y follow size; depth stays 1.
            return new Vector3(size, size, 1f);
        }
        #endregion //Functions
    }
}
