/*
 * A drop zone for game cartridges. On snap, it activates the cartridge's game hierarchy, records
 * its camera material and tells the linked interactable to start the game. On unsnap, it reverses
 * this: it deactivates that hierarchy, stops the game and clears the object and material fields.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class BabyVRTK_NotariGameSnapDropZone : VRTK_SnapDropZone
    {
        public BabyVRTK_NotariGameInteractive videoGameInteractive;

        [HideInInspector]
        public NotariCartridge notariCartridge;
        [HideInInspector]
        public Material cartrigeCamera;
        [HideInInspector]
        public GameObject cartrigeGame;
        [HideInInspector]
        public GameObject snapObj;

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
            // enable cartrige game
            snapObj = GetCurrentSnappedObject().gameObject;
            notariCartridge = snapObj.GetComponent<NotariCartridge>();
            // The cartridge's game objects are switched on before the TV is told to play.
            notariCartridge.gameParent.SetActive(true);
            cartrigeCamera = notariCartridge.gameCamera;
            videoGameInteractive.CartageIn();
        }

        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
            // disable cartrige game
            notariCartridge.gameParent.SetActive(false);
            videoGameInteractive.CartageOut();
            snapObj = null;
            cartrigeCamera = null;
        }
    }
}
