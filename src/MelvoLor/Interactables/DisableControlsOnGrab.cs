/*
 * While an object is held by its primary grab, it switches off the BabyParts stand, dash-back and
 * turn components chosen by the flags, and switches them back on at release. Both steps run only
 * when the current headset matches disableFor. The headset condition and flags are the same in
 * both handlers, so re-enabling mirrors disabling as long as neither changes during the hold.
 */
using UnityEngine;
using VRTK;

namespace MelvoLor.Interactables
{
	public class DisableControlsOnGrab : ObjectGrabInteraction
	{
		/// <summary>
		/// Both applies to any headset; Oculus and Vive apply only when VRTKDeviceInfo reports that
		/// headset.
		/// </summary>
		public enum Headsets { Oculus, Vive, Both }

		[SerializeField]
		private bool disableBothHands;
		[SerializeField]
		private Headsets disableFor = Headsets.Both;
		[SerializeField]
		private bool disableStanding = true;
		[SerializeField]
		private bool disableBackUp = true;
		[SerializeField]
		private bool disableTurning = true;

		protected override void OnPrimaryGrabbed(object sender, InteractableObjectEventArgs e)
		{
			base.OnPrimaryGrabbed(sender, e);

			// The grabbing hand's side picks which turn component goes off when disableBothHands
			// is false.
			var left = VRTKDeviceInfo.IsLeftHand(e.interactingObject);
			// Disable?
			if (disableFor == Headsets.Both || (VRTKDeviceInfo.IsOculusHeadset && disableFor == Headsets.Oculus) || (VRTKDeviceInfo.IsViveHeadset && disableFor == Headsets.Vive))
			{
				DoDisable(left);
			}
		}

		/// <summary>
		/// Ungrabbed event.
		/// </summary>
		protected override void OnPrimaryUngrabbed(object sender, InteractableObjectEventArgs e)
		{
			var left = VRTKDeviceInfo.IsLeftHand(e.interactingObject);
			// Disable?
			if (disableFor == Headsets.Both || (VRTKDeviceInfo.IsOculusHeadset && disableFor == Headsets.Oculus) || (VRTKDeviceInfo.IsViveHeadset && disableFor == Headsets.Vive))
			{
				DoEnable(left);
			}
			// Controls are restored before the base ungrab handler runs.
			base.OnPrimaryUngrabbed(sender, e);
		}

		private void DoDisable(bool isLeft)
		{
			if (disableStanding)
			{
				BabyParts.StandComponent.enabled = false;
			}
			if (disableBackUp)
			{
				BabyParts.DashBackComponent.enabled = false;
			}

			if (disableTurning)
			{
				if (disableBothHands)
				{
					BabyParts.LeftHandTurn.enabled = false;
					BabyParts.RightHandTurn.enabled = false;
				}
				else
				{
					// Only the grabbing hand's turn component is disabled, leaving the other hand
					// able to turn.
					var control = isLeft ? BabyParts.LeftHandTurn : BabyParts.RightHandTurn;
					control.enabled = false;
				}
			}
		}

		private void DoEnable(bool isLeft)
		{
			if (disableStanding)
			{
				BabyParts.StandComponent.enabled = true;
			}
			if (disableBackUp)
			{
				BabyParts.DashBackComponent.enabled = true;
			}

			if (disableTurning)
			{
				if (disableBothHands)
				{
					BabyParts.LeftHandTurn.enabled = true;
					BabyParts.RightHandTurn.enabled = true;
				}
				else
				{
					var control = isLeft ? BabyParts.LeftHandTurn : BabyParts.RightHandTurn;
					control.enabled = true;
				}
			}
		}
	}
}
