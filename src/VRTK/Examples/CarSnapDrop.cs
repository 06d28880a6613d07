/*
 * Extends a VRTK snap drop zone. Snapping an object can show up to three achievements, each tied
 * to one specific object. It also starts the object along a spline if it has a follower, and swaps
 * the visible child on the truck front. It then immediately runs the unsnap handler for the same
 * event.
 */
using UnityEngine;
using Dreamteck.Splines;

namespace VRTK.Examples
{
    public class CarSnapDrop : VRTK_SnapDropZone
    {
        public GameObject achivementObj1;
        public GameObject achievment1;
        public GameObject achivementObj2;
        public GameObject achievment2;
        public GameObject achivementObj3;
        public GameObject achievment3;

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);

            GameObject checkObj = e.snappedObject;

            //Checks for achievments
            if(achievment1 != null && checkObj == achivementObj1)
            {
                achievment1.SetActive(true);
            }
            if (achievment2 != null && checkObj == achivementObj2)
            {
                achievment2.SetActive(true);
            }
            if (achievment3 != null && checkObj == achivementObj3)
            {
                achievment3.SetActive(true);
            }

            //Start follower
            SplineFollower follower = checkObj.GetComponent<SplineFollower>();
            if (follower != null)
            { 
                follower.autoFollow = true;
                // Restarts the follower at the start of the spline (percent 0) and passes the
                // snapped object to the spline computer's AddFollower.
                follower.SetPercent(0, false);
                follower.computer.AddFollower(checkObj);
            }

            //Swap the first child for the second on the truck front
            if (checkObj.name.Equals("Prop_Toy_TruckFront") && checkObj.transform.childCount > 1)
            {
                checkObj.transform.GetChild(0).gameObject.SetActive(false);
                checkObj.transform.GetChild(1).gameObject.SetActive(true);
            }


            // The base unsnap handling runs with the same event data directly after every snap.
            OnObjectUnsnappedFromDropZone(e);
        }
        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
        }

        public void NotifyEnd(GameObject c)
        {
        }
    }
}
