/*
 * Turns a grabbed object into a flyer. Holding it for startDelay seconds runs a countdown, after
 * which it is released, made ungrabbable and given a custom gravity. FixedUpdate then drives it
 * with the grabbing controller's trigger for thrust and touchpad for turning. A collision with
 * anything but a HandCollider ends the flight. The started flag is false through the countdown and
 * true in flight, and UnbindEvents hands the player components back only while it is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRTK;
using MelvoLor.Utilities;
using MelvoLor.OrderedWaypointSystem;

namespace MelvoLor.Interactables
{
	public class Astronaut : ObjectGrabInteraction
	{

		[SerializeField] private OrderedWaypointManager waypointManager;
		private IEnumerator startCoroutine;
		[SerializeField] private float gravity = -1.635f;
		[SerializeField] private float startDelay = 0.5f;
		[SerializeField] private GameObject[] thrusters;
		[SerializeField] private TextMesh counter;
		private Rigidbody rb;
		[SerializeField] private float thrusterUpwardForce = 150f;
		[SerializeField] private float thrusterForwardForce = 50f;
		private VRTK_ControllerEvents events;
		private VRTK_InteractGrab grab;
		private bool isLeft;
		[Tooltip("this is a y axis torque applied with axis x input. Actual turn acceleration and deceleration is influenced by the rigidbody angular drag.")]
		[SerializeField] private float turnForce = 10f;
		[Tooltip("This is a speed in degrees per second that the object will right itself upright")]
		[SerializeField] private float rightingSpeed = 50f;
		[SerializeField] private float leanAngle = 10f;
		private bool started;
		private Vector2 turnAxis;

		private void Awake()
		{
			rb = GetComponent<Rigidbody>();
			
			if (counter == null)
			{
				Debug.LogWarning("Astronaut has no counter UI assigned");
			}
		}

		protected override void OnGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
            // A grab during flight first releases the input handlers and restores the player
            // components before the countdown restarts.
            if (started)
            {
                UnbindEvents();
            }
			isLeft = VRTKDeviceInfo.IsLeftHand(e.interactingObject);
			if (isLeft)
			{
				events = VRTKDeviceInfo.Left.Events;
			}
			else
			{
				events = VRTKDeviceInfo.Right.Events;
			}
			grab = e.interactingObject.GetComponent<VRTK_InteractGrab>();
			started = false;
			startCoroutine = WaitToStart();
			StartCoroutine(startCoroutine);
		}

		protected override void OnUngrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			// Letting go before the countdown finishes cancels it. After it finishes nothing
			// happens here, so the release forced in WaitToStart does not end the flight.
			if (!started)
			{
				StopCoroutine(startCoroutine);
				startCoroutine = null;
				if (counter != null)
				{
					counter.gameObject.SetActive(false);
				}
			}
		}

		private IEnumerator WaitToStart()
		{

			float timer = 0f;
			do
			{
                // Counts from 3.999 down to 1 and is floored for display. With startDelay 0.5 the
                // counter shows 3 at 0 s, 2 from about 0.17 s and 1 from about 0.33 s.
                UpdateTimerUI(Mathf.Lerp(3.999f, 1f, timer / startDelay));
				yield return null;
				timer += Time.deltaTime;
			} 
			while (timer < startDelay);


            if (counter != null)
            {
                counter.gameObject.SetActive(false);
            }
			
			// Set before the forced release below so that OnUngrabbed sees the flight as started.
			started = true;
			interactable.ForceStopInteracting();
			interactable.isGrabbable = false;
			
			// Unity gravity is replaced by the custom gravity acceleration applied in FixedUpdate.
			rb.useGravity = false;
			// Input already held at launch is read directly, since the change handlers bound below
			// fire only on later changes.
			turnAxis = events.GetTouchpadAxis();
			float triggerAxis = events.GetTriggerAxis();
			SetThrusters(triggerAxis > 0.001f);
			if (waypointManager != null)
			{
				waypointManager.StartWaypointSequence();
			}

			BindEvents();

			yield break;
		}

		private void BindEvents()
		{
			events.TouchpadAxisChanged += OnTouchpadAxisChanged;
			events.TriggerAxisChanged += OnTriggerTouchStart;
			events.TriggerTouchEnd += OnTriggerTouchEnd;
			events.TouchpadTouchEnd += OnTouchpadTouchEnd;
			// These player components stay off for the flight and are switched back on by
			// UnbindEvents while started is true.
			BabyParts.StandComponent.enabled = false;
			BabyParts.DashBackComponent.enabled = false;
			if (isLeft)
			{
				BabyParts.LeftHandTurn.enabled = false;
			}
			else
			{
				BabyParts.RightHandTurn.enabled = false;
			}
			
			grab.enabled = false;
		}

		private void UnbindEvents()
		{

			if (events != null)
			{
				events.TouchpadAxisChanged -= OnTouchpadAxisChanged;
				events.TriggerAxisChanged -= OnTriggerTouchStart;
				events.TriggerTouchEnd -= OnTriggerTouchEnd;
				events.TouchpadTouchEnd -= OnTouchpadTouchEnd;
			}


			if (started)
			{
				BabyParts.StandComponent.enabled = true;
				BabyParts.DashBackComponent.enabled = true;
				if (isLeft)
				{
					BabyParts.LeftHandTurn.enabled = true;
				}
				else
				{
					BabyParts.RightHandTurn.enabled = true;
				}
			}

			if (grab != null)
			{
				grab.enabled = true;
			}
		}

		private void OnTouchpadAxisChanged(object sender, ControllerInteractionEventArgs e)
		{
			turnAxis = e.touchpadAxis;
		}

		private void OnTouchpadTouchEnd(object sender, ControllerInteractionEventArgs e)
		{
			turnAxis = Vector2.zero;
		}

		/// <summary>
		/// This is bound to TriggerAxisChanged, so any trigger movement, including easing off,
		/// turns the thrusters on; only TriggerTouchEnd turns them off.
		/// </summary>
		private void OnTriggerTouchStart(object sender, ControllerInteractionEventArgs e)
		{
			
			SetThrusters(true);
		}

		private void OnTriggerTouchEnd(object sender, ControllerInteractionEventArgs e)
		{
			
			SetThrusters(false);
		}

		private void FixedUpdate()
		{
			if (rb == null || events == null || started == false)
			{
				return;
			}

			rb.AddForce(new Vector3(0f, gravity, 0f), ForceMode.Acceleration);
			float trigger = events.GetTriggerAxis();
			// Upward and forward thrust both scale with the analog trigger value, so a half-pulled
			// trigger gives half the force.
			rb.AddForce(Vector3.up * thrusterUpwardForce * trigger);
			Vector3 dir = transform.forward;
			// Forward is flattened onto the horizontal plane so thrust never pushes up or down
			// along a tilted nose.
			dir = new Vector3(dir.x, 0, dir.z).normalized;

			rb.AddForce(dir * thrusterForwardForce * trigger);
			// Torque scales with the touchpad x value; the Rigidbody's angular drag sets how the
			// spin builds and decays.
			rb.AddTorque(new Vector3(0f, turnForce * turnAxis.x * Time.fixedDeltaTime, 0f));
			// Banks around the flat forward axis by leanAngle degrees per rad/s of angular speed,
			// signed by the yaw direction. With leanAngle 10 and a 2 rad/s yaw the target leans 20
			// degrees, and the rotation eases there at rightingSpeed degrees per second.
			Vector3 newUp = Quaternion.AngleAxis(leanAngle * rb.angularVelocity.magnitude * Mathf.Sign(rb.angularVelocity.y), dir) * Vector3.up;
			rb.rotation = Quaternion.RotateTowards(rb.rotation, Quaternion.LookRotation(dir, newUp), rightingSpeed * Time.fixedDeltaTime);
		}

		private void OnCollisionEnter(Collision collision)
		{
			// Touching the player's hands does not end the flight.
			if (collision.collider.CompareTag("HandCollider"))
			{
				return;
			}
			// Unbinding runs while started is still true so that the player components and grab
			// are restored.
			UnbindEvents();
			started = false;
			rb.useGravity = true;
			SetThrusters(false);
			interactable.isGrabbable = true;
		}

		private void SetThrusters(bool show)
		{
			if (thrusters == null)
			{
				return;
			}

			foreach (GameObject obj in thrusters)
			{
				obj.SetActive(show);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			if (startCoroutine != null)
			{
				StopCoroutine(startCoroutine);
				startCoroutine = null;
			}
			
			if (events != null)
			{
				events.TouchpadAxisChanged -= OnTouchpadAxisChanged;
				events.TriggerAxisChanged -= OnTriggerTouchStart;
				events.TriggerTouchEnd -= OnTriggerTouchEnd;
				events.TouchpadTouchEnd -= OnTouchpadTouchEnd;
			}

			// Disabled in flight: the player's stand, dash-back, turn and grab come back until
			// OnEnable resumes the flight.
			if (started)
			{
				UnbindEvents();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// A flight interrupted by OnDisable resumes here, since started stays true across the
			// disable.
			if (started)
			{
				BindEvents();
			}
		}

		private void UpdateTimerUI(float value)
		{

			if (counter == null)
			{
				return;
			}


            int val = Mathf.FloorToInt(value);
			counter.text = val.ToString();
			counter.gameObject.SetActive(true);
		}

		public void SetWaypointManager(OrderedWaypointManager newManager)
		{
			waypointManager = newManager;
		}
	}
}
