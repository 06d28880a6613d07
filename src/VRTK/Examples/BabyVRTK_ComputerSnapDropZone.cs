/*
 * Snap drop zone for a computer disk slot that reports disks to BabyVRTK_ComputerInteractive. On
 * snap it caches the FloppyDisk, plays the disk's screen-toggle animation if it has one, and
 * reports a game disk, one with a game camera, through DiskIn or an empty one through EmptyDiskIn,
 * tagged with whichSnap.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class BabyVRTK_ComputerSnapDropZone: VRTK_SnapDropZone
    {
        [HideInInspector]
        public FloppyDisk floppyDisk;
        [HideInInspector]
        public Material diskCamera;
        [HideInInspector]
        public GameObject diskGame;
        [HideInInspector]
        public GameObject snapObj;
        public BabyVRTK_ComputerInteractive computerInteractive;
        /// <summary>
        /// Tells the computer which slot this is: 1 or 2.
        /// </summary>
        public int whichSnap;
        private float screenToggleSpeed = 1f;

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
            // The snapped object needs a FloppyDisk component.
            snapObj = GetCurrentSnappedObject().gameObject;
            floppyDisk = snapObj.GetComponent<FloppyDisk>();
            if(floppyDisk.screenToggle != null)
            {
                screenToggleSpeed = floppyDisk.screenToggleSpeed;
                floppyDisk.screenToggle.AnimateComputerScreen(screenToggleSpeed);
            }
            if(floppyDisk.gameCamera != null)
            {
                // Stored before DiskIn, which reads diskCamera from this zone.
                diskCamera = floppyDisk.gameCamera;
                computerInteractive.DiskIn(whichSnap);
            }
            else if (floppyDisk.gameCamera == null)
            {
                computerInteractive.EmptyDiskIn(whichSnap);
            }
            
        }

        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
            // Uses diskCamera, set at snap time only for a game disk, so the game or empty
            // distinction matches what was reported on entry.
            if (diskCamera != null)
            {
                computerInteractive.DiskOut(whichSnap);
            }
            else if (diskCamera == null)
            {
                computerInteractive.EmptyDiskOut(whichSnap);
            }
            // Cleared after reporting so the next snap starts empty.
            snapObj = null;
            diskCamera = null;
        }
    }
}
