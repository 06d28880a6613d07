/*
 * Runs a handheld game device whose screen, material slot 0 of rend, shows an off material until a
 * cartridge is in, then the cartridge's camera material. A camera snap briefly shows a flash
 * material instead. The cartridge snap drop zone calls CartageIn and CartageOut, and Update keeps
 * the screen on the cartridge material and times the flash.
 */
using VRTK;
using UnityEngine;

namespace VRTK.Examples
{
    public class BabyVRTK_GameDudeInteractive: VRTK_InteractableObject
    {
        public BabyVRTK_GameDudeSnapDropZone gameDudeSnapDropZone;
        public GameDudeController controllerScript;
        public MeshRenderer rend;
        public Material gameDudeOffMat;
        public Material flashMat;
        /// <summary>
        /// Filled in Start and reused, so Start must run before CartageIn or CartageOut.
        /// </summary>
        private Material[] tempMats;
        public AudioSource audioSource;
        [Tooltip("This sound plays when all monsters have been found")]
        public AudioClip sfx_fanfare;
        [Tooltip("This sound plays when the camera flash plays")]
        public AudioClip sfx_cameraSnap;
        private bool gameDudeOn;
        private bool playFlash;
        private float flashTimer;

        private void Start()
        {
            tempMats = rend.materials;
            tempMats[0] = gameDudeOffMat;
            rend.materials = tempMats;
            controllerScript = gameObject.GetComponent<GameDudeController>();
        }

        protected override void Update()
        {
            base.Update();
            // Contains is used because an instanced material's name gets a suffix added; this puts
            // the cartridge screen back if the off material is showing while on.
            if (gameDudeOn && rend.material.name.Contains(gameDudeOffMat.name))
            {
                rend.material = gameDudeSnapDropZone.cartrigeCamera;
            }
            // The flash only runs while a cartridge is in; it shows flashMat until the timer runs
            // out, then restores the cartridge material.
            if (gameDudeOn && playFlash)
            {
                flashTimer -= Time.deltaTime;
                rend.material = flashMat;
                if (flashTimer <= 0)
                {
                    rend.material = gameDudeSnapDropZone.cartrigeCamera;
                    playFlash = false;
                }
            }
        }

        public void CartageIn()
        {
            tempMats[0] = gameDudeSnapDropZone.cartrigeCamera;
            rend.materials = tempMats;
            gameDudeOn = true;
        }

        public void CartageOut()
        {
            tempMats[0] = gameDudeOffMat;
            rend.materials = tempMats;
            gameDudeOn = false;
        }

        public void PlayCameraFlash()
        {
            playFlash = true;
            // Flash lasts 0.3 seconds; a new call restarts the timer.
            flashTimer = 0.3f;
            if(sfx_cameraSnap != null)
            {
                audioSource.clip = sfx_cameraSnap;
                audioSource.Play();
            }
        }

        public void PlayFanfareSound()
        {
            if(sfx_fanfare != null)
            {
                audioSource.clip = sfx_fanfare;
                audioSource.Play();
            }  
        }
    }
}
