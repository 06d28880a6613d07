/*
 * Using the object cross-fades its Animator straight to the animName state. SpinArrow forwards the
 * call to rotateOnAxis.SpinNow.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
	public class BabyVRTK_SeeAndSayManager : VRTK_InteractableObject
	{
		public string animName = string.Empty;
		
		public RotateOnAxis rotateOnAxis;
			
		public Animator anim;

		private Rigidbody arrowRB;

		public override void StartUsing(VRTK_InteractUse usingObject)
		{
		    base.StartUsing(usingObject);
			anim.CrossFade(animName, 0);
		}

		public void SpinArrow(){
			rotateOnAxis.SpinNow();
		}

	}
}
