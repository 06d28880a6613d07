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

        //Called when an object is snapped into the drop zone.
        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            
            base.OnObjectSnappedToDropZone(e);
            // The snapped object must carry VRTK_InteractableObject.
            snapObj = GetCurrentSnappedObject().gameObject;
            interactableObject = snapObj.GetComponent<VRTK_InteractableObject>();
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
            // Needs interactableObject from an earlier snap. Color channels are floats in the 0 to
            // 1 range, so 0.922 is a light grey.
            interactableObject.touchHighlightColor.b = 0.922f;
            interactableObject.touchHighlightColor.g = 0.922f;
            interactableObject.touchHighlightColor.r = 0.922f;
            interactableObject.touchHighlightColor.a = 255;
            inactiveObj.enabled = true;

            snapObj = null;
            interactableObject = null;
            
        }
    }
}
