/*
 * Arrow records how far it moves each physics step. On its first collision after ResetArrow, it
 * sticks to the surface if the head collider made the contact, the other object is not in
 * ignoreStick and the approach is within stickMaxAngle of the surface normal. inFlight drops on
 * that first collision whether or not the arrow sticks, so each shot gets one chance. Grabbing
 * makes it kinematic, and releasing returns it to physics at the end of that frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;

namespace MelvoLor.Interactables.Equipment.Bow
{
	public class Arrow : ObjectGrabInteraction
	{

		[HideInInspector] public bool inFlight = true;
		private bool stuck;
		[SerializeField] private Transform head;
		private Rigidbody rigidBody;
		[Tooltip("The collider for the arrowhead. The collider must not be a trigger and it is disabled when it hits something for the first time after being fired.")]
		[SerializeField] private SphereCollider headCollider;
		[SerializeField] private List<GameObject> ignoreStick = new List<GameObject>();
		[Tooltip("The maximum deflection angle that will stick, in degrees")]
		[SerializeField] private float stickMaxAngle = 65f;
		private Vector3 velocity;
		private Vector3 oldPosition;
		[HideInInspector] public Bow bow;
		[SerializeField] private AudioSource suctionSound;


		private void Awake()
		{
			if (headCollider == null)
			{
				Debug.LogWarning("No arrow head collider defined, will try to find one.");
				headCollider = this.GetComponent<SphereCollider>();
				if (headCollider != null && headCollider.isTrigger)
				{
					Debug.LogError("Autofound sphere collider used for the arrowhead is a trigger.");
					headCollider = null;
				}
			}
			else if (headCollider.isTrigger)
			{
				Debug.LogError("Assigned arrow head collider is a trigger. The collider must recieve collision contact points, and cannot be a trigger. Please assign a non-trigger sphere collider in editor.");
				headCollider = null;
			}
			rigidBody = GetComponent<Rigidbody>();
			ResetArrow();
		}

		protected override void OnGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			// Pulling a stuck arrow off plays the suction sound again.
			if (stuck)
			{
				PlaySuctionSound();
			}

			rigidBody.useGravity = false;
			rigidBody.isKinematic = true;
			
			stuck = false;
		}

		protected override void OnUngrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			StartCoroutine(WakeUpPhysicsAtFrameEnd());
		}

		IEnumerator WakeUpPhysicsAtFrameEnd()
		{
			yield return new WaitForEndOfFrame();
			rigidBody.isKinematic = false;
			rigidBody.useGravity = true;
			rigidBody.WakeUp();
		}


		private void FixedUpdate()
		{
			// This is displacement per fixed step, not per second; only its direction is used by
			// the angle test.
			velocity = transform.position - oldPosition;
			oldPosition = transform.position;
		}

		private void OnCollisionEnter(Collision col)
		{
			if (inFlight)
			{
				// Only the first contact is tested. A head-on hit gives an angle near 0 and a
				// grazing one near 90, so with 65 a hit 70 degrees off the normal does not stick.
				// A null headCollider never matches, so the arrow then never sticks.
				if (col.contacts[0].thisCollider == headCollider && !ignoreStick.Contains(col.collider.gameObject) && Vector3.Angle(col.contacts[0].normal, -velocity) < stickMaxAngle)
				{
					StickToSurface(col);
				}

				inFlight = false;
			}
		}

		private void StickToSurface(Collision col)
		{
			stuck = true;
			rigidBody.isKinematic = true;
			rigidBody.useGravity = false;
			transform.SetParent(col.gameObject.transform);
			transform.forward = -col.contacts[0].normal;
			// After the arrow faces into the surface, it is shifted by the gap between head and
			// contact point so the head sits exactly on the hit.
			transform.position = transform.position + (col.contacts[0].point - head.position);
			headCollider.enabled = false;
			rigidBody.velocity = Vector3.zero;
			rigidBody.Sleep();
			PlaySuctionSound();
		}

		public void ResetArrow()
		{
			if (headCollider != null)
			{
				headCollider.enabled = true;
			}
			transform.SetParent(null);
			inFlight = true;
			rigidBody.useGravity = true;
			rigidBody.isKinematic = false;
			rigidBody.WakeUp();

		}

		private void PlaySuctionSound()
		{
			suctionSound.Play();
		}
	}
}
