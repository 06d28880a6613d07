/*
 * While active, casts a ray from this object's position along its forward axis into a
 * RaycastInputEvents target every LateUpdate, and forwards use and unuse of a VRTK interactable as
 * action down and up. Input turns on in Start if inputActiveOnStart is set, or through the grab
 * and ungrab handlers. Handlers are attached in OnEnable and removed in OnDisable, so a disabled
 * component gets no interactable events.
 */
using UnityEngine;
using VRTK;

public class RaycastInput : MonoBehaviour {
    [SerializeField] private RaycastInputEvents target;

    [HideInInspector] public bool active = false;
    [SerializeField] private bool inputActiveOnStart = false;

    [Tooltip("This is ignored if inputActiveOnGrab and inputDeactivateOnDrop are both false.")]
    [SerializeField] private VRTK_InteractableObject interactable;

    [Tooltip("This is ignored if interactable is undefined")]
    [SerializeField] private bool inputActiveOnGrab = true;

    [Tooltip("This is ignored if interactable is undefined")]
    [SerializeField] private bool inputDeactivateOnDrop = true;

    //Start and Restart input on Start and Enable
    void Start() {
        if(inputActiveOnStart) {
            active = true;
        }
    }

    void OnEnable() {
        if(interactable == null) {
            return;
        }

        // Use and unuse handlers are attached whenever an interactable is set; the two flags
        // decide only the grab handlers.
        interactable.InteractableObjectUsed += new InteractableObjectEventHandler(OnInteractableObjectUsed);
        interactable.InteractableObjectUnused += new InteractableObjectEventHandler(OnInteractableObjectUnused);

        if(inputActiveOnGrab && interactable != null) {
            interactable.InteractableObjectGrabbed += new InteractableObjectEventHandler(OnInteractableObjectGrabbed);
        }
        if(inputDeactivateOnDrop && interactable != null) {
            interactable.InteractableObjectUngrabbed += new InteractableObjectEventHandler(OnInteractableObjectUnGrabbed);
        }
    }

    void LateUpdate() {
        if(!active) {
            return;
        }

        // target must be assigned whenever active is true, as this runs every frame.
        target.SendRaycast(new Ray(transform.position, transform.forward));
    }

    void OnInteractableObjectGrabbed(object sender, InteractableObjectEventArgs e) {
        active = true;
    }

    void OnInteractableObjectUnGrabbed(object sender, InteractableObjectEventArgs e) {
        active = false;
    }

    void OnInteractableObjectUsed(object sender, InteractableObjectEventArgs e) {
        // Use is ignored while inactive, so with grab activation, using the object before it is
        // grabbed sends nothing.
        if(active) {
            target.SendActionDown(new Ray(transform.position, transform.forward));
        }
    }

    void OnInteractableObjectUnused(object sender, InteractableObjectEventArgs e) {
        if(active) {
            target.SendActionUp();
        }
    }

    void OnDisable() {
        if(interactable == null) {
            return;
        }

        interactable.InteractableObjectUsed -= new InteractableObjectEventHandler(OnInteractableObjectUsed);
        interactable.InteractableObjectUnused -= new InteractableObjectEventHandler(OnInteractableObjectUnused);
        // Removing a handler that was never added, such as the grab handler when inputActiveOnGrab
        // is false, has no effect.
        interactable.InteractableObjectGrabbed -= new InteractableObjectEventHandler(OnInteractableObjectGrabbed);
        interactable.InteractableObjectUngrabbed -= new InteractableObjectEventHandler(OnInteractableObjectUnGrabbed);
    }
}
