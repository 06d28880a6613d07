// Stand-in of the VR device: the headset and controllers that the host registers, as the toolkit's device finder reports them
using UnityEngine;

namespace VRTK
{
    public abstract class SDK_BaseController : ScriptableObject
    {
        public enum ControllerHand
        {
            None,
            Left,
            Right
        }

        public enum ControllerType
        {
            Undefined,
            SteamVR_ViveWand,
            SteamVR_OculusTouch,
            Oculus_OculusTouch
        }
    }

    /// <summary>
    /// Answers from the rig registered with RegisterRig; the registration is dropped when the host
    /// clears the scene. Each controller object is both the actual controller and the script alias.
    /// </summary>
    public class VRTK_DeviceFinder : MonoBehaviour
    {
        public enum Headsets
        {
            Unknown,
            OculusRift,
            OculusRiftCV1,
            Vive,
            ViveMV,
            ViveDVT
        }

        static Transform headset, headsetCamera, playArea;
        static GameObject left, right, leftModel, rightModel;
        static Headsets headsetType;
        static SDK_BaseController.ControllerType controllerType;

        static VRTK_DeviceFinder()
        {
            Host.Cleared += () => RegisterRig(null, null, null, null, null, Headsets.Unknown, SDK_BaseController.ControllerType.Undefined);
        }

        /// <summary>The host's rig; a controller's model alias defaults to the controller itself.</summary>
        public static void RegisterRig(Transform headset, Transform headsetCamera, Transform playArea, GameObject leftController, GameObject rightController,
            Headsets headsetType, SDK_BaseController.ControllerType controllerType, GameObject leftModelAlias = null, GameObject rightModelAlias = null)
        {
            VRTK_DeviceFinder.headset = headset;
            VRTK_DeviceFinder.headsetCamera = headsetCamera;
            VRTK_DeviceFinder.playArea = playArea;
            left = leftController;
            right = rightController;
            leftModel = leftModelAlias != null ? leftModelAlias : leftController;
            rightModel = rightModelAlias != null ? rightModelAlias : rightController;
            VRTK_DeviceFinder.headsetType = headsetType;
            VRTK_DeviceFinder.controllerType = controllerType;
        }

        public static Transform HeadsetTransform()
        {
            return headset;
        }

        public static Transform HeadsetCamera()
        {
            return headsetCamera;
        }

        public static Transform PlayAreaTransform()
        {
            return playArea;
        }

        /// <summary>
        /// getActual is ignored; VRTK returns the script alias unless it is true.
        /// </summary>
        public static GameObject GetControllerLeftHand(bool getActual = false)
        {
            return left;
        }

        public static GameObject GetControllerRightHand(bool getActual = false)
        {
            return right;
        }

        public static GameObject GetModelAliasController(GameObject givenController)
        {
            if (givenController != null && givenController == left)
            {
                return leftModel;
            }
            if (givenController != null && givenController == right)
            {
                return rightModel;
            }
            return null;
        }

        public static bool IsControllerLeftHand(GameObject checkController)
        {
            return IsControllerOfHand(checkController, SDK_BaseController.ControllerHand.Left);
        }

        /// <summary>Whether the object is the hand's controller or its model alias.</summary>
        public static bool IsControllerOfHand(GameObject checkController, SDK_BaseController.ControllerHand hand)
        {
            if (checkController == null)
            {
                return false;
            }
            if (hand == SDK_BaseController.ControllerHand.Left)
            {
                return checkController == left || checkController == leftModel;
            }
            return hand == SDK_BaseController.ControllerHand.Right && (checkController == right || checkController == rightModel);
        }

        /// <summary>
        /// summary is ignored, so the registered type comes back as is, whereas VRTK with summary
        /// true folds the variants into a broader type.
        /// </summary>
        public static Headsets GetHeadsetType(bool summary = false)
        {
            return headsetType;
        }

        /// <summary>
        /// Both hands get the one registered type whatever reference is passed, while VRTK looks up
        /// that controller's own type.
        /// </summary>
        public static SDK_BaseController.ControllerType GetCurrentControllerType(VRTK_ControllerReference controllerReference = null)
        {
            return controllerType;
        }
    }
}
