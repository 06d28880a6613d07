using System;
using System.Collections; 
using UnityEngine;

namespace VRTK.Examples
{
    /// <summary>
    /// Blaster that fires darts from a fixed pool of rigidbodies in round-robin order.
    /// </summary>
    public class BabyVRTK_NerfGun : BabyVRTK_InteractiveObject
    {
        public Animator anim;
        // Speed of the bullet
        public float bulletSpeed = 1000;

        public Transform launchPoint;

        public Rigidbody[] bullet;

        int _bulletCount = 0;

        public AudioClip fireClip; // play this clip when bullet fired

        public float coolDown; // cool down between shoots

        private bool _canShoot; // switch to allow/deny to shoot the bullet
        private bool _firstGrab = true;


        private VRTK_ControllerReference controllerReference;


        public override void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            base.Grabbed(currentGrabbingObject);
            // when object grabbed - set the flag to true
            _canShoot = true;
            // Kept for haptics and cleared on release, so pulses happen only while held.
            controllerReference = VRTK_ControllerReference.GetControllerReference(currentGrabbingObject.controllerEvents.gameObject);
        }

        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            base.Ungrabbed(previousGrabbingObject);
            // when object released - set the flag to false
            _canShoot = false;
            controllerReference = null;
            _firstGrab = true;
        }

        public override void StartUsing(VRTK_InteractUse usingObject)
        {
            base.StartUsing(usingObject);
            // The first use after each grab fires nothing. Ungrabbed resets this, so it applies
            // again after every regrab.
            if(_firstGrab)
            {
                _firstGrab = false;
            }
            //if player allowed to shoot
            else if (_canShoot)
            {
                // _canShoot stays false until ShootDelay finishes. Even a coolDown of 0 blocks the
                // rest of that frame.
                FireBullet();
                // do not allow to shoot without delay
                _canShoot = false;
                //start cool down delay
                StartCoroutine(ShootDelay());
            }
        }

        void FireBullet()
        {
            if (anim != null)
            {
                anim.CrossFade("NerfFireAnim", 0);
            }
            if (VRTK_ControllerReference.IsValid(controllerReference) && IsGrabbed())
            {
                VRTK_ControllerHaptics.TriggerHapticPulse(controllerReference, 3, 0.1f, 0.01f);
            }

            // Reuses the next pooled dart. Its velocities are zeroed and it is deactivated before
            // moving, so it restarts from rest at launchPoint. bullet must be non-empty.
            bullet[_bulletCount].velocity = Vector3.zero;
            bullet[_bulletCount].angularVelocity = Vector3.zero;
            bullet[_bulletCount].gameObject.SetActive(false);
            bullet[_bulletCount].transform.position = launchPoint.position;
            bullet[_bulletCount].transform.rotation = launchPoint.rotation;
            bullet[_bulletCount].gameObject.SetActive(true);
            // add acceleration to the bullet
            bullet[_bulletCount].AddForce((launchPoint.forward) * bulletSpeed);
            _bulletCount++;
            // With 4 darts the fifth shot takes dart 0 again, even if it is still flying.
            if (_bulletCount == bullet.Length)
            {
                _bulletCount = 0;
            }

            if (fireClip != null)
            {
                PlayFireAudio();
            }
        }

        // method to create coold down effect
        public IEnumerator ShootDelay()
        {
            yield return new WaitForSeconds(coolDown);
            // allow to shoot after cool down delay
            _canShoot = true;
        }

        /// <summary>
        /// Shares audioSource with grab audio, so firing cuts off any grab clip.
        /// </summary>
        void PlayFireAudio()
        {
            audioSource.clip = fireClip;
            audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            audioSource.Play();
        }
    }
}
