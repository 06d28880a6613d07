/*
 * Passes the spawn point to an assigned MultiStageToggle as its reset point and sets shouldReset
 * on it during Awake.
 */
using UnityEngine;
namespace VRTK.Examples
{
    public class ResetObject : MonoBehaviour
    {
        public Transform spawnPoint;
        public MultiStageToggle multiStageToggle;
        void Awake()
        {
            if (multiStageToggle == null)
            {
                // Without a toggle assigned, nothing is configured.
                return;
            }
            multiStageToggle.shouldReset = true;
            multiStageToggle.resetPoint = spawnPoint;
        }
    }
}
