/*
 * On snapping an object that has a SplineFollower, turns its auto follow on and sets its percent
 * to 0, then at once runs the unsnap handler with the same event arguments. With snapOnTrigger, a
 * follower that is not auto-following and passes ValidSnapObject is snapped as soon as it enters
 * the trigger.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class SplineSnapDrop : VRTK_SnapDropZone
    {
        [Tooltip("Object snaps to spline when it collides with trigger area")]
        public bool snapOnTrigger;

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
            Dreamteck.Splines.SplineFollower followerScript = e.snappedObject.GetComponent<Dreamteck.Splines.SplineFollower>();
            if(followerScript != null)
            {
                followerScript.SetAutoFollow(true);
                followerScript.SetPercent(0d, false);
            }
            OnObjectUnsnappedFromDropZone(e);
        }

        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
        }

        void OnTriggerEnter(Collider other)
        {
            Dreamteck.Splines.SplineFollower otherFollower = other.gameObject.GetComponent<Dreamteck.Splines.SplineFollower>();
            if(otherFollower != null && !otherFollower.autoFollow && snapOnTrigger && ValidSnapObject(other.gameObject, false, true) != null)
            {
                OnObjectSnappedToDropZone(SetSnapDropZoneEvent(other.gameObject));
            }
        }
    }
}
