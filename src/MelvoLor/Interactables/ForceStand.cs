/*
 * Holds the player standing between two configured interaction events. Each grab or use handler
 * passes its Action to ToggleStandLock, which starts standing on the start event and stops on the
 * stop event. Crawling and the stand component can be locked for that period. For example, with
 * start set to Grab and stop set to Use, grabbing stands the player, a later grab is ignored, and
 * using the object ends the stand.
 */
using UnityEngine;

namespace MelvoLor.Interactables
{
	public class ForceStand : ObjectUseInteraction
	{
		public enum Action { Grab, PrimaryGrab, SecondaryGrab, Use }
		[SerializeField]
		private Action start = Action.Use;
		[SerializeField]
		private Action stop = Action.Use;
		[SerializeField]
		private bool disableCrawl = true;
		[SerializeField]
		private bool lockStand = true;
		private bool activated;

		protected override void OnGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			ToggleStandLock(Action.Grab);
		}

		protected override void OnPrimaryGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			ToggleStandLock(Action.PrimaryGrab);
		}

		protected override void OnSecondaryGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			ToggleStandLock(Action.SecondaryGrab);
		}

		protected override void OnUsed(object sender, VRTK.InteractableObjectEventArgs e)
		{
			ToggleStandLock(Action.Use);
		}

		private void ToggleStandLock(Action type)
		{
			var crawl = BabyParts.CrawlComponent;
			var stand = BabyParts.StandComponent;
			// If standing and active, look at what we should do
			if (crawl.isStanding && activated)
			{
				print("Reached");
				if (type != stop)
				{
					return;
				}
				print("deactivate");
				activated = false;
				crawl.StopStanding();
				if (disableCrawl)
				{
					crawl.EnableCrawling();
				}
				if (lockStand)
				{
					stand.enabled = true;
				}
			}
			else
			{
				// Events other than start do nothing while not active.
				if (type != start)
				{
					return;
				}
				print("Activated");
				activated = true;
				crawl.Stand();
				if (disableCrawl)
				{
					crawl.DisableCrawling();
				}
				if (lockStand)
				{
					stand.enabled = false;
				}
			}
		}
	}
}
