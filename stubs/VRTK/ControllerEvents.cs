// Stand-in of the VR device: controller buttons and axes (raised by the host), controller references and haptics
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRTK
{
    public struct ControllerInteractionEventArgs
    {
        public VRTK_ControllerReference controllerReference;
        /// <summary>The trigger's pull (0..1), read by OnTriggerAxisChanged.</summary>
        public float buttonPressure;
        public Vector2 touchpadAxis;
    }

    public delegate void ControllerInteractionEventHandler(object sender, ControllerInteractionEventArgs e);

    /// <summary>
    /// One controller's buttons. The host presses, releases and moves them through the On...
    /// methods, which set the state field, fill the args with the controller and its current
    /// touchpad axis, and raise the event.
    /// </summary>
    public class VRTK_ControllerEvents : MonoBehaviour
    {
        public enum ButtonAlias
        {
            Undefined,
            TriggerHairline,
            TriggerTouch,
            TriggerPress,
            TriggerClick,
            GripHairline,
            GripTouch,
            GripPress,
            GripClick,
            TouchpadTouch,
            TouchpadPress,
            ButtonOneTouch,
            ButtonOnePress,
            ButtonTwoTouch,
            ButtonTwoPress,
            StartMenuPress
        }

        /// <summary>
        /// Only the fields with a matching On... method below are changed here; the rest keep
        /// whatever is set from outside, whereas VRTK updates every one of them from the device
        /// each frame.
        /// </summary>
        public bool triggerPressed, triggerTouched, triggerHairlinePressed, triggerClicked;
        public bool gripPressed, gripTouched, gripHairlinePressed, gripClicked;
        public bool touchpadPressed, touchpadTouched;
        public bool buttonOnePressed, buttonOneTouched, buttonTwoPressed, buttonTwoTouched, startMenuPressed;

        Vector2 touchpadAxis;
        float triggerAxis;
        /// <summary>
        /// An alias with no On... method here, such as TriggerClick or StartMenuPress, is stored
        /// but never raised, whereas VRTK's SubscribeToButtonAliasEvent hooks each alias to an
        /// event the device fires.
        /// </summary>
        readonly Dictionary<(ButtonAlias, bool), ControllerInteractionEventHandler> handlers = new Dictionary<(ButtonAlias, bool), ControllerInteractionEventHandler>();

        /// <summary>Every button change, for the interactors on this controller.</summary>
        internal event Action<ButtonAlias, bool> ButtonChanged;

        public event ControllerInteractionEventHandler TriggerPressed { add => Add(ButtonAlias.TriggerPress, true, value); remove => Remove(ButtonAlias.TriggerPress, true, value); }
        public event ControllerInteractionEventHandler TriggerReleased { add => Add(ButtonAlias.TriggerPress, false, value); remove => Remove(ButtonAlias.TriggerPress, false, value); }
        public event ControllerInteractionEventHandler TriggerTouchStart { add => Add(ButtonAlias.TriggerTouch, true, value); remove => Remove(ButtonAlias.TriggerTouch, true, value); }
        public event ControllerInteractionEventHandler TriggerTouchEnd { add => Add(ButtonAlias.TriggerTouch, false, value); remove => Remove(ButtonAlias.TriggerTouch, false, value); }
        public event ControllerInteractionEventHandler GripPressed { add => Add(ButtonAlias.GripPress, true, value); remove => Remove(ButtonAlias.GripPress, true, value); }
        public event ControllerInteractionEventHandler GripReleased { add => Add(ButtonAlias.GripPress, false, value); remove => Remove(ButtonAlias.GripPress, false, value); }
        public event ControllerInteractionEventHandler TouchpadPressed { add => Add(ButtonAlias.TouchpadPress, true, value); remove => Remove(ButtonAlias.TouchpadPress, true, value); }
        public event ControllerInteractionEventHandler TouchpadReleased { add => Add(ButtonAlias.TouchpadPress, false, value); remove => Remove(ButtonAlias.TouchpadPress, false, value); }
        public event ControllerInteractionEventHandler TouchpadTouchStart { add => Add(ButtonAlias.TouchpadTouch, true, value); remove => Remove(ButtonAlias.TouchpadTouch, true, value); }
        public event ControllerInteractionEventHandler TouchpadTouchEnd { add => Add(ButtonAlias.TouchpadTouch, false, value); remove => Remove(ButtonAlias.TouchpadTouch, false, value); }
        public event ControllerInteractionEventHandler ButtonOnePressed { add => Add(ButtonAlias.ButtonOnePress, true, value); remove => Remove(ButtonAlias.ButtonOnePress, true, value); }
        public event ControllerInteractionEventHandler ButtonOneReleased { add => Add(ButtonAlias.ButtonOnePress, false, value); remove => Remove(ButtonAlias.ButtonOnePress, false, value); }
        public event ControllerInteractionEventHandler ButtonTwoPressed { add => Add(ButtonAlias.ButtonTwoPress, true, value); remove => Remove(ButtonAlias.ButtonTwoPress, true, value); }
        public event ControllerInteractionEventHandler ButtonTwoReleased { add => Add(ButtonAlias.ButtonTwoPress, false, value); remove => Remove(ButtonAlias.ButtonTwoPress, false, value); }
        public event ControllerInteractionEventHandler TouchpadAxisChanged;
        public event ControllerInteractionEventHandler TriggerAxisChanged;

        public virtual void OnTriggerPressed(ControllerInteractionEventArgs e) => Button(ButtonAlias.TriggerPress, ref triggerPressed, true, e);
        public virtual void OnTriggerReleased(ControllerInteractionEventArgs e) => Button(ButtonAlias.TriggerPress, ref triggerPressed, false, e);
        public virtual void OnTriggerTouchStart(ControllerInteractionEventArgs e) => Button(ButtonAlias.TriggerTouch, ref triggerTouched, true, e);
        public virtual void OnTriggerTouchEnd(ControllerInteractionEventArgs e) => Button(ButtonAlias.TriggerTouch, ref triggerTouched, false, e);
        public virtual void OnGripPressed(ControllerInteractionEventArgs e) => Button(ButtonAlias.GripPress, ref gripPressed, true, e);
        public virtual void OnGripReleased(ControllerInteractionEventArgs e) => Button(ButtonAlias.GripPress, ref gripPressed, false, e);
        public virtual void OnButtonOnePressed(ControllerInteractionEventArgs e) => Button(ButtonAlias.ButtonOnePress, ref buttonOnePressed, true, e);
        public virtual void OnButtonOneReleased(ControllerInteractionEventArgs e) => Button(ButtonAlias.ButtonOnePress, ref buttonOnePressed, false, e);
        public virtual void OnButtonTwoPressed(ControllerInteractionEventArgs e) => Button(ButtonAlias.ButtonTwoPress, ref buttonTwoPressed, true, e);
        public virtual void OnButtonTwoReleased(ControllerInteractionEventArgs e) => Button(ButtonAlias.ButtonTwoPress, ref buttonTwoPressed, false, e);

        /// <summary>A touchpad press or touch lands where e.touchpadAxis says; the touch's end brings the axis back to zero.</summary>
        public virtual void OnTouchpadPressed(ControllerInteractionEventArgs e)
        {
            touchpadAxis = e.touchpadAxis;
            Button(ButtonAlias.TouchpadPress, ref touchpadPressed, true, e);
        }

        public virtual void OnTouchpadReleased(ControllerInteractionEventArgs e) => Button(ButtonAlias.TouchpadPress, ref touchpadPressed, false, e);

        public virtual void OnTouchpadTouchStart(ControllerInteractionEventArgs e)
        {
            touchpadAxis = e.touchpadAxis;
            Button(ButtonAlias.TouchpadTouch, ref touchpadTouched, true, e);
        }

        public virtual void OnTouchpadTouchEnd(ControllerInteractionEventArgs e)
        {
            touchpadAxis = Vector2.zero;
            Button(ButtonAlias.TouchpadTouch, ref touchpadTouched, false, e);
        }

        public virtual void OnTouchpadAxisChanged(ControllerInteractionEventArgs e)
        {
            touchpadAxis = e.touchpadAxis;
            TouchpadAxisChanged?.Invoke(this, Fill(e));
        }

        public virtual void OnTriggerAxisChanged(ControllerInteractionEventArgs e)
        {
            triggerAxis = e.buttonPressure;
            TriggerAxisChanged?.Invoke(this, Fill(e));
        }

        public virtual Vector2 GetTouchpadAxis()
        {
            return touchpadAxis;
        }

        /// <summary>
        /// Returns the last buttonPressure passed to OnTriggerAxisChanged, zero until the first
        /// call, rather than reading the device as VRTK does.
        /// </summary>
        public virtual float GetTriggerAxis()
        {
            return triggerAxis;
        }

        /// <summary>Adds the callback to the button's press (startEvent) or release event.</summary>
        public virtual void SubscribeToButtonAliasEvent(ButtonAlias givenButton, bool startEvent, ControllerInteractionEventHandler callbackMethod)
        {
            Add(givenButton, startEvent, callbackMethod);
        }

        /// <summary>Removes the callback from the button's press (startEvent) or release event.</summary>
        public virtual void UnsubscribeToButtonAliasEvent(ButtonAlias givenButton, bool startEvent, ControllerInteractionEventHandler callbackMethod)
        {
            Remove(givenButton, startEvent, callbackMethod);
        }

        /// <summary>
        /// Unlike VRTK, whose On... methods only raise the event, this also sets the state field,
        /// and Fill replaces the caller's controllerReference and touchpadAxis with this
        /// controller's; buttonPressure passes through unchanged.
        /// </summary>
        void Button(ButtonAlias button, ref bool state, bool down, ControllerInteractionEventArgs e)
        {
            state = down;
            e = Fill(e);
            ControllerInteractionEventHandler handler;
            if (handlers.TryGetValue((button, down), out handler) && handler != null)
            {
                handler(this, e);
            }
            ButtonChanged?.Invoke(button, down);
        }

        ControllerInteractionEventArgs Fill(ControllerInteractionEventArgs e)
        {
            e.controllerReference = VRTK_ControllerReference.GetControllerReference(gameObject);
            e.touchpadAxis = touchpadAxis;
            return e;
        }

        void Add(ButtonAlias button, bool start, ControllerInteractionEventHandler callback)
        {
            ControllerInteractionEventHandler current;
            handlers.TryGetValue((button, start), out current);
            handlers[(button, start)] = current + callback;
        }

        void Remove(ButtonAlias button, bool start, ControllerInteractionEventHandler callback)
        {
            ControllerInteractionEventHandler current;
            if (handlers.TryGetValue((button, start), out current))
            {
                handlers[(button, start)] = current - callback;
            }
        }
    }

    /// <summary>A registered controller and its hand.</summary>
    public class VRTK_ControllerReference
    {
        public readonly GameObject actual;
        public readonly SDK_BaseController.ControllerHand hand;

        VRTK_ControllerReference(GameObject actual, SDK_BaseController.ControllerHand hand)
        {
            this.actual = actual;
            this.hand = hand;
        }

        /// <summary>The reference of the registered controller that the object is (or is a model of); null for any other object.</summary>
        public static VRTK_ControllerReference GetControllerReference(GameObject controllerReference)
        {
            // A new reference is built on every call, while VRTK keeps one cached reference per
            // controller and hands back the same object.
            if (VRTK_DeviceFinder.IsControllerOfHand(controllerReference, SDK_BaseController.ControllerHand.Left))
            {
                return new VRTK_ControllerReference(VRTK_DeviceFinder.GetControllerLeftHand(true), SDK_BaseController.ControllerHand.Left);
            }
            if (VRTK_DeviceFinder.IsControllerOfHand(controllerReference, SDK_BaseController.ControllerHand.Right))
            {
                return new VRTK_ControllerReference(VRTK_DeviceFinder.GetControllerRightHand(true), SDK_BaseController.ControllerHand.Right);
            }
            return null;
        }

        public static bool IsValid(VRTK_ControllerReference controllerReference)
        {
            return controllerReference != null && controllerReference.actual != null;
        }
    }

    public class VRTK_ControllerHaptics : MonoBehaviour
    {
        /// <summary>Every pulse given to a valid controller, in order (emptied when the host clears the scene).</summary>
        public static readonly List<(VRTK_ControllerReference controller, float strength, float duration, float pulseInterval)> Pulses =
            new List<(VRTK_ControllerReference, float, float, float)>();

        static VRTK_ControllerHaptics()
        {
            Host.Cleared += Pulses.Clear;
        }

        public static void TriggerHapticPulse(VRTK_ControllerReference controllerReference, float strength)
        {
            TriggerHapticPulse(controllerReference, strength, 0f, 0f);
        }

        public static void TriggerHapticPulse(VRTK_ControllerReference controllerReference, float strength, float duration, float pulseInterval)
        {
            // The pulse is only recorded in Pulses, with no vibration as in VRTK; an invalid
            // reference adds nothing.
            if (VRTK_ControllerReference.IsValid(controllerReference))
            {
                Pulses.Add((controllerReference, strength, duration, pulseInterval));
            }
        }
    }
}
