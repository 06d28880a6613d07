/*
 * An interactable that relays the insert and remove calls made by its snap drop zone to the TV
 * manager's Nontendo game start and stop.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class BabyVRTK_NontendoGameInteractive : VRTK_InteractableObject
    {
        public BabyVRTK_NontendoGameSnapDropZone GameSnapDropZone;
        public TVManager tvManager;
        public void CartageIn()
        {
            tvManager.PlayNontendoGame();
        }
        public void CartageOut(){
            tvManager.StopPlayingNontendoGame();
        }
    }
}
