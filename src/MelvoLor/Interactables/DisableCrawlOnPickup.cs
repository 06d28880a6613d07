/*
 * Stops crawling while an object is held. With bothHands set, the left hand module is called with
 * true; otherwise the grabbing hand's own module is called with false. Release calls the matching
 * EnableCrawl.
 */
using UnityEngine;
using VRTK;
namespace MelvoLor.Interactables
{
	public class DisableCrawlOnPickup : ObjectGrabInteraction
	{
		[SerializeField]
		private bool bothHands;


		protected override void OnPrimaryGrabbed(object sender, InteractableObjectEventArgs e)
		{
			if (bothHands)
			{
				BabyParts.LeftHandModule.DisableCrawl(true);
			}
			else
			{
				// The hand side comes from the interacting object, so each grab affects only the
				// module of the hand holding the object.
				var left = VRTKDeviceInfo.IsLeftHand(e.interactingObject);
				if (left)
				{
					BabyParts.LeftHandModule.DisableCrawl(false);
				}
				else
				{
					BabyParts.RightHandModule.DisableCrawl(false);
				}
			}
		}
		protected override void OnPrimaryUngrabbed(object sender, InteractableObjectEventArgs e)
		{
			if (bothHands)
			{
				BabyParts.LeftHandModule.EnableCrawl(true);
			}

			var left = VRTKDeviceInfo.IsLeftHand(e.interactingObject);
			if (left)
			{
				BabyParts.LeftHandModule.EnableCrawl(false);
			}
			else
			{
				BabyParts.RightHandModule.EnableCrawl(false);
			}
		}
	}
}
