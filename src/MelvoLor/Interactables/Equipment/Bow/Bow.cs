/*
 * A grabbed bow binds the other controller's trigger. Pressing it while that hand's HandCollider
 * is inside the bow's trigger (canPull) starts DrawString, which each frame aims the bow, turns
 * hand distance into currentPull for the animation and places the display arrow. Releasing fires
 * the next pooled arrow in arrowToUse, round-robin, with speed proportional to currentPull. Crawl
 * is disabled during a draw and restored by FireArrow or ResetBow, and dropping or disabling the
 * bow resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRTK;
using MelvoLor.Utilities;
using MelvoLor.Utilities.Animations;

namespace MelvoLor.Interactables.Equipment.Bow
{
	[RequireComponent(typeof(AnimationFrameSetter))]
	public class Bow : ObjectGrabInteraction
	{
		[SerializeField] private GameObject displayArrow;
		[SerializeField] private Transform nock;
		[SerializeField] private float maxPullDistance = 1.1f;
		[SerializeField] private float powerMultiplier;
		[SerializeField] private float pullMultiplier;
		[SerializeField] private float pullOffset;
		[SerializeField] private GameObject[] arrowToUse;
		private int nextArrow;
		private AnimationFrameSetter bowAnimation;
		[SerializeField] private float bowVibration = 0.062f;
		[SerializeField] private float stringVibration = 0.087f;
		private VRTK_ControllerEvents stringHandEvents;
		private Transform bowHand;
		private Transform stringHand;
		[Header("SFX")]
		[SerializeField] private float minPitch = 1f;
		[SerializeField] private float maxPitch = 1f;
		[SerializeField] private AudioClip pullClip;
		[SerializeField] private AudioClip fireClip;
		[SerializeField] private AudioSource audioSource;
		private bool canPull;
		private float currentPull;
		private float previousPull;

		public bool IsHeld
		{
			get
			{
				return interactable.IsGrabbed();
			}
		}
		private bool heldByLeftHand;
		private bool disabledCrawl;
		private IHandIdentifier drawHandID;
		private IEnumerator drawStringCoroutine;

		private void Awake()
		{
			bowAnimation = GetComponent<AnimationFrameSetter>();
		}
		
		protected override void OnGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			// The holding hand decides which controller is the string hand; it is always the
			// opposite one.
			bowHand = interactable.GetGrabbingObject().transform;
			if (VRTK_DeviceFinder.IsControllerLeftHand(e.interactingObject))
			{
                	heldByLeftHand = true;
                    stringHand = VRTKDeviceInfo.Right.Scripts.transform;
					stringHandEvents = VRTKDeviceInfo.Right.Events;
			}
			else
			{
				heldByLeftHand = false;
                    stringHand = VRTKDeviceInfo.Left.Scripts.transform;
					stringHandEvents = VRTKDeviceInfo.Left.Events;
			}

			BindEvents();
		}

		protected override void OnUngrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			ResetBow();
		}
		private void ResetBow()
		{
			displayArrow.SetActive(false);
			currentPull = 0f;
			bowAnimation.SetTime(0f);
			bowHand = null;
			stringHand = null;
			UnbindEvents();
			stringHandEvents = null;
			// A draw ended by a drop or disable never reaches FireArrow, so crawl comes back here.
			if (disabledCrawl)
			{
				BabyParts.LeftHandModule.EnableCrawl(true);
			}
			disabledCrawl = false;
		}

		private void BindEvents()
		{
			stringHandEvents.TriggerPressed += OnStringHandTriggerPressed;
			stringHandEvents.TriggerReleased += OnStringHandTriggerReleased;
		}

		private void UnbindEvents()
		{
			if (stringHandEvents != null)
			{
				stringHandEvents.TriggerPressed -= OnStringHandTriggerPressed;
				stringHandEvents.TriggerReleased -= OnStringHandTriggerReleased;
			}
		}

		private void OnStringHandTriggerPressed(object sender, ControllerInteractionEventArgs e)
		{
			// canPull only gates starting a draw. DrawString does not check it, so leaving the
			// zone mid-draw keeps drawing.
			if (canPull)
			{
				displayArrow.SetActive(true);
				drawStringCoroutine = DrawString();
				StartCoroutine(drawStringCoroutine);
			}
		}

		private void OnStringHandTriggerReleased(object sender, ControllerInteractionEventArgs e)
		{
			// A non-null coroutine marks a draw in progress. A release with no draw, or after
			// DrawString ended because the bow was dropped, fires nothing.
			if (drawStringCoroutine != null)
			{
				displayArrow.SetActive(false);
				FireArrow();
				StopCoroutine(drawStringCoroutine);
				drawStringCoroutine = null;
			}
		}

		private IEnumerator DrawString()
		{
			while (IsHeld)
			{
				if (!disabledCrawl)
				{
					// Crawl is disabled once per draw and re-enabled in FireArrow or ResetBow.
					disabledCrawl = true;
					BabyParts.LeftHandModule.DisableCrawl(true);
				}
				AimBow();
				PullString();
				// The display arrow sits 0.2 units ahead of the nock, and AimArrow then points it
				// at the bow's own origin.
				displayArrow.transform.position = nock.transform.position + nock.forward * 0.2f;
				AimArrow();

				yield return null;
			}

			drawStringCoroutine = null;
			yield break;
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.tag != "HandCollider")
			{
				return;
			}

			drawHandID = other.gameObject.GetComponentInParent<IHandIdentifier>();
			if (drawHandID == null)
			{
				drawHandID = other.gameObject.GetComponentInChildren<IHandIdentifier>();
				if (drawHandID == null)
				{
					Debug.LogError("Could not find a component that implements the IHandIdentifier interface. please add a HandIdentifier to the HandCollider");
					return;
				}
			}

			// Only the hand opposite the holding hand can draw; the bow hand entering the zone
			// changes nothing.
			if (drawHandID.IsLeftHand != heldByLeftHand)
			{
				canPull = true;
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (!canPull)
			{
				return;
			}


			if (other.tag != "HandCollider")
			{
				return;
			}


			IHandIdentifier testID = other.gameObject.GetComponentInParent<IHandIdentifier>();
			if (testID == null)
			{
				testID = other.gameObject.GetComponentInChildren<IHandIdentifier>();
				if (testID == null)
				{
					Debug.LogError("Could not find a component that implements the IHandIdentifier interface. please add a HandIdentifier to the HandCollider");
					return;
				}
			}

			if (testID.IsLeftHand != heldByLeftHand)
			{
				canPull = false;
			}
		}

		private void FireArrow()
		{
			bowAnimation.SetTime(0f);
			PlayFireAudio();
			// The pooled arrow may still be moving from its last shot, so its motion is cleared
			// before it is moved onto the display arrow's pose.
			arrowToUse[nextArrow].GetComponent<Rigidbody>().velocity = Vector3.zero;
			arrowToUse[nextArrow].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			arrowToUse[nextArrow].SetActive(false);
			arrowToUse[nextArrow].transform.position = displayArrow.transform.position;
			arrowToUse[nextArrow].transform.rotation = displayArrow.transform.rotation;
			arrowToUse[nextArrow].SetActive(true);
			
			Collider[] arrowColliders = arrowToUse[nextArrow].GetComponentsInChildren<Collider>();
			Collider[] bowColliders = GetComponentsInChildren<Collider>();

			// Colliders are re-enabled, and every arrow collider ignores every bow collider so the
			// launch does not hit the bow.
			foreach (Collider c in arrowColliders)
			{
				c.enabled = true;
				foreach (Collider c2 in bowColliders)
				{
					Physics.IgnoreCollision(c, c2);
				}
			}
			
			// ResetArrow runs first to make the body non-kinematic, unparent it and re-arm
			// inFlight before the launch velocity is set. For example, currentPull 0.8 with
			// powerMultiplier 30 gives 24 units per second along the arrow's forward.
			arrowToUse[nextArrow].GetComponent<Arrow>().ResetArrow();
			arrowToUse[nextArrow].GetComponent<Rigidbody>().velocity = currentPull * powerMultiplier * arrowToUse[nextArrow].transform.TransformDirection(Vector3.forward);
			nextArrow++;
			// Wraps to the first arrow, so with three arrows the order is 0, 1, 2, 0.
			if (nextArrow == arrowToUse.Length)
			{
				nextArrow = 0;
			}
			if (disabledCrawl)
			{
				BabyParts.LeftHandModule.EnableCrawl(true);
			}
			disabledCrawl = false;
			currentPull = 0f;
		}

		private void AimArrow()
		{
			displayArrow.transform.LookAt(this.transform);
		}

		private void AimBow()
		{
			// Forward runs from the string hand to the bow hand, with the bow hand's forward as
			// up.
			transform.rotation = Quaternion.LookRotation(bowHand.transform.position - stringHand.transform.position, bowHand.transform.TransformDirection(Vector3.forward));
		}

		private void PullString()
		{
			// Hands 0.6 apart with pullOffset 0.2 and pullMultiplier 2 give 0.8; hands 1.0 apart
			// give 1.6, clamped to maxPullDistance 1.1. The same value sets the animation time
			// here and the launch speed in FireArrow.
			currentPull = Mathf.Clamp((Vector3.Distance(bowHand.transform.position, stringHand.position) - pullOffset) * pullMultiplier, 0, maxPullDistance);
			bowAnimation.SetTime(currentPull);
			// A change over 0.009 per frame counts as movement and gets sound plus haptics on both
			// hands. A string held still stops the audio.
			if (Mathf.Abs (currentPull - previousPull) > 0.009f)
			{
				if (pullClip != null && audioSource != null)
				{
					audioSource.clip = pullClip;
					if (!audioSource.isPlaying)
					{
						audioSource.PlayOneShot(pullClip);
					}
				}
				VRTK_ControllerHaptics.TriggerHapticPulse(VRTK_ControllerReference.GetControllerReference(bowHand.gameObject), bowVibration);
				VRTK_ControllerHaptics.TriggerHapticPulse(VRTK_ControllerReference.GetControllerReference(stringHand.gameObject), stringVibration);
				
			}
			else if(audioSource != null)
			{
				audioSource.Stop();
			}
			previousPull = currentPull;
		}

		private void PlayFireAudio()
		{
			if (audioSource == null || fireClip == null)
			{
				return;
			}
			audioSource.clip = fireClip;
			// With the default minPitch and maxPitch both 1, the pitch never varies.
			audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
			audioSource.Play();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			UnbindEvents();
			// Stopping coroutines here ends a draw in progress without firing; ResetBow then
			// clears the pull and restores crawl.
			StopAllCoroutines();
			drawStringCoroutine = null;
			ResetBow();
		}

	}
}
