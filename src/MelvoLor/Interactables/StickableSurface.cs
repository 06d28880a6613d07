using UnityEngine;

namespace MelvoLor.Interactables
{
	/// <summary>
	/// Attach this script to a gameobject to make it a sticky surface that sticky objects (VRTK_StickyGloveInteractorFacade) will interact with.
	/// </summary>
	public class StickableSurface : MonoBehaviour
	{
		/// <summary>
		/// Can this surface stick?
		/// </summary>
		public virtual bool CanStick
		{
			get
			{
				// True by default; subclasses can override this to refuse sticking.
				return true;
			}
		}
	}
}
