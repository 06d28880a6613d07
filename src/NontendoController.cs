/*
 * Attaches a handheld gamepad-style body to a VR hand and turns controller input into its own
 * button and axis events. Grabbing snaps the object to the hand's attach point through Attach, and
 * in one-hand mode binds only that hand; NontendoControllerSecondaryGrab binds both hands when a
 * second hand joins. Left-hand input supplies the axis, right-hand input supplies the left and
 * right buttons, and while a hand is bound some locomotion components in BabyParts are disabled.
 * leftEventsBound and rightEventsBound record what is bound, so stand and dash return only once
 * both hands are unbound.
 */
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;
/// <summary>
/// The required logic for manipulating the in game classes from the physical object.
/// </summary>
public class NontendoController : VRTK_BaseGrabAttach
{
    /// <summary>
    /// Searched for on this object, then on its children, when not assigned; Attach sets it
    /// kinematic.
    /// </summary>
    [SerializeField]
    VRTK_InteractableObject interactable;
    bool leftHand;
    bool leftEventsBound, rightEventsBound;

    Vector2 _currentAxis;

    /// <summary>
    /// True between the left touchpad's press and release; it gates the axis when
    /// requireTouchpadPressForDPad is set.
    /// </summary>
    bool leftTouchpadDown;
    bool touchpadLeftButton; /* button release might be more or less than zero compared to press. yucky */

    /// <summary>
    /// When true, a single-hand grab binds no input, so events flow only after the secondary grab
    /// binds both hands.
    /// </summary>
    public bool requireBothHands = true;
    [SerializeField]
    bool requireTouchpadPressForDPad = true;

    //**********
    // Unity
    //**********

    protected override void Initialise()
    {
        // Held objects are parented rather than tracked, are not climbable and are kinematic.
        tracked = false;
        climbable = false;
        kinematic = true;
    }

    protected override void Awake()
    {
        base.Awake();

        _currentAxis = Vector2.zero;

        if (interactable == null)
        {
            Debug.LogWarning("No interactableObject defined. will attempt to find.");
            interactable = GetComponent<VRTK_InteractableObject>();

            if (interactable == null)
            {
                interactable = GetComponentInChildren<VRTK_InteractableObject>();
                if (interactable == null)
                {
                    Debug.LogError("Could not find interactable, please define in editor.");
                }
            }
        }
    }

    //**********
    // VRTK
    //**********

    public override bool StartGrab(GameObject grabbingObject, GameObject givenGrabbedObject, Rigidbody givenControllerAttachPoint)
    {
        if (base.StartGrab(grabbingObject, givenGrabbedObject, givenControllerAttachPoint))
        {
            Attach(grabbingObject, givenGrabbedObject, givenControllerAttachPoint);
            return true;
        }
        return false;
    }

    public override void StopGrab(bool applyGrabbingObjectVelocity)
    {
        // Released before unbinding; unbinding then re-enables the locomotion components that
        // binding disabled.
        ReleaseObject(applyGrabbingObjectVelocity);
        base.StopGrab(applyGrabbingObjectVelocity);

        UnbindBothEvents();
    }

    public void Attach(GameObject grabbingObject, GameObject givenGrabbedObject, Rigidbody givenControllerAttachPoint)
    {
        leftHand = VRTKDeviceInfo.IsLeftHand(grabbingObject);

        interactable.isKinematic = true;

        // Uses the snap handle for the grabbing hand, falling back to the object's own transform,
        // which makes the offset below zero.
        grabbedSnapHandle = leftHand ? leftSnapHandle : rightSnapHandle;
        if (grabbedSnapHandle == null)
        {
            grabbedSnapHandle = transform;
        }

        givenGrabbedObject.transform.SetParent(givenControllerAttachPoint.transform);
        // The rotation is the attach point's rotation followed by the handle's local Euler angles.
        givenGrabbedObject.transform.rotation = givenControllerAttachPoint.transform.rotation * Quaternion.Euler(grabbedSnapHandle.transform.localEulerAngles);
        // Shifts the object so the snap handle lands on the attach point: if the handle sits 0.1
        // above the object's origin, the origin ends up 0.1 below the attach point.
        givenGrabbedObject.transform.position = givenControllerAttachPoint.transform.position - (grabbedSnapHandle.transform.position - givenGrabbedObject.transform.position);

        if (!requireBothHands)
        {
            if (leftHand)
            {
                BindLeftHandEvents();
            }
            else
            {
                BindRightHandEvents();
            }
        }
    }
   
    //**********
    // Editor XD
    //**********

    public virtual void BindLeftHandEvents()
    {
        // The left hand carries the axis; on Oculus Touch its touchpad press is not tracked,
        // because axis changes pass through there unfiltered.
        VRTK_ControllerEvents events = VRTKDeviceInfo.Left.Events;
        if (events != null)
        {
            events.TouchpadAxisChanged += VRTKAxisChanged;

            if (!VRTKDeviceInfo.IsUsingOculusTouch)
            {
                events.TouchpadPressed += LeftTouchpadPressed;
                events.TouchpadReleased += LeftTouchpadRelease;
            }
        }

        if (BabyParts.LeftHandTurn != null)
        {
            BabyParts.LeftHandTurn.enabled = false;
        }

        if (BabyParts.StandComponent != null)
        {
            BabyParts.StandComponent.enabled = false;
        }

        if (BabyParts.DashBackComponent != null)
        {
            BabyParts.DashBackComponent.enabled = false;
        }

        // Set even when no events object exists, so the unbind bookkeeping stays paired.
        leftEventsBound = true;
    }

    public virtual void BindRightHandEvents()
    {
        VRTK_ControllerEvents events = VRTKDeviceInfo.Right.Events;

        // Oculus Touch offers two physical buttons; other devices split one touchpad click into
        // left and right by where it lands.
        if (VRTKDeviceInfo.IsUsingOculusTouch)
        {
            events.ButtonTwoPressed += LeftButtonDown;
            events.ButtonTwoReleased += LeftButtonUp;
            events.ButtonOnePressed += RightButtonDown;
            events.ButtonOneReleased += RightButtonUp;
        }
        else
        {
            events.TouchpadPressed += RightTouchpadDown;
            events.TouchpadReleased += RightTouchpadUp;
        }

        if (BabyParts.RightHandTurn != null)
        {
            BabyParts.RightHandTurn.enabled = false;
        }

        if (BabyParts.StandComponent != null)
        {
            BabyParts.StandComponent.enabled = false;
        }

        if (BabyParts.DashBackComponent != null)
        {
            BabyParts.DashBackComponent.enabled = false;
        }


        rightEventsBound = true;
    }

    public virtual void UnbindLeftEvents()
    {
        VRTK_ControllerEvents events = VRTKDeviceInfo.Left.Events;
        if (events != null)
        {
            events.TouchpadAxisChanged -= VRTKAxisChanged;

            if (!VRTKDeviceInfo.IsUsingOculusTouch)
            {
                events.TouchpadPressed -= LeftTouchpadPressed;
                events.TouchpadReleased -= LeftTouchpadRelease;
            }
        }

        if (BabyParts.LeftHandTurn != null)
        {
            BabyParts.LeftHandTurn.enabled = true;
        }

        // Stand and dash are restored only when the other hand is also unbound; in
        // UnbindBothEvents the left pass sees the right still bound and leaves them off, then the
        // right pass restores them.
        if (!rightEventsBound)
        {
            if (BabyParts.StandComponent != null)
            {
                BabyParts.StandComponent.enabled = true;
            }

            if (BabyParts.DashBackComponent != null)
            {
                BabyParts.DashBackComponent.enabled = true;
            }

        }

        leftEventsBound = false;
    }

    public virtual void UnbindRightEvents()
    {
        VRTK_ControllerEvents events = VRTKDeviceInfo.Right.Events;
        if (events != null)
        {
            if (VRTKDeviceInfo.IsUsingOculusTouch)
            {
                events.ButtonTwoPressed -= LeftButtonDown;
                events.ButtonTwoReleased -= LeftButtonUp;
                events.ButtonOnePressed -= RightButtonDown;
                events.ButtonOneReleased -= RightButtonUp;
            }
            else
            {
                events.TouchpadPressed -= RightTouchpadDown;
                events.TouchpadReleased -= RightTouchpadUp;
            }
        }

        if (BabyParts.RightHandTurn != null)
        {
            BabyParts.RightHandTurn.enabled = true;
        }

        // Same rule as the left side: stand and dash come back only once neither hand is bound.
        if (!leftEventsBound)
        {
            if (BabyParts.StandComponent != null)
            {
                BabyParts.StandComponent.enabled = true;
            }

            if (BabyParts.DashBackComponent != null)
            {
                BabyParts.DashBackComponent.enabled = true;
            }

        }

        rightEventsBound = false;
    }

    public void UnbindBothEvents()
    {
        UnbindLeftEvents();
        UnbindRightEvents();
    }

    //**********
    // Event
    //**********

    public delegate void AxisChanged(Vector2 newAxis);
    public delegate void Button();

    public event Button OnLeftButtonDown;
    public event Button OnLeftButtonUp;

    public event Button OnRightButtonDown;
    public event Button OnRightButtonUp;

    public Vector2 CurrentAxis
    {
        get
        {
            return _currentAxis;
        }
        private set
        {
            // Only ChangeAxis assigns this, and it also raises OnAxisChanged.
            _currentAxis = value;
        }
    }

    public event AxisChanged OnAxisChanged;

    //**********
    // Invoke
    //**********

    public virtual void LeftButtonDown()
    {
        if (OnLeftButtonDown != null)
        {
            OnLeftButtonDown.Invoke();
        }
    }

    public virtual void LeftButtonUp()
    {
        if (OnLeftButtonUp != null)
        {
            OnLeftButtonUp.Invoke();
        }
    }

    public virtual void RightButtonDown()
    {
        if (OnRightButtonDown != null)
        {
            OnRightButtonDown.Invoke();
        }
    }

    public virtual void RightButtonUp()
    {
        if (OnRightButtonUp != null)
        {
            OnRightButtonUp.Invoke();
        }
    }


    /// <summary>
    /// Stores the axis and notifies listeners on every call, whether or not the value changed.
    /// </summary>
    public void ChangeAxis(Vector2 axis)
    {
        CurrentAxis = axis;
        if (OnAxisChanged != null)
        {
            OnAxisChanged.Invoke(axis);
        }
    }

    //**********
    // Controls
    //**********

    protected void LeftTouchpadPressed(object sender, ControllerInteractionEventArgs e)
    {
        leftTouchpadDown = true;
    }

    protected void LeftTouchpadRelease(object sender, ControllerInteractionEventArgs e)
    {
        leftTouchpadDown = false;
    }

    protected void RightTouchpadDown(object sender, ControllerInteractionEventArgs e)
    {
        // A press at exactly x = 0 counts as the left button.
        if (e.touchpadAxis.x > 0)
        {
            RightButtonDown(sender, e);
            // Recording the side lets the release fire the same side's up event even if the thumb
            // has crossed the centre since the press.
            touchpadLeftButton = false;
        }
        else
        {
            LeftButtonDown(sender, e);
            touchpadLeftButton = true;
        }
    }

    protected void RightTouchpadUp(object sender, ControllerInteractionEventArgs e)
    {
        if (touchpadLeftButton)
        {
            LeftButtonUp(sender, e);
        }
        else
        {
            RightButtonUp(sender, e);
        }
    }

    protected void VRTKAxisChanged(object sender, ControllerInteractionEventArgs e)
    {
        // Oculus Touch thumbsticks need no press, so the axis is forwarded on every change.
        if (VRTKDeviceInfo.IsUsingOculusTouch)
        {
            ChangeAxis(e.touchpadAxis);
            return;
        }
        
        // depending on the settings, only send the axis when the touchpad is pressed
        if (requireTouchpadPressForDPad && leftTouchpadDown)
        {
            // With a press required, movement while the touchpad is up is dropped and the last
            // sent axis stays.
            ChangeAxis(e.touchpadAxis);
        }
        else if (!requireTouchpadPressForDPad)
        {
            ChangeAxis(e.touchpadAxis);
        }
    }

    protected void LeftButtonDown(object sender, ControllerInteractionEventArgs e)
    {
        LeftButtonDown();
    }

    protected void LeftButtonUp(object sender, ControllerInteractionEventArgs e)
    {
        LeftButtonUp();
    }

    protected void RightButtonDown(object sender, ControllerInteractionEventArgs e)
    {
        RightButtonDown();
    }

    protected void RightButtonUp(object sender, ControllerInteractionEventArgs e)
    {
        RightButtonUp();
    }
}
