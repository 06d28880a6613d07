/*
 * A grabbable object that sticks to surfaces through a small state machine: DefaultState while
 * free, StuckState once attached, PullingState while grabbed off a surface. The MonoBehaviour
 * forwards trigger entry, Update, grab and release to the current state. SetState runs the old
 * state's exit, points the new state at this manager and runs its enter. The visual transform
 * stays on the surface while stuck, so a grabbed body can be pulled away from it. Past
 * pullDistance the body pops free, and releasing sooner snaps it back onto the visual.
 */
using UnityEngine;
using VRTK;
using MelvoLor.Utilities;

namespace MelvoLor.Interactables
{
	[RequireComponent(typeof(Rigidbody))]
	public class StickToSurface : ObjectGrabInteraction
	{

		public bool canStick;
		[SerializeField] private Transform visual;
		[SerializeField] private Collider trigger;
		private Rigidbody rb;
		private State currentState;
		[Header("SFX")]
		[SerializeField] private float minPitch;
		[SerializeField] private float maxPitch;
		[SerializeField] private AudioClip popSound;
		[SerializeField] private AudioSource source;

		private void Awake()
		{
			rb = GetComponent<Rigidbody>();
			// Falls back to this object's own collider only if that collider is a trigger.
			if (trigger == null)
			{
				trigger = GetComponent<Collider>();
				if (trigger == null || !trigger.isTrigger)
				{
					Debug.LogError("Could not find suitable trigger collider. Please assign in editor.");
					trigger = null;
				}
			}
			defaultState.Initialize();
			SetState(defaultState);
		}

		private void OnTriggerEnter(Collider col)
		{
			currentState.OnTriggerEnter(col);
		}

		private void Update()
		{
			currentState.Update();
		}

		public void SetState(State newState)
		{
			if (currentState != null)
			{
				currentState.OnStateExit();
			}
			currentState = newState;
			// States are plain objects, so manager is set on every entry before OnStateEnter uses
			// it.
			currentState.manager = this;
			currentState.OnStateEnter();
		}

		protected override void OnGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			currentState.OnGrabbed();
		}

		protected override void OnUngrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			currentState.OnUngrabbed();
		}

		public void ResetObject()
		{
			SetState(defaultState);
		}

		public void PlayPopSound()
		{
			source.Stop();

			float pitch = Random.Range(minPitch, maxPitch);
			source.pitch = pitch;
			source.clip = popSound;
			source.Play();
		}

		public abstract class State
		{
			[HideInInspector] public StickToSurface manager;
			public abstract void Initialize();
			public abstract void OnStateEnter();
			public abstract void Update();
			public abstract void OnStateExit();
			public abstract void OnTriggerEnter(Collider col);
			public abstract void OnGrabbed();
			public abstract void OnUngrabbed();
		}

		public DefaultState defaultState = new DefaultState();
		[System.Serializable]
		public class DefaultState : State
		{
			[SerializeField] private float minimumStickSpeed;
			[SerializeField] private Transform raycast;
			[SerializeField] private float maxStickAngle = 60f;
			[SerializeField] private float stickRaycastDistance = 0.5f;
			[SerializeField] private Transform stickAnchor;
			private float currentSpeed;
			private Vector3 oldPosition;

			public override void Initialize()
			{

			}

			public override void OnStateEnter()
			{
				// Puts the visual back under the body with no offset, undoing the reparenting done
				// while stuck.
				manager.visual.SetParent(manager.transform);
				manager.visual.localPosition = Vector3.zero;
				manager.visual.localRotation = Quaternion.identity;
				manager.visual.localScale = Vector3.one;
				manager.trigger.enabled = true;
				oldPosition = manager.transform.position;
			}

			public override void Update()
			{
				// Displacement over the last frame.
				currentSpeed = (manager.transform.position - oldPosition).magnitude;
				oldPosition = manager.transform.position;
			}

			public override void OnTriggerEnter(Collider col)
			{
				if (!manager.canStick || currentSpeed < minimumStickSpeed || col.gameObject.tag == "HandCollider")
				{
					return;
				}

				StickableSurface stickSurface = col.gameObject.GetComponent<StickableSurface>();
				// Surfaces without a StickableSurface can be stuck to; one with CanStick false is
				// refused.
				if (stickSurface != null && !stickSurface.CanStick)
				{
					return;
				}
				RaycastHit hit;
				Ray ray = new Ray(raycast.position, raycast.forward);
				// The ray from the raycast transform must hit this same collider within
				// stickRaycastDistance, and the hit normal must face the ray. Head-on is 0
				// degrees, so with maxStickAngle 60 a 61-degree hit is ignored.
				if (col.Raycast(ray, out hit, stickRaycastDistance))
				{
					float angle = Vector3.Angle(hit.normal, -raycast.forward);
					if (angle <= maxStickAngle)
					{
						StickToSurface(hit);
					}
				}
			}

			private void StickToSurface(RaycastHit hit)
			{
				manager.rb.useGravity = false;
				manager.rb.isKinematic = true;
				manager.transform.SetParent(hit.collider.gameObject.transform);
				// The body's forward is set to the surface normal, then the body is shifted so
				// stickAnchor lands on the hit point.
				manager.transform.forward = hit.normal;
				manager.transform.position = manager.transform.position + (hit.point - stickAnchor.position);
				manager.trigger.enabled = false;
				manager.rb.velocity = Vector3.zero;
				manager.rb.Sleep();
				// Switching state last lets StuckState reparent the visual at the final pose.
				manager.SetState(manager.stuckState);
			}

			public override void OnUngrabbed()
			{
				// Physics comes back only on release in this state, which also covers a body that
				// popped free while still held.
				manager.rb.useGravity = true;
				manager.rb.isKinematic = false;
			}

			public override void OnGrabbed()
			{
				//do nothing
			}

			public override void OnStateExit()
			{
				//do nothing
			}
		}

		[HideInInspector]
		public StuckState stuckState = new StuckState();
		public class StuckState : State
		{
			public override void OnStateEnter()
			{
				// Moving the visual to the surface while keeping its world pose lets the grabbed
				// body move away from it while the visual stays put.
				manager.visual.gameObject.transform.SetParent(manager.transform.parent, true);
				manager.PlayPopSound();
			}

			public override void OnGrabbed()
			{
				manager.SetState(manager.pullState);
			}

			public override void OnStateExit()
			{
				//do nothing
			}

			public override void OnTriggerEnter(Collider col)
			{
				//do nothing
			}

			public override void OnUngrabbed()
			{
				//do nothing
			}

			public override void Initialize()
			{
				//do nothing
			}

			public override void Update()
			{
				//do nothing
			}
		}

		public PullingState pullState = new PullingState();
		[System.Serializable]
		public class PullingState : State
		{
			[SerializeField] private float pullDistance = 1f;
			public override void Update()
			{
				float distance = Vector3.Distance(manager.transform.position, manager.visual.position);
				// With the default pullDistance of 1, pulling the body 1.2 units from the visual
				// pops it free into DefaultState.
				if (distance > pullDistance)
				{
					manager.PlayPopSound();
					manager.SetState(manager.defaultState);
				}
			}

			public override void OnUngrabbed()
			{
				// A release before the pop moves the body back onto the visual and re-sticks it,
				// and StuckState plays the pop sound again.
				manager.transform.position = manager.visual.position;
				manager.transform.rotation = manager.visual.rotation;
				manager.SetState(manager.stuckState);
			}

			public override void OnStateExit()
			{
				manager.visual.position = manager.transform.position;
				manager.visual.rotation = manager.transform.rotation;
			}

			public override void Initialize()
			{
				//do nothing
			}

			public override void OnGrabbed()
			{
				//do nothing
			}

			public override void OnStateEnter()
			{
				//do nothing
			}

			public override void OnTriggerEnter(Collider col)
			{
				//do nothing
			}
		}
	}
}
