/*
 * On Oculus Touch, each grab sets the grabbed interactable's release-grab button to the one chosen
 * in the Inspector; other devices keep theirs.
 */
using MelvoLor.Interactables;
using UnityEngine;

public class BabyVRTK_OculusReleaseButtonOverride : ObjectGrabInteraction
{
    [SerializeField]
    VRTK.VRTK_ControllerEvents.ButtonAlias buttonOverride;
    
    protected override void OnGrabbed(object sender, VRTK.InteractableObjectEventArgs e)
    {
        if(!VRTKDeviceInfo.IsUsingOculusTouch)
        {
            return;
        }

        interactable.releaseGrabOverrideButton = buttonOverride;
    }
}
