/*
 * Gives two-hand control of the remote object as a VRTK secondary grab action. On the second grab
 * it binds both touchpads, turns off left-hand-module collision and crawling, and parents the
 * object to a helper transform that is moved to the midpoint between the hands on each update. On
 * drop it stops that tracking and, after one frame, re-grabs with the secondary hand if its grab
 * button is still held. ResetAction undoes the bindings and hands the object back to
 * RCCarController.Attach on the primary hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRTK;
using VRTK.SecondaryControllerGrabActions;
namespace MelvoLor.BabyVRTK.Interactables.Controllers
{
	public class RCCarControllerSecondaryGrab : VRTK_BaseGrabAction
	{
		protected VRTK_InteractGrab primaryHand;
		protected VRTK_InteractGrab secondaryHand;

		[SerializeField]
		protected RCCarController controller;

		/// <summary>
		/// Helper transform created on the first Initialise and reused on later two-hand grabs.
		/// </summary>
		private Transform betweenHands;
		/// <summary>
		/// Set on Initialise and cleared on drop; ProcessUpdate moves the helper only while it is
		/// true.
		/// </summary>
		private bool active;
		protected VRTK_InteractableObject interactable;

		protected virtual void Awake()
		{
			isActionable = true;
			isSwappable = false;
			active = false;
			if (controller == null)
			{
				controller = GetComponent<RCCarController>();
			}
		}

		public override void Initialise(VRTK_InteractableObject currentGrabbdObject, VRTK_InteractGrab currentPrimaryGrabbingObject, VRTK_InteractGrab currentSecondaryGrabbingObject, Transform primaryGrabPoint, Transform secondaryGrabPoint)
		{
			base.Initialise(currentGrabbdObject, currentPrimaryGrabbingObject, currentSecondaryGrabbingObject, primaryGrabPoint, secondaryGrabPoint);
			active = true;
			if (betweenHands == null)
			{
				GameObject betweenHandsObj = new GameObject();
				betweenHands = betweenHandsObj.transform;
			}

			interactable = currentGrabbdObject;
			secondaryHand = currentSecondaryGrabbingObject;
			primaryHand = currentPrimaryGrabbingObject;

			// Unbinding first stops a double subscription: a one-hand Attach may already have
			// bound one hand, and adding a handler again would make it run twice per event.
			controller.UnbindBothEvents();
			controller.BindLeftHandEvents();
			controller.BindRightHandEvents();
			BabyParts.LeftHandModule.DisableCollision(true);
			BabyParts.LeftHandModule.DisableCrawl(true);

			// The helper is placed before parenting, so the zero local pose below puts the object
			// exactly between the hands.
			UpdateBetweenHands();

			grabbedObject.transform.SetParent(betweenHands);
			grabbedObject.transform.localPosition = Vector3.zero;
			grabbedObject.transform.localRotation = Quaternion.identity;
		}

		public override void ProcessUpdate()
		{
			base.ProcessUpdate();
			if (!active)
			{
				return;
			}
			UpdateBetweenHands();
		}

		public override void OnDropAction()
		{
			base.OnDropAction();
			active = false;
			StartCoroutine(DelayRegrab());
		}

		/// <summary>
		/// Waits until the end of the frame. It then reads events from the secondary hand's side
		/// and uses the interactable's grab override button, or the hand's own grab button when the
		/// override is Undefined. It re-grabs only if that button is still pressed.
		/// </summary>
		private IEnumerator DelayRegrab()
		{
			// This is quite hacky, but base classes don't interfere with subclasses, and this state should be rare
			// That we need to worry about the initial grab.
			yield return new WaitForEndOfFrame();

			var regrabControlEvents = VRTKDeviceInfo.Right.Events;
			if (VRTKDeviceInfo.IsLeftHand(secondaryHand.gameObject))
			{
				regrabControlEvents = VRTKDeviceInfo.Left.Events;
			}

			var grabButton = interactable.grabOverrideButton;
			if (grabButton == VRTK_ControllerEvents.ButtonAlias.Undefined)
			{
				grabButton = secondaryHand.grabButton;
			}

			if (!VRTKDeviceInfo.IsButtonPressed(regrabControlEvents, grabButton))
			{
				yield break;
			}

			interactable.isGrabbable = true;

			// Clearing the touch and then forcing a touch on this object makes AttemptGrab target
			// it instead of whatever the hand last touched.
			secondaryHand.interactTouch.ForceStopTouching();
			secondaryHand.interactTouch.ForceTouch(interactable.gameObject);
			secondaryHand.AttemptGrab();
		}

		public override void ResetAction()
		{
			base.ResetAction();

			// Restores the state changed in Initialise, then reattaches the object to the primary
			// hand as a one-hand grab.
			controller.UnbindBothEvents();
			BabyParts.LeftHandModule.EnableCollision(true);
			BabyParts.LeftHandModule.EnableCrawl(true);
			controller.Attach(primaryHand.gameObject, interactable.gameObject, primaryHand.controllerAttachPoint);
		}

		private void UpdateBetweenHands()
		{
			if (betweenHands == null)
			{
				return;
			}

			// Position is the midpoint of the two grabbing hands. The helper's right axis points
			// from the right hand to the left hand, so rolling the hands turns the object like a
			// wheel.
			betweenHands.position = (primaryHand.transform.position + secondaryHand.transform.position) / 2;
			var upDirection = VRTKDeviceInfo.Left.Hand.transform.position - VRTKDeviceInfo.Right.Hand.transform.position;
			betweenHands.right = upDirection;
			// Rotate steering wheel
			float pitchAngle = Vector3.SignedAngle(betweenHands.up, (VRTKDeviceInfo.Right.Hand.transform.forward + VRTKDeviceInfo.Left.Hand.transform.forward) / 2, upDirection);
			betweenHands.Rotate(pitchAngle, 0, 0);
		}

	}
}
