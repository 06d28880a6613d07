/*
 * While an object is held, it turns off collision, and optionally crawling, on the base class's
 * grabbingHand; on release it restores them in reverse order before the base handler runs.
 * bothHands is passed through to decide whether one hand or both are affected.
 */
using UnityEngine;
using VRTK;

namespace MelvoLor.Interactables
{
	public class DisableCrawlCollision : ObjectCrawlInteraction
	{
		[SerializeField]
		private bool bothHands;
		[SerializeField]
		private bool disableCrawl = true;

		/// <summary>
		/// Grabbed event.
		/// </summary>
		protected override void OnPrimaryGrabbed(object sender, InteractableObjectEventArgs e)
		{
			base.OnPrimaryGrabbed(sender, e);
			// When the base set no grabbingHand, nothing is changed.
			if (grabbingHand != null)
			{
				grabbingHand.DisableCollision(bothHands);
				if (disableCrawl)
				{
					grabbingHand.DisableCrawl(bothHands);
				}
			}
		}

		/// <summary>
		/// Ungrabbed event.
		/// </summary>
		protected override void OnPrimaryUngrabbed(object sender, InteractableObjectEventArgs e)
		{
			if (grabbingHand != null)
			{
				if (disableCrawl)
				{
					grabbingHand.EnableCrawl(bothHands);
				}
				grabbingHand.EnableCollision(bothHands);
			}
			base.OnPrimaryUngrabbed(sender, e);
		}
	}
}
