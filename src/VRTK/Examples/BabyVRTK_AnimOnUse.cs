/*
 * Makes an interactable that reacts to its first use only. It cuts straight to animName, plays
 * audioClip when set, activates every object in activateOther, and can switch itself from usable
 * to grabbable. Grabbing hands a kinematic body over to physics with gravity, and releasing
 * detaches the object from its parent.
 */
using UnityEngine;

namespace VRTK.Examples
{

    public class BabyVRTK_AnimOnUse : VRTK_InteractableObject
    {
        public Animator anim;
        public string animName = string.Empty;
        public AudioSource audioSource;
        public AudioClip audioClip;
        public GameObject[] activateOther;
        public bool grabbableAfterUse;
        public Rigidbody rb;
        private bool alreadyUsed = false;

        public override void StartUsing(VRTK_InteractUse usingObject)
        {
            base.StartUsing(usingObject);

            if (alreadyUsed == false)
            {
                // A fade time of 0 switches to the state at once.
                anim.CrossFade(animName, 0);

                if (audioClip != null)
                {
                    audioSource.clip = audioClip;
                    audioSource.Play();
                }

                for (int i = 0; i < activateOther.Length; i++)
                {
                    activateOther[i].gameObject.SetActive(true);
                }

                // Later uses still run the base StartUsing but skip all of this.
                alreadyUsed = true;

                if ( grabbableAfterUse == true)
                {
                    isGrabbable = true;
                    isUsable = false;
                }
            }
        }

        public override void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            base.Grabbed(currentGrabbingObject);
            if (rb.isKinematic == true)
            {
                rb.isKinematic = false;
                rb.useGravity = true;
            }
        }

        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            base.Ungrabbed(previousGrabbingObject);
            gameObject.transform.parent = null;
        }
    }
}
