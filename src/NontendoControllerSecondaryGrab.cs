/*
 * Handles a second hand grabbing the NontendoController body. The object is re-parented under a
 * helper transform kept midway between both hands and oriented from their positions and facing,
 * and input from both hands is bound. When the second hand lets go, ResetAction returns to a
 * one-hand Attach on the primary hand. OnDropAction tries to grab again at the end of the frame if
 * the grab button is still held.
 */
using UnityEngine;
using System.Collections;
using VRTK;
using VRTK.SecondaryControllerGrabActions;

public class NontendoControllerSecondaryGrab : VRTK_BaseGrabAction
{
    protected VRTK_InteractGrab primaryHand;
    protected VRTK_InteractGrab secondaryHand;

    [SerializeField]
    protected NontendoController controller;

    /// <summary>
    /// Created on the first Initialise and reused by later two-hand grabs.
    /// </summary>
    Transform betweenHands;

    /// <summary>
    /// Gates ProcessUpdate so the helper stops following the hands after a drop.
    /// </summary>
    bool active;

    protected VRTK_InteractableObject interactable;

    protected virtual void Awake()
    {
        isActionable = true;
        isSwappable = false;
        active = false;

        if (controller == null)
        {
            controller = GetComponent<NontendoController>();
        }
    }

    public override void Initialise(VRTK_InteractableObject currentGrabbdObject, VRTK_InteractGrab currentPrimaryGrabbingObject, VRTK_InteractGrab currentSecondaryGrabbingObject, Transform primaryGrabPoint, Transform secondaryGrabPoint)
    {
        base.Initialise(currentGrabbdObject, currentPrimaryGrabbingObject, currentSecondaryGrabbingObject, primaryGrabPoint, secondaryGrabPoint);

        active = true;

        // create transform to be center of both hands

        if (betweenHands == null)
        {
            GameObject betweenHandObject = new GameObject();
            betweenHands = betweenHandObject.transform;
        }

        interactable = currentGrabbdObject;

        secondaryHand = currentSecondaryGrabbingObject;
        primaryHand = currentPrimaryGrabbingObject;

        // disable axis event
        controller.UnbindBothEvents();

        // enable both triggers/primary buttons
        controller.BindLeftHandEvents();
        // Binding both hands after unbinding both leaves each hand subscribed exactly once,
        // whatever the one-hand grab had bound.
        controller.BindRightHandEvents();


        UpdateBetweenHands();
        // UpdateBetweenHands runs first so the helper is already at the midpoint when the object
        // is zeroed under it.
        grabbedObject.transform.SetParent(betweenHands);
        grabbedObject.transform.localPosition = Vector3.zero;
        grabbedObject.transform.localRotation = Quaternion.identity;
    }

    public override void ProcessUpdate()
    {
        base.ProcessUpdate();
        if (!active)
        {
            return;
        }

        UpdateBetweenHands();
    }

    public override void OnDropAction()
    {
        base.OnDropAction();
        active = false;

        // we don't want to actually drop the object, so we regrab it asap
        StartCoroutine(DelayRegrab());
    }

    private IEnumerator DelayRegrab()
    {
        yield return new WaitForEndOfFrame();

        VRTK_ControllerEvents controllerEvents = VRTKDeviceInfo.Right.Events;

        if (VRTKDeviceInfo.IsLeftHand(secondaryHand.gameObject))
        {
            controllerEvents = VRTKDeviceInfo.Left.Events;
        }

        // The interactable's override button wins; otherwise the hand's own grab button is
        // checked.
        VRTK_ControllerEvents.ButtonAlias grabButton = interactable.grabOverrideButton;

        if (grabButton == VRTK_ControllerEvents.ButtonAlias.Undefined)
        {
            grabButton = secondaryHand.grabButton;
        }

        // if key is no longer pressed, do not regrab. might be a problem with pauses/delays
        if (!VRTKDeviceInfo.IsButtonPressed(controllerEvents, grabButton))
        {
            yield break;
        }

        // A regrab is attempted only while the button is held, after the touch has been reset onto
        // this object.
        interactable.isGrabbable = true;

        // this must be done for the grab to work. who knows why i did this
        secondaryHand.interactTouch.ForceStopTouching();
        secondaryHand.interactTouch.ForceTouch(interactable.gameObject);

        // regrab without disabling interactable
        secondaryHand.AttemptGrab();
    }

    public override void ResetAction()
    {
        base.ResetAction();

        // revert to 1 handed grab
        controller.UnbindBothEvents();
        // Unbinding first means the one-hand binding in Attach, when requireBothHands is false,
        // starts from nothing bound.
        controller.Attach(primaryHand.gameObject, interactable.gameObject, primaryHand.controllerAttachPoint);
    }

    void UpdateBetweenHands()
    {
        if (betweenHands == null)
        {
            return;
        }

        // position
        betweenHands.position = (primaryHand.transform.position + secondaryHand.transform.position) / 2f;

        // rotation
        Vector3 rightDirection = VRTKDeviceInfo.Left.Hand.transform.position - VRTKDeviceInfo.Right.Hand.transform.position;

        // The right axis points from the right hand toward the left hand.
        betweenHands.right = rightDirection;

        // taken from /a/19117045 stackoverflow
        float angle = Vector3.SignedAngle(betweenHands.up, (VRTKDeviceInfo.Right.Hand.transform.forward + VRTKDeviceInfo.Left.Hand.transform.forward) / 2f, rightDirection);
        // Rotate with no space argument turns about the helper's local x, which is rightDirection,
        // so only the roll changes: the helper's up swings toward the average of both hands'
        // forward directions.
        betweenHands.Rotate(angle, 0, 0);
    }
}
