/*
 * A drop zone that plays an animator state and an optional sound on snap and on unsnap. It hides
 * related renderers while something is snapped and turns a second object off. Start caches the
 * names of the two animation clips. CrossFade uses those names as state names, so each clip needs
 * an animator state with the same name. Start reads both clips, so both must be assigned.
 */
using System;
using UnityEngine;

namespace VRTK.Examples
{
    using UnityEngine;
    using VRTK;

    public class BabyVRTK_OnSnapAnim : VRTK_SnapDropZone
    {
        public Animator anim;
        public AnimationClip animClip;
        public AnimationClip unSnapAnimClip;

        public float minPitch;
        public float maxPitch;

        public AudioClip OnSnapClip;
        public AudioClip UnSnapClip;
        public AudioSource audioSource;

        public GameObject snapObj;
        public MeshRenderer snapObjRend;
        public MeshRenderer otherSnapObjRend;
        public GameObject otherSnap;

        /// <summary>
        /// Filled in Start from the clip names; empty until then.
        /// </summary>
        string unSnapanimClipString = string.Empty;
        string animClipString = string.Empty;

        public void Start()
        {
            unSnapanimClipString = unSnapAnimClip.name;
            animClipString = animClip.name;
        }

        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
            // snapObj only gates hiding the renderers; it is not compared with the snapped object,
            // so any snap hides them.
            if(snapObj != null)
            {
                if(snapObjRend){
                    snapObjRend.enabled = false;
                }
                if(otherSnapObjRend){
                    otherSnapObjRend.enabled = false;
                }
            }

            if(otherSnap)
            {
                otherSnap.SetActive(false);
            }

            // Plays the snap state by the name cached in Start.
            anim.CrossFade(animClipString, 0);

            if(OnSnapClip != null){
                audioSource.clip = OnSnapClip;
                // The float Random.Range includes both ends; the fields have no defaults here, so
                // both at 0 sets the pitch to 0.
                audioSource.pitch = UnityEngine.Random.Range(minPitch,maxPitch);
                audioSource.Play();
            }
        }

        //Called when an object is removed or unsnapped from the drop zone.
        public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectUnsnappedFromDropZone(e);

            if(otherSnap)
            {
                otherSnap.SetActive(true);
            }

            // Checks the clip reference but plays the name cached in Start.
            if(unSnapAnimClip != null){
                anim.CrossFade(unSnapanimClipString, 0);
            }

            if(snapObj != null && snapObjRend != null)
            {
                snapObjRend.enabled = true;
            }

            // The other renderer is shown again whether or not snapObj is set, unlike the hiding
            // on snap.
            if(otherSnapObjRend != null)
            {
                otherSnapObjRend.enabled = true;
            }

            if(UnSnapClip != null){
                audioSource.clip = UnSnapClip;
                audioSource.pitch = UnityEngine.Random.Range(minPitch,maxPitch);
                audioSource.Play();
            }

        }
    }
}
