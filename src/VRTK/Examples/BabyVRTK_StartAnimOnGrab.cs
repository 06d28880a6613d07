/*
 * While the object is held, the Animator plays the animLoopName state at normal speed, and a loop
 * clip plays if one is assigned. On release the animation freezes at its current frame and the
 * audio pauses rather than stopping.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
	public class BabyVRTK_StartAnimOnGrab : VRTK_InteractableObject
	{
		public string animLoopName = string.Empty;

		public Animator anim;
		
		public AudioSource sfx_loopAudioSource;
		public AudioClip sfx_loopAudioClip;

		public override void Grabbed(VRTK_InteractGrab previousGrabbingObject)
		{
		    base.Grabbed(previousGrabbingObject);
			anim.CrossFade(animLoopName, 0);
			anim.speed = 1f;
			if(sfx_loopAudioClip != null){
				sfx_loopAudioSource.clip = sfx_loopAudioClip;
				sfx_loopAudioSource.Play();		
			}
		}
	
		public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject)
		{
			base.Ungrabbed(previousGrabbingObject);
			anim.speed = 0f;
			if(sfx_loopAudioSource != null){
				sfx_loopAudioSource.Pause();		
			}
		}	
	}
}
