/*
 * Pauses the Animator at its current frame while the object is held and lets it run at normal
 * speed again on release.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
	public class BabyVRTK_StopAnimOnGrab : VRTK_InteractableObject
	{	
		public string animLoopName = string.Empty;

		public Animator anim;

		public AudioSource sfx_loopAudioSource;
		
		public AudioClip sfx_loopAudioClip;

		public override void Grabbed(VRTK_InteractGrab previousGrabbingObject)
		{
			base.Grabbed(previousGrabbingObject);
			anim.speed = 0;
		}
		public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject)
		{
			base.Ungrabbed(previousGrabbingObject);
			anim.speed = 1f;
		}
	
	}
}
