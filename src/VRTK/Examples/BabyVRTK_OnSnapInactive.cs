using UnityEngine;

namespace VRTK.Examples
{
    using UnityEngine;
    using VRTK;

    public class BabyVRTK_OnSnapInactive : VRTK_SnapDropZone
    {
        public SkinnedMeshRenderer inactiveObj;
        GameObject snapObj;
        VRTK_InteractableObject interactableObject;
        Color highlightColor;

        //Called when an object is snapped into the drop zone.
        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            
            base.OnObjectSnappedToDropZone(e);
            // The snapped object must carry VRTK_InteractableObject.
            snapObj = GetCurrentSnappedObject().gameObject;
            interactableObject = snapObj.GetComponent<VRTK_InteractableObject>();
            highlightColor = interactableObject.touchHighlightColor;
            // A zero colour makes the touch highlight invisible while the object sits in the zone.
            interactableObject.touchHighlightColor.a = 0;
            interactableObject.touchHighlightColor.b = 0;
            interactableObject.touchHighlightColor.g = 0;
            interactableObject.touchHighlightColor.r = 0;
            inactiveObj.enabled = false;

        }

        //Called when an object is removed or unsnapped from the drop zone.
        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
            // Needs interactableObject from an earlier snap; gives back the highlight colour it had
            // before the snap.
            interactableObject.touchHighlightColor = highlightColor;
            inactiveObj.enabled = true;

            snapObj = null;
            interactableObject = null;
            
        }
    }
}
