/*
 * Drives a VCR. TapeInsert, which BabyVRTK_VCRSnapDropZone calls when a tape snaps in, marks a
 * tape as present and plays the insert sound and animation. TapeInsertDone starts TV playback.
 * Using the VCR while a tape is in stops playback, plays the eject sound and animation, and makes
 * the snapped tape grabbable again.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
    public class BabyVRTK_VCRInteractive : VRTK_InteractableObject
    {	
		public Animator anim;
		
		public MeshRenderer animTapeMesh;
		public AudioClip insertClip;
		public AudioSource audioSource;
		public BabyVRTK_VCRSnapDropZone snapDropZone;
		public TVManager tvManager;
		[HideInInspector]
		public bool tapeIn;
		public float 	minPitch = 1f,
						maxPitch = 1f;

        public override void StartUsing(VRTK_InteractUse usingObject)
        {
            base.StartUsing(usingObject);
			if(tapeIn){
				tapeIn = false;
				PlayAudio();
				tvManager.StopPlayingTape();		
				anim.CrossFade("Furniture_VCR_Eject", 0);
				snapDropZone.interactableObject.isGrabbable = true;
			}      
        }
		public void TapeInsert()
    	{
			tapeIn = true;
			PlayAudio();
			anim.CrossFade("Furniture_VCR_Insert", 0);
			
    	}
		public void TapeInsertDone()
		{
			tvManager.PlayTape();
			
		}		
		private void PlayAudio()
    	{
            if(insertClip != null){
				audioSource.clip = insertClip;							
				audioSource.pitch = Random.Range(minPitch, maxPitch);
				audioSource.Play();
			}		
    	}
	}
}
