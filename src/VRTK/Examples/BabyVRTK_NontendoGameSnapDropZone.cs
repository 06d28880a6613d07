/*
 * A drop zone for game cartridges. On snap, it records the snapped object, its cartridge component
 * and that cartridge's camera material, then tells the linked interactable to start the game. On
 * unsnap, it stops the game and clears the object and material fields.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class BabyVRTK_NontendoGameSnapDropZone : VRTK_SnapDropZone
    {
        public BabyVRTK_NontendoGameInteractive videoGameInteractive;

        [HideInInspector]
        public NontendoCartridge nontendoCartridge;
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
            // The snapped object needs a NontendoCartridge component, because the next line reads
            // from the result without a check.
            nontendoCartridge = snapObj.GetComponent<NontendoCartridge>();
            cartrigeCamera = nontendoCartridge.gameCamera;
            videoGameInteractive.CartageIn();
        }

        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
            // disable cartrige game
            videoGameInteractive.CartageOut();
            // nontendoCartridge keeps pointing at the last cartridge after unsnap.
            snapObj = null;
            cartrigeCamera = null;
        }
    }
}
