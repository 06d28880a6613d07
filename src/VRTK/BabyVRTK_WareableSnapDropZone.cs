/*
 * Extends a snap drop zone for wearable items. When an object snaps in, the zone switches on the
 * matching achievement object, ejects the paired zone's item if the designated object arrived,
 * plays a clip for the audio object, zeroes the touch highlight and tells each IEquippable in the
 * item it was equipped. Unsnapping stops the audio, restores the highlight, clears the stored item
 * and calls OnUnequipped.
 */
using MelvoLor.Interactables.Equipment;
using UnityEngine;
namespace VRTK
{
    public class BabyVRTK_WareableSnapDropZone : VRTK_SnapDropZone
    {
        public BabyVRTK_WareableSnapDropZone otherSnap;
        public GameObject forceUnsapOther;
        public GameObject achivementObj1;
        public GameObject achievment1;
        public GameObject achivementObj2;
        public GameObject achievment2;
        public GameObject achivementObj3;
        public GameObject achievment3;
        public AudioSource sfx_AudioSource;
        public AudioClip sfx_AudioClip;
        public GameObject audioObject;
        VRTK_InteractableObject interactableObject;
        GameObject snapObj;

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
            // snapObj keeps the snapped item so that the paired zone can tell whether this zone is
            // occupied.
            snapObj = this.GetCurrentSnappedObject().gameObject;
            if (snapObj == achivementObj1)
            {
                achievment1.SetActive(true);
            }

            if(snapObj == achivementObj2)
            {
                achievment2.SetActive(true);
            }

            if(snapObj == achivementObj3)
            {
                achievment3.SetActive(true);
            }

            // Only the forceUnsapOther object ejects otherSnap's item, and an empty paired zone is
            // left alone.
            if (snapObj == forceUnsapOther && otherSnap.snapObj != null)
            {
                otherSnap.ForceUnsnap();
            }

            if (snapObj == audioObject && sfx_AudioSource != null)
            {
                sfx_AudioSource.clip = sfx_AudioClip;
                sfx_AudioSource.Play();
            }

            // The snapped object must carry a VRTK_InteractableObject. All four channels are
            // zeroed, so its touch highlight becomes transparent black while it is worn.
            interactableObject = snapObj.GetComponent<VRTK_InteractableObject>();
            interactableObject.touchHighlightColor.a = 0f;
            interactableObject.touchHighlightColor.b = 0f;
            interactableObject.touchHighlightColor.g = 0f;
            interactableObject.touchHighlightColor.r = 0;

            // GetComponentsInChildren includes the snapped object itself as well as its children.
            var equippables = e.snappedObject.GetComponentsInChildren<IEquippable>();
            foreach (var equippable in equippables)
                equippable.OnEquipped();
        }

        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
            if(sfx_AudioSource != null)
            {
                sfx_AudioSource.Stop();
            }

            if(interactableObject != null)
            {
                // Runs only when a snap stored the component, and sets the colour back on the same
                // component that was zeroed.
                interactableObject.touchHighlightColor.b = 0.922f;
                interactableObject.touchHighlightColor.g = 0.922f;
                interactableObject.touchHighlightColor.r = 0.922f;
                interactableObject.touchHighlightColor.a = 255f;
            }

            snapObj = null;
            interactableObject = null;

            //CUSTOM SNAP CODE
            {
                var equippables = e.snappedObject.GetComponentsInChildren<IEquippable>();
                foreach (var equippable in equippables)
                    equippable.OnUnequipped();
            }
        }
    }
}
