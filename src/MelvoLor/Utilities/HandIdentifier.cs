/*
 * Reports the inspector-set isLeftHand flag through the read-only IsLeftHand member of
 * IHandIdentifier.
 */
using VRTK;

namespace MelvoLor.Utilities
{
    public class HandIdentifier : UnityEngine.MonoBehaviour, IHandIdentifier
    {
        public bool isLeftHand;

        #region IHandIdentifier Implementation

        public bool IsLeftHand
        {
            get { return isLeftHand; }
        }

        #endregion
    }
}
