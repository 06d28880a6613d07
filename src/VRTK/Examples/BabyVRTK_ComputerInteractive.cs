/*
 * Switches a computer screen, material slot 1 of rend, between glass, a loading material and a
 * disk's game camera material, driven by two snap drop zones. Each zone reports a game disk
 * through DiskIn and DiskOut, or an empty disk through EmptyDiskIn and EmptyDiskOut, with its slot
 * number, 1 for computerSnapDropZone and 2 for driveSnapDropZone. emptyIn and fullIn track what is
 * inserted. When a game disk and an empty disk are both in, the game disk's camera, toggle speed
 * and screen toggle are copied onto the empty disk and Loading runs.
 */
using UnityEngine;
using VRTK;
using System.Collections;

namespace VRTK.Examples
{
    public class BabyVRTK_ComputerInteractive : VRTK_InteractableObject
    {
        public MeshRenderer rend;
        public Material glass;
        public Material loading;
        public BabyVRTK_ComputerSnapDropZone computerSnapDropZone;
        public BabyVRTK_ComputerSnapDropZone driveSnapDropZone;
        public ComputerScreen screenToggle;
        public float screenToggleSpeed;
        public float loadTime;
        private bool tvOn;
        /// <summary>
        /// Renderer.materials returns a copy, so each change reads the array, sets slot 1 and
        /// assigns it back.
        /// </summary>
        private Material[] tempMats;
        private Camera tempCamera;
        private bool emptyIn = false;
        private bool fullIn = false;

        public void Start()
        {
            // Needs rend to have at least two materials.
            tempMats = rend.materials;
            tempMats[1] = glass;
            rend.materials = tempMats;
        }

        /// <summary>
        /// With an empty disk already in, the game disk's data is copied to the other slot's disk
        /// before loading. E.g. a game in slot 1 with an empty disk in slot 2 fills slot 2's disk.
        /// With no empty disk, the inserted game shows at once. Slot values other than 1 and 2 set
        /// nothing.
        /// </summary>
        public void DiskIn(int whichSnap)
        {
            if(emptyIn)
            {
                fullIn = true;
                if(whichSnap == 1)
                {
                    driveSnapDropZone.floppyDisk.gameCamera = computerSnapDropZone.floppyDisk.gameCamera;
                    driveSnapDropZone.floppyDisk.screenToggleSpeed = computerSnapDropZone.floppyDisk.screenToggleSpeed;
                    driveSnapDropZone.floppyDisk.screenToggle = computerSnapDropZone.floppyDisk.screenToggle;
                    StartCoroutine(Loading());
                }
                if(whichSnap == 2)
                {
                    computerSnapDropZone.floppyDisk.gameCamera = driveSnapDropZone.floppyDisk.gameCamera;
                    computerSnapDropZone.floppyDisk.screenToggleSpeed = driveSnapDropZone.floppyDisk.screenToggleSpeed;
                    computerSnapDropZone.floppyDisk.screenToggle = driveSnapDropZone.floppyDisk.screenToggle;
                    StartCoroutine(Loading());
                }
            }
            else
            {
                if (whichSnap == 1)
                {
                    tempMats = rend.materials;
                    tempMats[1] = computerSnapDropZone.diskCamera;
                    rend.materials = tempMats;
                    tvOn = true;
                    fullIn = true;
                }
                else if (whichSnap == 2)
                {
                    tempMats = rend.materials;
                    tempMats[1] = driveSnapDropZone.diskCamera;
                    rend.materials = tempMats;
                    tvOn = true;
                    fullIn = true;
                }
            }
        }

        /// <summary>
        /// Mirror of DiskIn: when a game disk is already in, its data is copied onto this newly
        /// inserted empty disk and loading starts.
        /// </summary>
        public void EmptyDiskIn(int whichSnap)
        {
            emptyIn = true;
            if(fullIn)
            {
                if (whichSnap == 1)
                {
                    computerSnapDropZone.floppyDisk.gameCamera = driveSnapDropZone.floppyDisk.gameCamera;
                    computerSnapDropZone.floppyDisk.screenToggleSpeed = driveSnapDropZone.floppyDisk.screenToggleSpeed;
                    computerSnapDropZone.floppyDisk.screenToggle = driveSnapDropZone.floppyDisk.screenToggle;
                    StartCoroutine(Loading());
                }
                if (whichSnap == 2)
                {
                    driveSnapDropZone.floppyDisk.gameCamera = computerSnapDropZone.floppyDisk.gameCamera;
                    driveSnapDropZone.floppyDisk.screenToggleSpeed = computerSnapDropZone.floppyDisk.screenToggleSpeed;
                    driveSnapDropZone.floppyDisk.screenToggle = computerSnapDropZone.floppyDisk.screenToggle;
                    StartCoroutine(Loading());
                }
            }
            
        }

        /// <summary>
        /// Resets the screen to glass whichever slot reported.
        /// </summary>
        public void DiskOut(int whichSnap)
        {
            tvOn = false;
            tempMats = rend.materials;
            tempMats[1] = glass;
            rend.materials = tempMats;
            fullIn = false;
        }

        /// <summary>
        /// Only clears emptyIn; the screen is left as it is.
        /// </summary>
        public void EmptyDiskOut(int whichSnap)
        {
            emptyIn = false;
        }

        /// <summary>
        /// Shows the loading material for loadTime seconds, then always shows the camera of slot
        /// 2's disk, which holds the game after the copy, whichever slot triggered the load.
        /// </summary>
        public IEnumerator Loading()
        {
            tempMats = rend.materials;
            tempMats[1] = loading;
            rend.materials = tempMats;

            // Removing a disk during this wait does not stop the coroutine; the game camera is
            // still applied when it resumes.
            yield return new WaitForSeconds(loadTime);

            tempMats = rend.materials;
            tempMats[1] = driveSnapDropZone.floppyDisk.gameCamera;
            rend.materials = tempMats;

        }
    }
}
