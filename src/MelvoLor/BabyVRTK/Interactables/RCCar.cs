using MelvoLor.BabyVRTK.Interactables.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace MelvoLor.BabyVRTK.Interactables
{
    /// <summary>
    /// A toy car driven by wheel colliders. Rear wheels, which sit at negative local z, get torque.
    /// Front wheels, at positive z, steer.
    /// </summary>
    public class RCCar : MonoBehaviour
    {
        //Settings
        public float maxAngle = 30f;
        public float maxTorque = 300f;
        public float maxAcceleration = 3f;

        //Movement
        private float acceleration = 0.05f;
        private WheelCollider[] wheels;
        [SerializeField] private RCCarController controller;

        [SerializeField] private float reverseDeadzone = 0.2f;

        [SerializeField] private float fakeMaxTurnDegrees = 1f;

        //Car Variables
        private float movementSpeed;
        
        //Keep track of default position.
        private Vector3 defaultPosition;
        private Quaternion defaultRotation;

        //Start Function.
        public void Start()
        {
            // Wheels are collected in Start while other setup happens in Awake, so FixedUpdate
            // depends on Start having run.
            wheels = GetComponentsInChildren<WheelCollider>();
        }

        //Call this function to reset the car.
        public void ResetCar()
        {
            transform.position = defaultPosition;
            transform.rotation = defaultRotation;
        }

        //Store default variables.
        private void Awake()
        {
            // The pose at Awake is what ResetCar returns to. It does not clear the Rigidbody's
            // velocity.
            defaultPosition = transform.position;
            defaultRotation = transform.rotation;
        }
        
        //Called every fixed time step. Mainly used for movement here.
        private void FixedUpdate()
        {
            Move();
            Turn();
            UpdateWheelVisuals();
        }

        //This function is used to control rear-wheel movement.
        private void Move()
        {
            //Calculate the torque of the car from the controller input.
            float torque = maxTorque * controller.VerticalAxis;

            //Apply this torque only to the rear wheels.
            foreach (WheelCollider wheel in wheels)
            {
                // A wheel at exactly z = 0 gets neither torque nor steering.
                if (wheel.transform.localPosition.z < 0)
                {
                    wheel.motorTorque = torque;
                }
            }
        }

        //Turning mechanic used for steering.
        private void Turn()
        {
            //Calculate the angle based on the current Controller input.
            float steeringAngle = controller.HorizontalAxis * maxAngle;

            //Apply this angle to the front wheels.
            foreach (WheelCollider wheel in wheels)
            {
                if (wheel.transform.localPosition.z > 0)
                {
                    wheel.steerAngle = steeringAngle;
                }
            }
        }

        private void UpdateWheelVisuals()
        {
            //Loop through each wheel and update the rotation of its visual.
            foreach(WheelCollider wheel in wheels)
            {
                //Check if there is a renderer-containing object here.
                if(wheel.transform.childCount <= 0)
                {
                    continue;
                }

                //The wheel renderer is the 0th child. Assign the transform to it.
                Transform wheelRenderer = wheel.transform.GetChild(0);

                //Create two temporary variables for Positional information.
                Vector3 wheelPosition;
                Quaternion wheelRotation;

                //The function GetWorldPose() returns the positional and rotation information of the wheel.
                //It also is more consistent with suspension than getting the collider's transform.
                wheel.GetWorldPose(out wheelPosition, out wheelRotation);

                //Assign the visual position and rotation from the pose, so the wheel follows the suspension.
                wheelRenderer.position = wheelPosition;
                wheelRenderer.rotation = wheelRotation;
            }
        }
    }
}
