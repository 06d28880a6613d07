/*
 * Shifts the held object by positionOffset while the grabbing hand is colliding, and moves it back
 * when the collision ends or the object is released. hasMoved makes the shift happen once per
 * collision instead of every frame.
 */
using UnityEngine;
using VRTK;

namespace MelvoLor.Interactables
{
	public class ObjectCrawlPositionOffset : ObjectCrawlInteraction
	{
		[SerializeField]
		private bool worldSpace;
		[SerializeField]
		private Vector3 positionOffset;
		private bool hasMoved;
		private Vector3 localPositionChange;

		private void Update()
		{
			if (grabbingHand == null)
			{
				return;
			}

			// Move the position of an interactable by the offset when collided
			if (grabbingHand.HandColliding)
			{
				if (!hasMoved)
				{
					MoveOffset();
				}
			}
			else
			{
				if (hasMoved)
				{
					ResetPosition();
				}
			}
		}

		protected override void OnPrimaryUngrabbed(object sender, InteractableObjectEventArgs e)
		{
			if (hasMoved)
			{
				ResetPosition();
			}
			base.OnPrimaryUngrabbed(sender, e);
		}

		private void MoveOffset()
		{
			hasMoved = true;
			var oldLocalPosition = interactable.transform.localPosition;
			if (worldSpace)
			{
				interactable.transform.position += positionOffset;
			}
			else
			{
				interactable.transform.localPosition += positionOffset;
			}
			var newLocalPostion = interactable.transform.localPosition;
			// The change is stored in local space, so ResetPosition undoes it even for world
			// offsets. Example: a world offset of (0,1,0) under a parent scaled by 2 gives a local
			// change of (0,0.5,0).
			localPositionChange = newLocalPostion - oldLocalPosition;
		}

		private void ResetPosition()
		{
			hasMoved = false;
			interactable.transform.localPosition -= localPositionChange;
		}
	}
}
