/*
 * Snap-turns the play area about the headset's position in response to touchpad input on one
 * controller. Axis changes go to Swipe or ControlStick and presses go to TouchEdgePress, chosen by
 * the ControlType set for a Vive wand or, for any other controller, the Oculus setting. Each
 * accepted gesture adds turnDegrees left or right to a shared pending angle and restarts DoTurn,
 * which turns through that angle over several frames at turnDegreesPerSecond. swipeLock makes each
 * gesture give only one turn until the thumb returns to the dead zone or leaves the touchpad.
 */
namespace VRTK.Examples
{
	using UnityEngine;
	using System.Collections;

	public class BabyVRTK_TurnAction : MonoBehaviour
	{
		private enum ControlType { Swipe, TouchEdgePress, ControlStick };

		[SerializeField]
		private VRTK_ControllerEvents controllerEvents;
		[SerializeField]
		private ControlType viveControllerAction;
		[SerializeField]
		private ControlType oculusControllerAction = ControlType.ControlStick;

		private enum SwipeDirection { Left, Right };

		[System.Serializable]
		private class ControllerSpecificFloat
		{
			public float vive = 0.5f;
			public float oculus = 0.5f;
		}
		[SerializeField]
		private ControllerSpecificFloat deadZoneSet;
		[SerializeField]
		private ControllerSpecificFloat minimumSpeedSet;

		/// <summary>
		/// The touchpad position at the previous axis event, which Swipe uses to measure speed; it
		/// is reset to zero on enable.
		/// </summary>
		private Vector2 oldAxis;
		private float currentSpeed;
		/// <summary>
		/// angle, turnCoroutine and the instance running it are static, so every instance shares
		/// one pending turn.
		/// </summary>
		private static float angle = 0f;
		private static IEnumerator turnCoroutine;
		private static BabyVRTK_TurnAction turnRunner;
		/// <summary>
		/// Set after Swipe or ControlStick starts a turn, and blocks further turns until x falls
		/// inside the dead zone or the touch ends.
		/// </summary>
		private bool swipeLock;
		
		[SerializeField]
		private float turnDegrees = 45f;
		[SerializeField]
		[Tooltip("this is the turn speed in degrees per second. turning should be fast to avoid motion sickness. Rec Room seems to use a degrees/sec:degree turn ratio of 8. i.e 720 degrees/sec : 90 degree turn | 360 degrees/sec : 45 degree turn ")]
		private float turnDegreesPerSecond = 360f;

		private void OnEnable()
		{
			oldAxis = Vector2.zero;

			// If no component is assigned, the code looks on this object first and then in its
			// children.
			if (controllerEvents == null)
			{
				Debug.LogWarning("controller event component not defined. attempting to find.");
				controllerEvents = GetComponent<VRTK_ControllerEvents>();
				if (controllerEvents == null)
				{
					controllerEvents = GetComponentInChildren<VRTK_ControllerEvents>();
				}
			}
			controllerEvents.TouchpadAxisChanged += new ControllerInteractionEventHandler(OnTouchpadAxisChanged);
			controllerEvents.TouchpadTouchEnd += new ControllerInteractionEventHandler(OnTouchpadTouchEnd);
			controllerEvents.TouchpadPressed += new ControllerInteractionEventHandler(OnTouchpadPress);
		}

		private void OnTouchpadAxisChanged(object sender, ControllerInteractionEventArgs e)
		{

			if (VRTK_DeviceFinder.GetCurrentControllerType() == SDK_BaseController.ControllerType.SteamVR_ViveWand)
			{
				SplitAxisFunction(viveControllerAction, e);
			}
			else
			{
				SplitAxisFunction(oculusControllerAction, e);
			}
		}

		private void OnTouchpadTouchEnd(object sender, ControllerInteractionEventArgs e)
		{
			swipeLock = false;
		}

		private void OnTouchpadPress(object sender, ControllerInteractionEventArgs e)
		{
			// A Vive wand follows its own action; any other controller follows the Oculus setting.
			if (VRTK_DeviceFinder.GetCurrentControllerType() == SDK_BaseController.ControllerType.SteamVR_ViveWand && viveControllerAction == ControlType.TouchEdgePress)
			{
				TouchEdgePress(e);
			}
			else if (VRTK_DeviceFinder.GetCurrentControllerType() != SDK_BaseController.ControllerType.SteamVR_ViveWand && oculusControllerAction == ControlType.TouchEdgePress)
			{
				TouchEdgePress(e);
			}
		}
		private void SplitAxisFunction(ControlType type, ControllerInteractionEventArgs e){

			switch(type){

				case ControlType.Swipe:
					Swipe(e);
					break;
				case ControlType.ControlStick:
					ControlStick(e);
					break;
				default:
					break;
			}
		}
		private void TouchEdgePress(ControllerInteractionEventArgs e)
		{
			// A press is ignored while the absolute x is below the dead zone. With the default of
			// 0.5, an x of 0.6 turns right and an x of -0.6 turns left.
			float deadZoneThreshold = (VRTK_DeviceFinder.GetCurrentControllerType() == SDK_BaseController.ControllerType.SteamVR_ViveWand ? deadZoneSet.vive : deadZoneSet.oculus);
			if (Mathf.Abs(e.touchpadAxis.x) < deadZoneThreshold)
			{
				return;
			}

			SwipeDirection swipeDir = SwipeDirection.Left;

			if (Mathf.Sign(e.touchpadAxis.x) > 0)
			{
				swipeDir = SwipeDirection.Right;
			}
			StartTurn(swipeDir);
		}


		private void ControlStick(ControllerInteractionEventArgs e)
		{
			float deadZoneThreshold = (VRTK_DeviceFinder.GetCurrentControllerType() == SDK_BaseController.ControllerType.SteamVR_ViveWand ? deadZoneSet.vive : deadZoneSet.oculus);
			// While locked, a reading inside the dead zone only unlocks and then returns at the
			// check below. A reading outside the dead zone is ignored, so holding the stick over
			// gives one turn.
			if (swipeLock)
			{
				if (Mathf.Abs(e.touchpadAxis.x) < deadZoneThreshold)
				{
					swipeLock = false;
				}
				else
				{
					return;
				}
			}

			if (Mathf.Abs(e.touchpadAxis.x) < deadZoneThreshold)
			{
				return;
			}

			SwipeDirection swipeDir = SwipeDirection.Left;

			if (Mathf.Sign(e.touchpadAxis.x) > 0)
			{
				swipeDir = SwipeDirection.Right;
			}
			swipeLock = true;

			StartTurn(swipeDir);
		}

		private void Swipe(ControllerInteractionEventArgs e)
		{
			float deadZoneThreshold = (VRTK_DeviceFinder.GetCurrentControllerType() == SDK_BaseController.ControllerType.SteamVR_ViveWand ? deadZoneSet.vive : deadZoneSet.oculus);
			if (swipeLock)
			{
				if (Mathf.Abs(e.touchpadAxis.x) < deadZoneThreshold)
				{
					swipeLock = false;
				}
				else
				{
					return;
				}
			}

			float speedThreshold = (VRTK_DeviceFinder.GetCurrentControllerType() == SDK_BaseController.ControllerType.SteamVR_ViveWand ? minimumSpeedSet.vive : minimumSpeedSet.oculus);

			// Speed is the distance the touch point moved since the previous event; for example,
			// moving from (0.1, 0) to (0.7, 0) gives 0.6, which passes the default 0.5. oldAxis is
			// updated before the speed and dead-zone returns, so each event is measured against
			// the one just before it.
			currentSpeed = (oldAxis - e.touchpadAxis).magnitude;
			oldAxis = e.touchpadAxis;
			if (currentSpeed < speedThreshold)
			{
				return;
			}

			// The swipe must also end outside the dead zone. Its direction comes from where the
			// finger is now, not from which way it moved.
			if (Mathf.Abs(e.touchpadAxis.x) < deadZoneThreshold)
			{
				return;
			}

			SwipeDirection swipeDir = SwipeDirection.Left;

			if (Mathf.Sign(e.touchpadAxis.x) > 0)
			{
				swipeDir = SwipeDirection.Right;
			}

			swipeLock = true;

			StartTurn(swipeDir);
		}

		private void StartTurn(SwipeDirection direction)
		{
			int dir = 1;
			if (direction == SwipeDirection.Left)
			{
				dir = -1;
			}

			angle += turnDegrees * dir;
			// Adds the step to the pending angle and then caps its size at two steps in the new
			// direction. Example with 45: two right turns give 90, and a third gives 135, which is
			// capped to 90. A left turn while 30 degrees remain gives -15.
			angle = (Mathf.Abs(angle) > turnDegrees * 2 ? (turnDegrees * 2) * dir : angle);

			// Only one DoTurn runs across all instances. It is stopped on the instance that
			// started it, because Unity stops a coroutine only through the behaviour that started
			// it.
			if (turnRunner != null)
			{
				turnRunner.StopCoroutine(turnCoroutine);
			}
			turnCoroutine = DoTurn();
			turnRunner = this;
			StartCoroutine(turnCoroutine);
		}

		/// <summary>
		/// Each frame turns by turnDegreesPerSecond times the frame time, cut to whatever remains.
		/// For example, 360 degrees per second at 1/90 s turns 4 degrees a frame, so 45 degrees
		/// takes 12 frames. The loop ends once less than 0.001 degrees is left.
		/// </summary>
		private IEnumerator DoTurn()
		{
			while (Mathf.Abs(angle) > 0.001f && gameObject != null)
			{
				float sign = Mathf.Sign(angle);
				float turnAmount = Time.deltaTime * turnDegreesPerSecond;
				turnAmount = (turnAmount > Mathf.Abs(angle) ? Mathf.Abs(angle) : turnAmount);
				turnAmount *= sign;
				angle -= turnAmount;
				// Pivoting about the headset position and the world up axis makes the view turn in
				// place instead of swinging around the play area's origin.
				VRTK_DeviceFinder.PlayAreaTransform().RotateAround(VRTK_DeviceFinder.HeadsetTransform().position, Vector3.up, turnAmount);
				yield return null;
			}
		}

		private void OnDisable()
		{
			// This stops any turn this instance is running, while the shared angle keeps whatever
			// was left. Removing the handlers with newly built delegates works because delegates
			// with the same target and method compare equal.
			StopAllCoroutines();

			controllerEvents.TouchpadAxisChanged -= new ControllerInteractionEventHandler(OnTouchpadAxisChanged);
			controllerEvents.TouchpadTouchEnd -= new ControllerInteractionEventHandler(OnTouchpadTouchEnd);
			controllerEvents.TouchpadPressed -= new ControllerInteractionEventHandler(OnTouchpadPress);
		}
	}

}
