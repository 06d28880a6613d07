/*
 * Turns a grabbed VR body into a two-part controller: the hand that grabs it owns a primary
 * button, and once GrabJoystick runs, the other hand steers a virtual joystick by tilting.
 * StartGrab records which hand is primary and subscribes that hand's button. GrabJoystick
 * subscribes the other hand's button and starts the UpdateAxis coroutine, and ReleaseJoystick and
 * StopGrab undo this setup. Each frame, UpdateAxis turns the free hand's tilt into a normalized
 * axis and mirrors it on joystickPivot. Button state and the axis are kept in fields and reported
 * through C# events, and the release handlers are guarded so a forced release raises no extra up
 * event.
 */
using UnityEngine;
using System.Collections;
using VRTK;
using VRTK.GrabAttachMechanics;

namespace MelvoLor.Interactables {

    public class NotariController : VRTK_ChildOfControllerGrabAttach
    {

        /// <summary>
        /// Reset to identity in ReleaseJoystick, which StopGrab also calls, and written every frame
        /// by UpdateAxis, so it must be assigned before any grab ends.
        /// </summary>
        [Tooltip("This is the transform to rotate for the joystick visual. It is required.")]
        [SerializeField]
        protected Transform joystickPivot;
        /// <summary>
        /// Degrees by which the free hand's up vector is turned about the hand's own right axis
        /// before the forward/back tilt is measured; 0 measures the raw hand up.
        /// </summary>
        [Tooltip("The amount to rotate the hand up direction forward")]
        [SerializeField]
        protected float YAxisAdjust;

        /// <summary>
        /// Tilt is clamped to plus or minus this value and then divided by it, so each axis
        /// component runs from -1 to 1; with 20, a 10 degree tilt gives 0.5. The Range keeps it
        /// above zero so the division is defined.
        /// </summary>
        [Header("Notari Settings")]
        [Range(0.001f, 180)]
        [Tooltip("This is both the maximum angle the hand can be rotated and the maximum angle the joystick visual can be rotated.")]
        [SerializeField]
        protected float maxJoystickAngle = 20;

        /// <summary>
        /// Compared per component, not as a radius: a Vive wand press at (0.5, 0.5) passes, while
        /// one at (0.8, 0) is ignored as a direction press.
        /// </summary>
        [Tooltip("If the touchpad is pressed inside this deadzone, button will be received for the touchpad. This is to prevent turning etc.")]
        [SerializeField]
        protected float touchpadDeadzone =0.7f;

        /// <summary>
        /// Set in StartGrab from the grabbing object; everywhere else the opposite hand is treated
        /// as the joystick hand.
        /// </summary>
        protected bool primaryIsLeft;

        /// <summary>
        /// Cleared only by the release handlers, which use them to suppress up events for presses
        /// that were never reported.
        /// </summary>
        bool primaryButtonPressed, joystickButtonPressed;

        bool joystickGrabbed;



        /// <summary>
        /// Backing field for CurrentAxis; written only through the property so each write raises
        /// AxisChanged.
        /// </summary>
        Vector2 _cAxis;

        protected VRTK_ControllerEvents primaryHandEvents, secondaryHandEvents;

        /// <summary>
        /// Non-null while UpdateAxis runs; GrabJoystick refuses to start a second one while it is
        /// set, and the coroutine clears it when its loop ends.
        /// </summary>
        protected IEnumerator axisCoroutine;

        //**********
        // Events
        //**********

        public delegate void ButtonPress();
        public delegate void Interaction();
        public delegate void Axis(Vector2 newAxis);

        public event ButtonPress PrimaryButtonDown;
        public event ButtonPress PrimaryButtonUp;

        public event ButtonPress JoystickButtonDown;
        public event ButtonPress JoystickButtonUp;

        public event Interaction Grabbed;
        public event Interaction Dropped;

        public event Axis AxisChanged;

        //**********
        // Properties
        //**********

        public Vector2 CurrentAxis
        {
            get
            {
                return _cAxis;
            }
            private set
            {
                // AxisChanged fires on every assignment, even when the value is unchanged, so
                // callers that want change-only events check first, as ReleaseJoystick does.
                _cAxis = value;
                if (AxisChanged != null)
                {
                    AxisChanged(value);
                }
            }
        }
        public bool PrimaryButtonPressed { get { return primaryButtonPressed; } }
        public bool JoystickButtonPressed { get { return joystickButtonPressed; } }
        public bool JoystickGrabbed { get { return joystickGrabbed; } }
        public bool PrimaryIsLeft { get { return primaryIsLeft; } }

        //**********
        // Unity
        //**********

        protected override void Awake()
        {
            base.Awake();
        }

        //**********
        // VRTK
        //**********

        public override bool StartGrab(GameObject grabbingObject, GameObject givenGrabbedObject, Rigidbody givenControllerAttachPoint)
        {
            // Hand detection and binding happen only when the base grab succeeds; a failed grab
            // leaves the previous state untouched.
            bool output = base.StartGrab(grabbingObject, givenGrabbedObject, givenControllerAttachPoint);
            if (output)
            {
                primaryIsLeft = VRTKDeviceInfo.IsLeftHand(grabbingObject);
                // Both hands are resolved here, but only the primary one is subscribed now; the
                // secondary one waits for GrabJoystick.
                primaryHandEvents = primaryIsLeft ? VRTKDeviceInfo.Left.Events : VRTKDeviceInfo.Right.Events;
                secondaryHandEvents = primaryIsLeft ? VRTKDeviceInfo.Right.Events : VRTKDeviceInfo.Left.Events;
                BindPrimaryEvents();

                if (Grabbed != null)
                {
                    Grabbed();
                }
            }
            return output;
        }

        public override void StopGrab(bool applyGrabbingObjectVelocity)
        {
            // Unsubscribing comes before the synthetic releases so no new input arrives
            // mid-teardown; ReleaseJoystick also resets the visual, zeroes the axis and stops the
            // coroutine.
            UnbindAllEvents();
            ReleaseJoystick();
            // A button still held when the body is dropped gets its up event, since its release
            // is no longer heard.
            OnPrimaryButtonRelease(this, new ControllerInteractionEventArgs());

            // Cleared after the unbinds, which still need these references, and before Dropped is
            // raised.
            primaryHandEvents = null;
            secondaryHandEvents = null;

            base.StopGrab(applyGrabbingObjectVelocity);

            if (Dropped != null)
            {
                Dropped();
            }
        }

        protected virtual void BindPrimaryEvents()
        {
            // Oculus Touch uses button one as the primary button; other devices use a touchpad
            // click, which the handler filters by touchpadDeadzone.
            if (VRTKDeviceInfo.IsUsingOculusTouch)
            {
                primaryHandEvents.ButtonOnePressed += OnPrimaryButtonPess;
                primaryHandEvents.ButtonOneReleased += OnPrimaryButtonRelease;
            }
            else
            {
                primaryHandEvents.TouchpadPressed += OnPrimaryButtonPess;
                primaryHandEvents.TouchpadReleased += OnPrimaryButtonRelease;
            }
        }

        protected virtual void UnbindPrimaryEvents()
        {
            // Null when nothing is held, so unbinding before any grab, or twice in a row, does
            // nothing.
            if (primaryHandEvents == null)
                return;

            if (VRTKDeviceInfo.IsUsingOculusTouch)
            {
                primaryHandEvents.ButtonOnePressed -= OnPrimaryButtonPess;
                primaryHandEvents.ButtonOneReleased -= OnPrimaryButtonRelease;
            }
            else
            {
                primaryHandEvents.TouchpadPressed -= OnPrimaryButtonPess;
                primaryHandEvents.TouchpadReleased -= OnPrimaryButtonRelease;
            }
        }

        /// <summary>
        /// Called only from GrabJoystick after its guard, so the handlers are subscribed once per
        /// joystick grab.
        /// </summary>
        protected virtual void BindSecondaryEvents()
        {
            if (VRTKDeviceInfo.IsUsingOculusTouch)
            {
                secondaryHandEvents.ButtonOnePressed += OnJoystickButtonPress;
                secondaryHandEvents.ButtonOneReleased += OnJoystickButtonRelease;
            }
            else
            {
                secondaryHandEvents.TouchpadPressed += OnJoystickButtonPress;
                secondaryHandEvents.TouchpadReleased += OnJoystickButtonRelease;
            }
        }

        protected virtual void UnbindSecondaryEvents()
        {
            if (secondaryHandEvents == null)
                return;

            if (VRTKDeviceInfo.IsUsingOculusTouch)
            {
                secondaryHandEvents.ButtonOnePressed -= OnJoystickButtonPress;
                secondaryHandEvents.ButtonOneReleased -= OnJoystickButtonRelease;
            }
            else
            {
                secondaryHandEvents.TouchpadPressed -= OnJoystickButtonPress;
                secondaryHandEvents.TouchpadReleased -= OnJoystickButtonRelease;
            }
        }

        /// <summary>
        /// Also run from OnDisable so a disabled component stops receiving controller input.
        /// </summary>
        protected void UnbindAllEvents()
        {
            UnbindPrimaryEvents();
            UnbindSecondaryEvents();
        }

        protected void OnPrimaryButtonPess(object sender, ControllerInteractionEventArgs e)
        {
            // Returning early leaves primaryButtonPressed false, so the matching release is
            // ignored too.
            if (VRTKDeviceInfo.IsUsingViveWand)
            {
                if (Mathf.Abs(e.touchpadAxis.x) >touchpadDeadzone || Mathf.Abs(e.touchpadAxis.y) >touchpadDeadzone)
                {
                    return;
                }
            }

            primaryButtonPressed = true;
            if (PrimaryButtonDown != null)
            {
                PrimaryButtonDown();
            }
        }

        protected void OnPrimaryButtonRelease(object sender, ControllerInteractionEventArgs e)
        {
            // Makes release idempotent: StopGrab calls this with empty arguments, and without the
            // flag it would raise PrimaryButtonUp when the button was already up or its press had
            // been filtered.
            if (!primaryButtonPressed) return;

            primaryButtonPressed = false;
            if (PrimaryButtonUp != null)
            {
                PrimaryButtonUp();
            }
        }

        protected void OnJoystickButtonPress(object sender, ControllerInteractionEventArgs e)
        {
            // Same deadzone filter as the primary button, applied to the joystick hand's touchpad.
            if (VRTKDeviceInfo.IsUsingViveWand)
            {
                if (Mathf.Abs(e.touchpadAxis.x) >touchpadDeadzone || Mathf.Abs(e.touchpadAxis.y) >touchpadDeadzone)
                {
                    return;
                }
            }

            joystickButtonPressed = true;
            if (JoystickButtonDown != null)
            {
                JoystickButtonDown();
            }
        }

        protected void OnJoystickButtonRelease(object sender, ControllerInteractionEventArgs e)
        {
            // The guard also covers the synthetic call from ReleaseJoystick.
            if (!joystickButtonPressed) return;

            joystickButtonPressed = false;
            if (JoystickButtonUp != null)
            {
                JoystickButtonUp();
            }
        }

        //**********
        // Notari
        //**********

        public virtual void GrabJoystick()
        {
            // Either flag means a joystick session is active; grabbing again would
            // double-subscribe the secondary buttons and start a second coroutine.
            if (joystickGrabbed || axisCoroutine != null)
            {
                Debug.LogWarning("Attempting to grab the joystick, but it is already grabbed");
                return;
            }

            // Set before the coroutine starts, since UpdateAxis loops only while this flag is
            // true.
            joystickGrabbed = true;
            BindSecondaryEvents();

            axisCoroutine = UpdateAxis();

            StartCoroutine(axisCoroutine);
        }

        public virtual void ReleaseJoystick()
        {
            // Clearing the flag alone would end UpdateAxis only on its next frame; the coroutine
            // is also stopped below, so no later frame overwrites the zeroed axis and visual.
            joystickGrabbed = false;
            
            // reset joystick visual
            joystickPivot.localRotation = Quaternion.identity;

            UnbindSecondaryEvents();
            OnJoystickButtonRelease(this, new ControllerInteractionEventArgs());

            // Assigns only when the axis is nonzero, so releasing a centred stick raises no
            // AxisChanged.
            if (CurrentAxis != Vector2.zero)
            {
                CurrentAxis = Vector2.zero;
            }

            if (axisCoroutine != null)
            {
                // StopAllCoroutines stops every coroutine on this component, not just UpdateAxis.
                StopAllCoroutines();
                axisCoroutine = null;
            }
        }

        /// <summary>
        /// The coroutine for updating the current axis and visually updating the joystick. Start this coroutine.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator UpdateAxis()
        {
            // The free hand is the one opposite primaryIsLeft; its real tracked transform drives
            // the stick.
            Transform hand = primaryIsLeft ? VRTKDeviceInfo.Right.RealHandTransform : VRTKDeviceInfo.Left.RealHandTransform;
            // Ends when the object is no longer grabbed or ReleaseJoystick clears joystickGrabbed;
            // either way, axisCoroutine is cleared after the loop.
            while (grabbedObjectScript.IsGrabbed() && joystickGrabbed)
            {
                // skip every 90 degree turn or more
                if (Vector3.Angle(Vector3.up, hand.up) > 90)
                {
                    // The previous axis and stick pose stay in place while the hand is turned past
                    // sideways.
                    yield return null;
                    continue;
                }

                // temporarily rotate the controller so that our baseline is up + forward
                Quaternion oldRotation = transform.rotation;
                transform.up = Vector3.up;

                // rotate the controller along the y axis
                Vector3 handFlatRight = new Vector3(hand.right.x, 0, hand.right.z).normalized;
                // After this, transform.right lies along the hand's right flattened onto the
                // horizontal plane, and transform.forward is horizontal, giving a level frame that
                // turns with the hand's heading.
                transform.rotation *= Quaternion.FromToRotation(transform.right, handFlatRight);

                // take degrees away from the hand.up debug.drawray to account for the player
                Vector3 adjustedUp = Quaternion.AngleAxis(YAxisAdjust, hand.right) * hand.up;

                // With the hand upright, hand.up is world up, 90 degrees from transform.right
                // about forward, so angleX is 0; leaning the hand 20 degrees toward its right
                // makes the signed angle 70 and angleX 20.
                float angleX = Vector3.SignedAngle(transform.right, hand.up, transform.forward);
                angleX = 90-angleX;

                // Negated so that tipping forward is positive: upright gives -90, negated to 90,
                // so angleY is 0; tipping 10 degrees forward gives -80, negated to 80, so angleY
                // is 10.
                float angleY = -Vector3.SignedAngle(transform.forward, adjustedUp, transform.right);
                angleY = 90-angleY;

                angleX = Mathf.Clamp(angleX, -maxJoystickAngle, maxJoystickAngle);
                angleY = Mathf.Clamp(angleY, -maxJoystickAngle, maxJoystickAngle);

                // apply to the visual stick
                joystickPivot.transform.localRotation = Quaternion.Euler(primaryIsLeft ? angleY : angleX, primaryIsLeft ? angleX : -angleY, 0);

                // Dividing the clamped angles by maxJoystickAngle keeps each component within -1
                // to 1.
                CurrentAxis = new Vector2(angleX/ maxJoystickAngle, angleY/ maxJoystickAngle);

                // Restored before yielding, so the temporary level frame never persists past this
                // frame's update.
                transform.rotation = oldRotation;
                yield return null;
            }
            axisCoroutine = null;
        }

        protected virtual void OnDisable()
        {
            UnbindAllEvents();
        }
    }
}
