/*
 * Every frame while held, it forces the object out of the hand once the grabbing hand reports a
 * collision.
 */
using UnityEngine;

namespace MelvoLor.Interactables
{
	public class ForceDropOnCrawl : ObjectCrawlInteraction
	{
		private void Update()
		{
			if (grabbingHand == null)
			{
				return;
			}

			if (grabbingHand.HandColliding)
			{
				interactable.ForceReleaseGrab();
			}
		}
	}
}
