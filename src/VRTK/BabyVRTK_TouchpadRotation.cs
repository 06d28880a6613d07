/*
 * Handles touchpad presses on either controller, which arrive through eventsLeft and eventsRight
 * while the component is enabled. A press reads the touchpad position from controllLeft or
 * controllRight and passes a 90 degree turn of rotateObject to the inherited RotateAroundPlayer.
 * All four controller fields and rotateObject must therefore be assigned.
 */
namespace VRTK
{
	using UnityEngine;
	using VRTK.Examples;

	public class BabyVRTK_TouchpadRotation : VRTK_RotateObjectControlAction
	{
	    public Transform rotateObject;
	    public VRTK_ControllerEvents controllLeft;
	    public VRTK_ControllerEvents controllRight;


	    public VRTK_ControllerEvents eventsLeft;
		public VRTK_ControllerEvents eventsRight;
		protected override void OnEnable()
		{
		    base.OnEnable();

			eventsLeft.TouchpadPressed += DoTouchpadClickedLeft;

			eventsRight.TouchpadPressed += DoTouchpadClickedRight;

		}

		protected override void OnDisable()
		{
		    base.OnDisable();

			eventsLeft.TouchpadPressed -= DoTouchpadClickedLeft;
			
			eventsRight.TouchpadPressed -= DoTouchpadClickedRight;
		}

	    private void DoTouchpadClickedLeft(object sender, ControllerInteractionEventArgs e)
	    {
	        DoClickButtonLeft();
	    }
        private void DoTouchpadClickedRight(object sender, ControllerInteractionEventArgs e)
	    {
	        DoClickButtonRight();
	    }

        private void DoClickButtonLeft(){
            // An x above 0.7 gives +90 and an x below -0.7 gives -90; presses nearer the centre do
            // nothing.
            if(controllLeft.GetTouchpadAxis().x > 0.7f){
                RotateAroundPlayer(rotateObject.gameObject, 90f);
            }
            if(controllLeft.GetTouchpadAxis().x < -0.7f){
                RotateAroundPlayer(rotateObject.gameObject, -90f);
            }
        }

        private void DoClickButtonRight(){
            if(controllRight.GetTouchpadAxis().x > 0.7f){
                RotateAroundPlayer(rotateObject.gameObject, 90f);
            }
            if(controllRight.GetTouchpadAxis().x < -0.7f){
                RotateAroundPlayer(rotateObject.gameObject, -90f);
            }
        }
	}
}
