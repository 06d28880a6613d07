/*
 * Snap drop zone for the device's cartridge slot. Awake gathers the colliders under a root object,
 * minus snapColliders, into parentColliders. On snap the cartridge's colliders become triggers,
 * its rigidbody goes kinematic without gravity, its game starts and its camera material goes to
 * the device through CartageIn. Unsnap reverses these steps and calls CartageOut.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VRTK.Examples
{
    public class BabyVRTK_GameDudeSnapDropZone: VRTK_SnapDropZone
    {
        [HideInInspector]
        public GameDudeCartridge gameDudeCartridge;
        [HideInInspector]
        public Material cartrigeCamera;
        [HideInInspector]
        public GameObject cartrigeGame;
        [HideInInspector]
        public GameObject snapObj;
        public BabyVRTK_GameDudeInteractive videoGameInteractive;
        [SerializeField]
        private UnityEngine.GameObject root;
        [SerializeField]
        private UnityEngine.Collider[] snapColliders;
        private List<UnityEngine.Collider> parentColliders = new List<UnityEngine.Collider>();

        protected override void Awake()
        {
            base.Awake();

            // A serialized root wins; otherwise the parent is used, or this object when there is
            // none.
            if (root == null)
            {
                if (transform.parent != null)
                {
                    root = transform.parent.gameObject;
                }
                if (root == null)
                {
                    root = gameObject;
                }
            }

            parentColliders.AddRange(root.GetComponentsInChildren<UnityEngine.Collider>());

            // Remove drops only the first match, and entries not found under root change nothing.
            foreach (var collider in snapColliders)
            {
                parentColliders.Remove(collider);
            }
        }

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
            snapObj = GetCurrentSnappedObject().gameObject;
            gameDudeCartridge = snapObj.GetComponent<GameDudeCartridge>();
            Collider[] cartColliders = gameDudeCartridge.gameObject.GetComponentsInChildren<Collider>();
            // Triggers keep the seated cartridge from colliding physically with the device.
            foreach(Collider col in cartColliders)
            {
                col.isTrigger = true;
            }
            gameDudeCartridge.StartGame(videoGameInteractive);
            gameDudeCartridge.rb.isKinematic = true;
            gameDudeCartridge.rb.useGravity = false;
            // Set before CartageIn, which reads cartrigeCamera from this zone.
            cartrigeCamera = gameDudeCartridge.gameCamera;
            videoGameInteractive.CartageIn();
        }

        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);
            // gameDudeCartridge is kept from the last snap; CartageOut and the clears run even
            // when it is null.
            if(gameDudeCartridge != null)
            {
                gameDudeCartridge.EndGame();
                gameDudeCartridge.rb.isKinematic = false;
                gameDudeCartridge.rb.useGravity = true;
                Collider[] cartColliders = gameDudeCartridge.gameObject.GetComponentsInChildren<Collider>();
                foreach (Collider col in cartColliders)
                {
                    col.isTrigger = false;
                }
            }
            videoGameInteractive.CartageOut();
            snapObj = null;
            cartrigeCamera = null;
        }
    }
}
