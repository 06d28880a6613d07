/*
 * An interactable that relays the insert and remove calls made by its snap drop zone to the TV
 * manager's Notari game start and stop.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class BabyVRTK_NotariGameInteractive : VRTK_InteractableObject
    {
        public BabyVRTK_NotariGameSnapDropZone NotariGameSnapDropZone;
        public TVManager tvManager;
        public void CartageIn()
        {
            tvManager.PlayNotariGame();
        }
        public void CartageOut(){
            tvManager.StopPlayingNotariGame();
        }
    }
}
