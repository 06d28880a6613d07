/*
 * A drop zone that accepts only the configured turn-in block. When the block snaps, the original
 * block's renderer and physics are switched off, a sound plays, and the block becomes a trigger
 * that can't be grabbed and has no parent. An animation object then turns on and the block counter
 * goes up by one. Any other object is pushed back out with ForceUnsnap.
 */
using UnityEngine;

namespace VRTK.Examples
{
    using UnityEngine;
    using VRTK;

    public class BabyVRTK_OnSnapBlockTurnIn : VRTK_SnapDropZone
    {
        public GameObject turnInBlock;
        public GameObject animObj;
        public BlockBoxManager blockCounter;

        public float animSpeed;
        public AudioSource sfxSource;
        public AudioClip sfxClip;
        
        public MeshRenderer orgBlockRend;
        public Rigidbody orgBlockRB;

        //Called when an object is snapped into the drop zone.
        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            base.OnObjectSnappedToDropZone(e);
           if(currentSnappedObject == turnInBlock)
           {
                orgBlockRend.enabled = false;
                // Turning off gravity and making the body kinematic stops physics from moving the
                // hidden original.
                orgBlockRB.useGravity = false;
                orgBlockRB.isKinematic = true;

                sfxSource.clip = sfxClip;

                sfxSource.Play();

                 // With a trigger collider and isGrabbable off, the block can no longer be
                 // grabbed.
                 turnInBlock.GetComponent<Collider>().isTrigger = true;
                 turnInBlock.GetComponent<VRTK_InteractableObject>().isGrabbable = false;
                 turnInBlock.transform.parent = null;

                animObj.SetActive(true);
                blockCounter.blocksCollected++;
           }
           else{
               ForceUnsnap();
           }
        }
    }
}
