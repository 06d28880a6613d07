/*
 * Turns VR touchpad input into two steering axes for a handheld remote-control object. When
 * grabbed, the object is parented to the hand's attach point and lined up by a snap handle. With
 * requireBothHands off, only the grabbing hand's touchpad is subscribed; with it on, nothing is
 * bound here, and RCCarControllerSecondaryGrab binds both hands. The right touchpad's x drives
 * HorizontalAxis and the left touchpad's y drives VerticalAxis, and each property raises its event
 * only when the value changes. Binding a hand disables the BabyParts components tied to that hand,
 * and unbinding re-enables them.
 */
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;
using VRTK.SecondaryControllerGrabActions;
namespace MelvoLor.BabyVRTK.Interactables.Controllers
{
	public class RCCarController : VRTK_BaseGrabAttach
	{
		public delegate void AxisChanged(float newAxis);
		/// <summary>
		/// Raised with the new value whenever HorizontalAxis actually changes, and never for a
		/// repeated value.
		/// </summary>
		public event AxisChanged HorizontalAxisChanged;
		public event AxisChanged VerticalAxisChanged;

		public float HorizontalAxis
		{
			get { return _horizontal; }
			private set
			{
				// The equality check keeps listeners from being flooded by unchanged touchpad
				// samples; for example, setting 0.3 twice fires once.
				if (_horizontal != value)
				{
					_horizontal = value;
					if (HorizontalAxisChanged != null)
					{
						HorizontalAxisChanged(_horizontal);
					}
				}
			}
		}
		public float VerticalAxis
		{
			get { return _vertical; }
			private set
			{
				if (_vertical != value)
				{
					_vertical = value;
					if (VerticalAxisChanged != null)
					{
						VerticalAxisChanged(_vertical);
					}
				}
			}
		}

		/// <summary>
		/// Found in Awake when left unassigned; Attach sets its isKinematic while held.
		/// </summary>
		[SerializeField]
		private VRTK_InteractableObject interactable;
		/// <summary>
		/// Set on each Attach and picks which snap handle lines up with the hand.
		/// </summary>
		private bool leftHand;
		/// <summary>
		/// Set true by the Bind methods and false by the Unbind methods.
		/// </summary>
		private bool leftEventsBound, rightEventsBound;
		private float _horizontal, _vertical;
		// Require both controllers for input
		public bool requireBothHands = true;

		/// <summary>
		/// These base grab-attach flags make the held object kinematic and not tracked or
		/// climbable.
		/// </summary>
		protected override void Initialise()
		{
			// Setup the controller to act like a static object when grabbed
			tracked = false;
			climbable = false;
			kinematic = true;
		}

		protected override void Awake()
		{
			base.Awake();
			// Both backing fields already start at 0, so these assignments raise no events.
			HorizontalAxis = 0;
			VerticalAxis = 0;

			// Lookup order is the serialized field, then this GameObject, then its children; if
			// all three fail, an error is logged and the field stays null.
			if (interactable == null)
			{
				Debug.LogWarning("No interactableObject defined. will attempt to find.");
				interactable = GetComponent<VRTK_InteractableObject>();
				if (interactable == null)
				{
					interactable = GetComponentInChildren<VRTK_InteractableObject>();
					if (interactable == null)
					{
						Debug.LogError("Could not find interactable, please define in editor.");
					}
				}
			}
		}

		/// <summary>
		/// Attaches only when the base grab succeeds, and returns the base result.
		/// </summary>
		public override bool StartGrab(GameObject grabbingObject, GameObject givenGrabbedObject, Rigidbody givenControllerAttachPoint)
		{
			if (base.StartGrab(grabbingObject, givenGrabbedObject, givenControllerAttachPoint))
			{
				Attach(grabbingObject, givenGrabbedObject, givenControllerAttachPoint);
				return true;
			}

			return false;
		}

		public override void StopGrab(bool applyGrabbingObjectVelocity)
		{
			// Releases before the base stop and unbinds both hands afterward. Removing a handler
			// that was never added does nothing in C#, so the unbind also works after a
			// two-hand-mode grab that bound nothing.
			ReleaseObject(applyGrabbingObjectVelocity);
			base.StopGrab(applyGrabbingObjectVelocity);
			// Remove all axis events
			UnbindBothEvents();
		}

		/// <summary>
		/// Public because RCCarControllerSecondaryGrab.ResetAction calls it to go back to a
		/// one-hand hold on the primary hand.
		/// </summary>
		public void Attach(GameObject grabbingObject, GameObject givenGrabbedObject, Rigidbody givenControllerAttachPoint)
		{
			// Lock controller in place
			leftHand = VRTKDeviceInfo.IsLeftHand(grabbingObject);
			interactable.isKinematic = true;

			grabbedSnapHandle = leftHand ? leftSnapHandle : rightSnapHandle;
			if (grabbedSnapHandle == null)
			{
				// With no snap handle for that hand, the object's own transform is used, so the
				// handle offset below becomes zero.
				grabbedSnapHandle = transform;
			}
			// Attach this controller to the hand, adjusted with the handle offset from the object center
			givenGrabbedObject.transform.SetParent(givenControllerAttachPoint.transform);
			// The rotation is set before the position because the next line reads the handle's
			// world position, which depends on this new orientation.
			givenGrabbedObject.transform.rotation = givenControllerAttachPoint.transform.rotation * Quaternion.Euler(grabbedSnapHandle.transform.localEulerAngles);
			// This moves the object so the handle lands on the attach point. Example: the handle
			// is at (1,2,0.1), the object at (1,2,0) and the attach point at (0,1,0); the offset
			// is (0,0,0.1), so the object goes to (0,1,-0.1).
			givenGrabbedObject.transform.position = givenControllerAttachPoint.transform.position - (grabbedSnapHandle.transform.position - givenGrabbedObject.transform.position);

			// If thinking about working with both hands, throttle input to each hand sepperatly
			if (!requireBothHands)
			{
				// A left-hand grab binds only the vertical axis, and a right-hand grab binds only
				// the horizontal axis.
				if (leftHand)
				{
					BindLeftHandEvents();
				}
				else
				{
					BindRightHandEvents();
				}
			}
		}

		/// <summary>
		/// Feeds the left touchpad into VerticalAxis. On a Vive wand, TouchpadTouchEnd also zeroes
		/// the axis when the touch ends. The left-hand stand and dash-back components are switched
		/// off while bound.
		/// </summary>
		public virtual void BindLeftHandEvents()
		{
			var leftControlEvents = VRTKDeviceInfo.Left.Events;
			if (leftControlEvents != null)
			{
				leftControlEvents.TouchpadAxisChanged += OnLeftTouchpadAxisChanged;
				if (VRTKDeviceInfo.IsUsingViveWand)
				{
					leftControlEvents.TouchpadTouchEnd += OnLeftTouchpadTouchEnd;
				}
			}
			if (BabyParts.StandComponent != null)
			{
				BabyParts.StandComponent.enabled = false;
			}
			if (BabyParts.DashBackComponent != null)
			{
				BabyParts.DashBackComponent.enabled = false;
			}
			leftEventsBound = true;
		}

		/// <summary>
		/// Feeds the right touchpad into HorizontalAxis and switches off RightHandTurn while bound.
		/// </summary>
		public virtual void BindRightHandEvents()
		{
			var rightControlEvents = VRTKDeviceInfo.Right.Events;
			if (rightControlEvents != null)
			{
				rightControlEvents.TouchpadAxisChanged += OnRightTouchpadAxisChanged;
				if (VRTKDeviceInfo.IsUsingViveWand)
				{
					rightControlEvents.TouchpadTouchEnd += OnRightTouchpadTouchEnd;
				}
			}
			if (BabyParts.RightHandTurn != null)
			{
				BabyParts.RightHandTurn.enabled = false;
			}
			rightEventsBound = true;
		}

		/// <summary>
		/// This repeats the IsUsingViveWand check from the bind so that the same pair of handlers
		/// is removed. RightHandTurn is re-enabled whether or not it was bound before.
		/// </summary>
		public virtual void UnbindRightEvents()
		{
			var rightControlEvents = VRTKDeviceInfo.Right.Events;
			if (rightControlEvents != null)
			{
				rightControlEvents.TouchpadAxisChanged -= OnRightTouchpadAxisChanged;
				if (VRTKDeviceInfo.IsUsingViveWand)
				{
					rightControlEvents.TouchpadTouchEnd -= OnRightTouchpadTouchEnd;
				}
			}
			if (BabyParts.RightHandTurn != null)
			{
				BabyParts.RightHandTurn.enabled = true;
			}
			rightEventsBound = false;
		}

		/// <summary>
		/// Mirrors BindLeftHandEvents and turns the stand and dash-back components back on.
		/// </summary>
		public virtual void UnbindLeftEvents()
		{
			var leftControlEvents = VRTKDeviceInfo.Left.Events;
			if (leftControlEvents != null)
			{
				leftControlEvents.TouchpadAxisChanged -= OnLeftTouchpadAxisChanged;
				if (VRTKDeviceInfo.IsUsingViveWand)
				{
					leftControlEvents.TouchpadTouchEnd -= OnLeftTouchpadTouchEnd;
				}
			}
			if (BabyParts.StandComponent != null)
			{
				BabyParts.StandComponent.enabled = true;
			}
			if (BabyParts.DashBackComponent != null)
			{
				BabyParts.DashBackComponent.enabled = true;
			}
			leftEventsBound = false;
		}

		public void UnbindBothEvents()
		{
			UnbindLeftEvents();
			UnbindRightEvents();
		}

		protected void OnRightTouchpadAxisChanged(object sender, ControllerInteractionEventArgs e)
		{
			// Only the x component is used, so vertical movement on the right pad does not change
			// steering.
			HorizontalAxis = e.touchpadAxis.x;
		}

		protected void OnRightTouchpadTouchEnd(object sender, ControllerInteractionEventArgs e)
		{
			HorizontalAxis = 0;
		}

		protected void OnLeftTouchpadAxisChanged(object sender, ControllerInteractionEventArgs e)
		{
			// Only the y component is used, so the left pad acts as a throttle.
			VerticalAxis = e.touchpadAxis.y;
		}

		protected void OnLeftTouchpadTouchEnd(object sender, ControllerInteractionEventArgs e)
		{
			VerticalAxis = 0;
		}

	}
}
