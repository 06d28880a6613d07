/*
 * Tilts two pivot transforms to show the controller's axes: horizontal input yaws one pivot, and
 * vertical input pitches the other, each scaled by maxAngle. It subscribes in OnEnable, and in
 * OnDisable it unsubscribes and returns both pivots to identity.
 */
using UnityEngine;

namespace MelvoLor.BabyVRTK.Interactables.Controllers
{
	public class RCCarControllerAnimation : MonoBehaviour
	{
		[SerializeField]
		private Transform verticalPivot, horizontalPivot;
		[SerializeField]
		private RCCarController controller;
		[SerializeField]
		private float maxAngle = 30;

		private void OnEnable()
		{
			if (controller == null)
			{
				// When unassigned, it uses the nearest RCCarController on this object or a parent.
				controller = GetComponentInParent<RCCarController>();
			}
			controller.HorizontalAxisChanged += OnHorizontalAxisChanged;
			controller.VerticalAxisChanged += OnVerticalAxisChanged;
		}

		private void OnDisable()
		{
			if (controller != null)
			{
				controller.HorizontalAxisChanged -= OnHorizontalAxisChanged;
				controller.VerticalAxisChanged -= OnVerticalAxisChanged;
			}
			// Reset the steering wheels
			horizontalPivot.localRotation = Quaternion.identity;
			verticalPivot.localRotation = Quaternion.identity;
		}

		private void OnHorizontalAxisChanged(float horizontal)
		{
			// Example: a horizontal value of 0.5 with maxAngle 30 gives a 15° yaw; an axis range
			// of -1 to 1 maps to -30° through 30°.
			horizontalPivot.localRotation = Quaternion.Euler(0, horizontal * maxAngle, 0);
		}

		private void OnVerticalAxisChanged(float vertical)
		{
			verticalPivot.localRotation = Quaternion.Euler(vertical * maxAngle, 0, 0);
		}
	}
}
