/*
 * Holds the VRTK interactable that subclasses subscribe to. On enable, a missing reference is
 * looked up on this object, then on its children. A warning is logged when the lookup starts, and
 * an error if nothing is found.
 */
using UnityEngine;

namespace MelvoLor.Interactables
{
    public class ObjectInteraction : MonoBehaviour
    {
        [SerializeField] protected VRTK.VRTK_InteractableObject interactable;
        public VRTK.VRTK_InteractableObject Interactable { get { return interactable; } }

        /// <summary>
        /// The shown subclasses call this before subscribing, so the lookup runs first; if it
        /// fails, interactable stays null for them.
        /// </summary>
        protected virtual void OnEnable()
        {
            if(interactable == null)
            {
                Debug.LogWarning("no interactable defined on ObjectGrabInteraction. will attempt to find one.");
                interactable = GetComponent<VRTK.VRTK_InteractableObject>();
                if(interactable == null)
                {
                    interactable = GetComponentInChildren<VRTK.VRTK_InteractableObject>();
                    if(interactable == null)
                    {
                        Debug.LogError("Could not auto find suitable interactable component. please assign in editor.");
                    }
                }
            }
        }
    }
}
