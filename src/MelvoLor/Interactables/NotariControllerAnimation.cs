/*
 * Plays a press animation on the body's button models whenever the NotariController reports a
 * primary or joystick button going down; release events are not listened to.
 */
using UnityEngine;
namespace MelvoLor.Interactables {
    public class NotariControllerAnimation : MonoBehaviour
    {
        [SerializeField]
        NotariController controller;

        [SerializeField]
        Animator primaryButtonAnim;
        [SerializeField]
        Animator joystickButtonAnim;

        [SerializeField]
        string stateName = "PressButton";

        private void OnEnable()
        {
            // Falls back to a child controller when none is assigned; OnDisable removes the same
            // handlers added here, so toggling the component does not stack subscriptions.
            if (controller == null)
            {
                controller = GetComponentInChildren<NotariController>();
            }

            controller.PrimaryButtonDown += OnPrimaryButtonPress;

            controller.JoystickButtonDown += OnJoystickButtonPress;
        }

        private void OnDisable()
        {
            if (controller != null)
            {
                controller.PrimaryButtonDown -= OnPrimaryButtonPress;

                controller.JoystickButtonDown -= OnJoystickButtonPress;
            }
        }

        // soooo lazy, just wanted to make sure it worked in game!

        void OnJoystickButtonPress()
        {
            // The 0.1 transition duration passed to CrossFade is normalized to the state's length.
            joystickButtonAnim.CrossFade(stateName, 0.1f);
        }

        void OnPrimaryButtonPress()
        {
            primaryButtonAnim.CrossFade(stateName, 0.1f);
        }
    }
}
