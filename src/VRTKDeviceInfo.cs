/*
 * Gives static, on-demand access to the VR rig through VRTK_DeviceFinder: headset, camera, play
 * area, controller and headset types, and per-hand objects. Almost every getter queries VRTK
 * afresh on each access, so results follow SDK changes but may be null until VRTK has set up the
 * rig. The two cached exceptions are the tagged play-area scripts object and the per-hand tilted
 * child transforms in the nested Left and Right classes. Button queries go from a hand to that
 * hand's VRTK_ControllerEvents and read its pressed or touched flags.
 */
using UnityEngine;
using VRTK;

public static class VRTKDeviceInfo
{
    public static GameObject Head
    {
        get
        {
            // Null when VRTK reports no headset transform; otherwise that transform's GameObject.
            Transform camera = VRTK_DeviceFinder.HeadsetTransform();
            if (camera == null)
                return null;
            return camera.gameObject;
        }
    }

    public static VRTK_DeviceFinder.Headsets HeadsetType
    {
        get { return VRTK_DeviceFinder.GetHeadsetType(); }
    }

    /// <summary>
    /// Looks up the headset camera transform and returns its Camera component. The result is null
    /// if VRTK has no camera transform or if no Camera sits on that object.
    /// </summary>
    public static Camera Camera
    {
        get
        {
            Transform camera = VRTK_DeviceFinder.HeadsetCamera();
            if (camera == null)
                return null;
            return camera.GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Null until VRTK reports a play area transform.
    /// </summary>
    public static GameObject PlayArea
    {
        get
        {
            Transform playArea = VRTK_DeviceFinder.PlayAreaTransform();
            if (playArea == null)
                return null;
            return playArea.gameObject;
        }
    }

    /// <summary>
    /// Cache for the tag lookup below. Once found it is reused; after the object is destroyed,
    /// Unity's null check makes the getter search again.
    /// </summary>
    private static GameObject _playAreaScripts;

    public static GameObject VRTKPlayAreaScripts
    {
        get
        {
            if (_playAreaScripts == null)
                _playAreaScripts = GameObject.FindGameObjectWithTag("VRTKPlayAreaScripts");
            // Checked again after the search, so a missing tagged object logs a warning on every
            // access, not just the first.
            if (_playAreaScripts == null)
                Debug.LogWarning("Tried to find the play area scripts, but no object is tagged \"VRTKPlayAreaScripts\"");
            return _playAreaScripts;
        }
    }

    /// <summary>
    /// Asked of VRTK on each read; the helpers below read it up to twice per call.
    /// </summary>
    public static SDK_BaseController.ControllerType ControllerType
    {
        get { return VRTK_DeviceFinder.GetCurrentControllerType(); }
    }

    /// <summary>
    /// True for Oculus Touch under either the SteamVR or the Oculus SDK; any other value gives
    /// false.
    /// </summary>
    public static bool IsUsingOculusTouch
    {
        get
        {
            return ControllerType == SDK_BaseController.ControllerType.SteamVR_OculusTouch
                   || ControllerType == SDK_BaseController.ControllerType.Oculus_OculusTouch;
        }
    }

    public static bool IsUsingViveWand
    {
        get { return ControllerType == SDK_BaseController.ControllerType.SteamVR_ViveWand; }
    }

    /// <summary>
    /// Matches the two Oculus Rift headset values only.
    /// </summary>
    public static bool IsOculusHeadset
    {
        get
        {
            return HeadsetType == VRTK_DeviceFinder.Headsets.OculusRift
                   || HeadsetType == VRTK_DeviceFinder.Headsets.OculusRiftCV1;
        }
    }

    /// <summary>
    /// Matches the three Vive headset values; any other headset, such as an Oculus one, yields
    /// false.
    /// </summary>
    public static bool IsViveHeadset
    {
        get
        {
            return HeadsetType == VRTK_DeviceFinder.Headsets.Vive
                   || HeadsetType == VRTK_DeviceFinder.Headsets.ViveDVT
                   || HeadsetType == VRTK_DeviceFinder.Headsets.ViveMV;
        }
    }

    /// <summary>
    /// Both side-specific checks below route through here, so hand detection rests on
    /// VRTK_DeviceFinder.IsControllerOfHand alone.
    /// </summary>
    public static bool IsHand(GameObject g, SDK_BaseController.ControllerHand hand)
    {
        return VRTK_DeviceFinder.IsControllerOfHand(g, hand);
    }

    public static bool IsLeftHand(GameObject g)
    {
        return IsHand(g, SDK_BaseController.ControllerHand.Left);
    }

    public static bool IsRightHand(GameObject g)
    {
        return IsHand(g, SDK_BaseController.ControllerHand.Right);
    }

    /// <summary>
    /// Routes a hand to that side's VRTK_ControllerEvents and then to the alias overload. A hand
    /// value other than Left or Right returns false without touching any controller.
    /// </summary>
    public static bool IsButtonPressed(SDK_BaseController.ControllerHand hand,
        VRTK_ControllerEvents.ButtonAlias button)
    {
        switch (hand)
        {
            case SDK_BaseController.ControllerHand.Left:
                return IsButtonPressed(Left.Events, button);
            case SDK_BaseController.ControllerHand.Right:
                return IsButtonPressed(Right.Events, button);
            default:
                return false;
        }
    }

    /// <summary>
    /// Maps each button alias to the matching state flag on the given events component, read at
    /// call time; for example, GripHairline returns gripHairlinePressed.
    /// </summary>
    public static bool IsButtonPressed(VRTK_ControllerEvents events, VRTK_ControllerEvents.ButtonAlias button)
    {
        switch (button)
        {
            case VRTK_ControllerEvents.ButtonAlias.TriggerPress:
                return events.triggerPressed;
            case VRTK_ControllerEvents.ButtonAlias.GripPress:
                return events.gripPressed;
            case VRTK_ControllerEvents.ButtonAlias.TriggerHairline:
                return events.triggerHairlinePressed;
            case VRTK_ControllerEvents.ButtonAlias.GripHairline:
                return events.gripHairlinePressed;
            case VRTK_ControllerEvents.ButtonAlias.TriggerTouch:
                return events.triggerTouched;
            case VRTK_ControllerEvents.ButtonAlias.TriggerClick:
                return events.triggerClicked;
            case VRTK_ControllerEvents.ButtonAlias.TouchpadTouch:
                return events.touchpadTouched;
            case VRTK_ControllerEvents.ButtonAlias.TouchpadPress:
                return events.touchpadPressed;
            case VRTK_ControllerEvents.ButtonAlias.StartMenuPress:
                return events.startMenuPressed;
            case VRTK_ControllerEvents.ButtonAlias.GripTouch:
                return events.gripTouched;
            case VRTK_ControllerEvents.ButtonAlias.GripClick:
                return events.gripClicked;
            case VRTK_ControllerEvents.ButtonAlias.ButtonTwoTouch:
                return events.buttonTwoTouched;
            case VRTK_ControllerEvents.ButtonAlias.ButtonTwoPress:
                return events.buttonTwoPressed;
            case VRTK_ControllerEvents.ButtonAlias.ButtonOneTouch:
                return events.buttonOneTouched;
            case VRTK_ControllerEvents.ButtonAlias.ButtonOnePress:
                return events.buttonOnePressed;
            // Aliases without a listed case report not pressed.
            default:
                return false;
        }
    }

    /// <summary>
    /// Translates a VRRigPart into the live rig object. LeftHand and RightHand use the actual
    /// controller objects from Left.Hand and Right.Hand, not the script objects.
    /// </summary>
    public static GameObject GetPart(VRRigPart part)
    {
        switch (part)
        {
            case VRRigPart.LeftHand:
                return VRTKDeviceInfo.Left.Hand;
            case VRRigPart.RightHand:
                return VRTKDeviceInfo.Right.Hand;
            case VRRigPart.Head:
                return Head;
            case VRRigPart.PlayArea:
                return PlayArea;
            // Unlisted parts give null, as do Head and PlayArea before VRTK resolves them.
            default:
                return null;
        }
    }

    /// <summary>
    /// Same hand mapping as GetPart, keyed by controller hand; returns the actual controller object
    /// or null.
    /// </summary>
    public static GameObject GetHand(SDK_BaseController.ControllerHand hand)
    {
        switch (hand)
        {
            case SDK_BaseController.ControllerHand.Left:
                return VRTKDeviceInfo.Left.Hand;
            case SDK_BaseController.ControllerHand.Right:
                return VRTKDeviceInfo.Right.Hand;
            default:
                return null;
        }
    }

    /// <summary>
    /// Takes the events component from the hand's script object, so it is null when that object or
    /// its component is absent.
    /// </summary>
    public static VRTK_ControllerEvents GetControllerEvents(SDK_BaseController.ControllerHand hand)
    {
        switch (hand)
        {
            case SDK_BaseController.ControllerHand.Left:
                return VRTKDeviceInfo.Left.Events;
            case SDK_BaseController.ControllerHand.Right:
                return VRTKDeviceInfo.Right.Events;
            default:
                return null;
        }
    }

    /// <summary>
    /// Tilt in degrees about the local x axis, applied to the RealHandTransform child of each hand.
    /// </summary>
    private const float realHandRotation = 86f;

    /// <summary>
    /// Left-controller lookups. Every property re-queries VRTK except RealHandTransform, which
    /// caches a child object it creates.
    /// </summary>
    public static class Left
    {
        /// <summary>
        /// Passes true to VRTK for the actual left controller; Scripts below passes false to get
        /// the object that Events reads VRTK_ControllerEvents from.
        /// </summary>
        public static GameObject Hand
        {
            get { return VRTK_DeviceFinder.GetControllerLeftHand(true); }
        }

        public static GameObject Scripts
        {
            get { return VRTK_DeviceFinder.GetControllerLeftHand(false); }
        }

        /// <summary>
        /// Resolved from the actual controller, so it goes through Hand on each read.
        /// </summary>
        public static GameObject Mesh
        {
            get { return VRTK_DeviceFinder.GetModelAliasController(Hand); }
        }

        /// <summary>
        /// Null when the script object is missing; also null if that object has no
        /// VRTK_ControllerEvents.
        /// </summary>
        public static VRTK_ControllerEvents Events
        {
            get
            {
                if (Scripts == null)
                    return null;
                return Scripts.GetComponent<VRTK_ControllerEvents>();
            }
        }

        /// <summary>
        /// Holds the created child. Unity's overloaded null check makes it compare null once the
        /// child is destroyed, for instance along with its controller, so it is rebuilt on the next
        /// read.
        /// </summary>
        private static Transform cachedTransform;

        /// <summary>
        /// Creates the child only once a hand exists. It is parented to the hand with zero offset,
        /// unit scale and the realHandRotation tilt, so it follows the controller and differs from
        /// it only in orientation.
        /// </summary>
        public static Transform RealHandTransform
        {
            get
            {
                if (cachedTransform == null)
                {
                    if (Hand == null)
                        return null;
                    GameObject newRotation = new GameObject("RealLeftHandRotation");
                    cachedTransform = newRotation.transform;
                    cachedTransform.SetParent(Hand.transform);
                    cachedTransform.localPosition = Vector3.zero;
                    cachedTransform.localRotation = Quaternion.Euler(realHandRotation, 0, 0);
                    cachedTransform.localScale    = Vector3.one;
                }

                return cachedTransform;
            }
        }

        /// <summary>
        /// Prefers the tilted child's up axis, then the controller's own, then world up when no
        /// controller exists; Forward and Right below follow the same order.
        /// </summary>
        public static Vector3 RealHandUp
        {
            get
            {
                if (RealHandTransform == null)
                {
                    if (Hand == null)
                        return Vector3.up;
                    return Hand.transform.up;
                }

                return RealHandTransform.up;
            }
        }

        /// <summary>
        /// Falls back to world forward when neither the tilted child nor the controller is
        /// available.
        /// </summary>
        public static Vector3 RealHandForward
        {
            get
            {
                if (RealHandTransform == null)
                {
                    if (Hand == null)
                        return Vector3.forward;
                    return Hand.transform.forward;
                }

                return RealHandTransform.forward;
            }
        }

        /// <summary>
        /// Falls back to world right when neither the tilted child nor the controller is available.
        /// </summary>
        public static Vector3 RealHandRight
        {
            get
            {
                if (RealHandTransform == null)
                {
                    if (Hand == null)
                        return Vector3.right;
                    return Hand.transform.right;
                }

                return RealHandTransform.right;
            }
        }
    }

    /// <summary>
    /// Mirror of Left for the right controller, with its own separate cache, so the two hands never
    /// share a tilted child.
    /// </summary>
    public static class Right
    {
        /// <summary>
        /// Passes true to VRTK for the actual right controller; Scripts below passes false.
        /// </summary>
        public static GameObject Hand
        {
            get { return VRTK_DeviceFinder.GetControllerRightHand(true); }
        }

        public static GameObject Scripts
        {
            get { return VRTK_DeviceFinder.GetControllerRightHand(false); }
        }

        public static GameObject Mesh
        {
            get { return VRTK_DeviceFinder.GetModelAliasController(Hand); }
        }

        public static VRTK_ControllerEvents Events
        {
            get
            {
                if (Scripts == null)
                    return null;
                return Scripts.GetComponent<VRTK_ControllerEvents>();
            }
        }

        /// <summary>
        /// Independent of Left's cache; each side creates and tracks its own child.
        /// </summary>
        private static Transform cachedTransform;

        /// <summary>
        /// Same lazy build as Left: the child is created under the right controller with the shared
        /// realHandRotation tilt, and rebuilt if destroyed.
        /// </summary>
        public static Transform RealHandTransform
        {
            get
            {
                if (cachedTransform == null)
                {
                    if (Hand == null)
                        return null;
                    GameObject newRotation = new GameObject("RealLeftHandRotation");
                    cachedTransform = newRotation.transform;
                    cachedTransform.SetParent(Hand.transform);
                    cachedTransform.localPosition = Vector3.zero;
                    cachedTransform.localRotation = Quaternion.Euler(realHandRotation, 0, 0);
                    cachedTransform.localScale    = Vector3.one;
                }

                return cachedTransform;
            }
        }

        /// <summary>
        /// Up axis of the right-hand tilted child, falling back to the controller's up and then to
        /// world up.
        /// </summary>
        public static Vector3 RealHandUp
        {
            get
            {
                if (RealHandTransform == null)
                {
                    if (Hand == null)
                        return Vector3.up;
                    return Hand.transform.up;
                }

                return RealHandTransform.up;
            }
        }

        /// <summary>
        /// Right-hand forward, with the same fallback order as RealHandUp.
        /// </summary>
        public static Vector3 RealHandForward
        {
            get
            {
                if (RealHandTransform == null)
                {
                    if (Hand == null)
                        return Vector3.forward;
                    return Hand.transform.forward;
                }

                return RealHandTransform.forward;
            }
        }

        /// <summary>
        /// Right-hand right axis, with the same fallback order as RealHandUp.
        /// </summary>
        public static Vector3 RealHandRight
        {
            get
            {
                if (RealHandTransform == null)
                {
                    if (Hand == null)
                        return Vector3.right;
                    return Hand.transform.right;
                }

                return RealHandTransform.right;
            }
        }
    }
}
