/*
 * Breaks an object when a collision's relative speed reaches breakForce. It advances an optional
 * counter toward an achievement, shows particles and chunk rigidbodies and pushes them outward,
 * and plays a pitched break sound. The intact object is hidden by making its collider a trigger,
 * its renderer invisible and its rigidbody kinematic, and grabbing is disabled. If resetable, a
 * coroutine waits coolDown seconds, hides the particles, moves the object to resetPoint and
 * restores the intact parent.
 */
namespace VRTK.Examples
{
    using UnityEngine;
    using System.Collections;

    public class Breakables : MonoBehaviour
    {
        public GameObject achievment;
        public Counter counter;

        public Rigidbody[] brokenChunks;
        public GameObject[] particles;

        public GameObject parentBroke;
        public MeshRenderer parentBrokeRend;
        public Rigidbody parentBrokeRb;

        public float collisionForce;
        public float breakForce = 3;
        public float shatterForce = 5;
        public float coolDown = 1;
        public bool resetable;

        public Transform resetPoint;

        public AudioClip breakClip;
        public AudioSource audioSource;
        public float minPitch = 0.8f;
        public float maxPitch = 1.2f;

        public VRTK_InteractableObject grabingScript;

        private void OnCollisionEnter(Collision collision)
        {
            // Relative speed is the impact measure: with breakForce 3, hitting at 4 m/s shatters
            // and hitting at 2 m/s does not.
            collisionForce = collision.relativeVelocity.magnitude;

            //Shattering
            if (collisionForce >= breakForce)
            {
                collisionForce = 0;
                Shatter(shatterForce);
            }
        }

        void Shatter(float force)
        {
            if (counter != null)
            {
                // With a counter, the achievement appears only when this break brings the count to
                // exactly 5; without a counter, any break shows it.
                counter.intCounter++;
                if (counter.intCounter == 5 && achievment != null)
                {
                    achievment.SetActive(true);
                }
            }
            else if (achievment != null)
            {
                achievment.SetActive(true);
            }

            if (particles.Length > 0)
            {
                //Turn on partiles
                for (int i = 0; i < particles.Length; i++)
                {
                    particles[i].gameObject.SetActive(true);
                }
            }

            if (brokenChunks.Length > 0)
            {
                //Apply force to peices
                for (int i = 0; i < brokenChunks.Length; i++)
                {
                    gameObject.transform.parent = null;
                    brokenChunks[i].gameObject.SetActive(true);
                    // Each chunk gets an upward push of half shatterForce plus an explosion of
                    // force from this object's position with radius 1. With shatterForce 5 that is
                    // an up force of 2.5 and an explosion of 5.
                    brokenChunks[i].AddForce(Vector3.up * shatterForce / 2);
                    brokenChunks[i].AddExplosionForce(force, transform.position, 1);
                }
            }

            //Breaking sound effect
            if (audioSource != null)
            {
                audioSource.clip = breakClip;
                audioSource.pitch = Random.Range(minPitch, maxPitch);
                audioSource.Play();
            }
            
            //Invisible and no collider and turn off grabbable
            grabingScript.touchHighlightColor = Color.black;
            grabingScript.touchHighlightColor.a = 0;
            grabingScript.isGrabbable = false;
            grabingScript.enabled = false;
            // The collider becomes a trigger instead of being removed, so the reset can turn it
            // back into a solid collider.
            parentBroke.GetComponent<Collider>().isTrigger = true;
            parentBrokeRend.enabled = false;
            parentBrokeRb.useGravity = false;
            parentBrokeRb.isKinematic = true;


            if (resetable)
            {
                StartReset();
            }
        }

        private void StartReset()
        {
            StartCoroutine(WaitDelay());
        }
        private IEnumerator WaitDelay()
        {
            yield return new WaitForSeconds(coolDown);

            if (particles.Length > 0)
            {
                //Turn off paritcles after coolDown time
                for (int i = 0; i < particles.Length; i++)
                {
                    particles[i].gameObject.SetActive(false);
                }
            }

            //Reset position
            gameObject.transform.position = resetPoint.position;

            //Reset to appear again 
            grabingScript.touchHighlightColor.a = 255;
            grabingScript.touchHighlightColor.b = 0.922f;
            grabingScript.touchHighlightColor.g = .922f;
            grabingScript.touchHighlightColor.r = .922f;
            // This restores grabbing, collider, renderer and physics, mirroring the hiding in
            // Shatter step for step, so the object can break again.
            grabingScript.isGrabbable = true;
            grabingScript.enabled = true;
            parentBroke.GetComponent<Collider>().isTrigger = false;
            parentBrokeRend.enabled = true;
            parentBrokeRb.useGravity = true;
            parentBrokeRb.isKinematic = false;
        }
    }
}
