using UnityEngine;
using VRTK;

namespace MelvoLor.Interactables
{
	/// <inheritdoc />
	/// <summary>
	/// An example of a sticky surface that does not actually stick.
	/// </summary>
	public class NoStick : StickableSurface
	{
		/// <summary>
		/// Always false, so this surface never holds sticky objects.
		/// </summary>
		public override bool CanStick
		{
			get
			{
				return false;
			}
		}
	}
}
