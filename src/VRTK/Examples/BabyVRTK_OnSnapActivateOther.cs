using UnityEngine;

namespace VRTK.Examples
{
    using UnityEngine;
    using VRTK;

    /// <summary>
    /// Reacts only to snapObj: it hides that object's renderer and activates activeObj.
    /// </summary>
    public class BabyVRTK_OnSnapActivateOther : VRTK_SnapDropZone
    {
        public GameObject snapObj;
        public MeshRenderer snapObjRend;
        public GameObject activeObj;
        public GameObject achievment;

        //Called when an object is snapped into the drop zone.
        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
           // Other objects snap without any effect.
           if(currentSnappedObject == snapObj)
           {
                snapObjRend.enabled = false;
                activeObj.SetActive(true);
                if(achievment != null)
                {
                    achievment.SetActive(true);
                }
           }
        }

        //Called when an object is removed or unsnapped from the drop zone.
        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            // Every unsnap restores the renderer and hides activeObj, whichever object left. The
            // achievement stays active.
            base.OnObjectUnsnappedFromDropZone(e);
            snapObjRend.enabled = true;
            activeObj.SetActive(false);
        }
    }
}
