/*
 * Sets a per-hand crawl rotation override on the grabbing hand when the primary grab starts, using
 * the left or right vector depending on the grabbing hand. It clears the override on release
 * before the base ungrab handler runs.
 */
using UnityEngine;
using VRTK;

namespace MelvoLor.Interactables
{
	public class ObjectCrawlRotation : ObjectCrawlInteraction
	{
		[SerializeField]
		private Vector3 leftRotationOverride;
		[SerializeField]
		private Vector3 rightRotationOverride;

		protected override void OnPrimaryGrabbed(object sender, InteractableObjectEventArgs e)
		{
			base.OnPrimaryGrabbed(sender, e);

			// When the base set no grabbingHand, no override is applied.
			if (grabbingHand == null)
			{
				return;
			}
			if (VRTKDeviceInfo.IsLeftHand(e.interactingObject))
			{
				grabbingHand.SetCrawlRotationOverride(leftRotationOverride);
			}
			else
			{
				grabbingHand.SetCrawlRotationOverride(rightRotationOverride);
			}
		}

		protected override void OnPrimaryUngrabbed(object sender, InteractableObjectEventArgs e)
		{
			if (grabbingHand != null)
			{
				grabbingHand.StopCrawlRotationOverride();
			}

			base.OnPrimaryUngrabbed(sender, e);
		}
	}
}
