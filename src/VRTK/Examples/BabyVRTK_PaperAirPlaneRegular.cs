/*
 * Gives a plane that is grabbed and then released one of three scripted flight styles. While the
 * plane is held, FixedUpdate measures the hand speed from step to step. On release that speed is
 * scaled by throwMagnifier, gravity is switched off and rotation is frozen, and the chosen flight
 * runs each physics step. Any collision ends the flight and restores normal physics. If neither
 * paperGlider nor toyPlane is set, Start selects paperPlane.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
    public class BabyVRTK_PaperAirPlaneRegular : VRTK_InteractableObject
    {
        public GameObject achievment;

        private VRTK_ControllerReference controllerReference;

        private Rigidbody rb;

        private bool thrown;

        private bool grabbed;

        private float timer;

        private float throwForce;

        /// <summary>
        /// The release speed is multiplied by this value; for example, a hand moving at 4 units per
        /// second gives a throwForce of 1.
        /// </summary>
        private float throwMagnifier = 0.25f;

        /// <summary>
        /// Seconds of flight before the downward force addGravity is applied on each step.
        /// </summary>
        public float gravityTime = 1.3f;

        private Vector3 lastPosition = Vector3.zero;

        public float addGravity = 5f;

        public float rotationSpeed = 80f;

        public bool paperPlane;

        public bool paperGlider;

        public bool toyPlane;

        private float tiltSlowdown;

        private bool tilted;

        private void Start()
        {
            rb = base.gameObject.GetComponent<Rigidbody>();
            // The style flags are not exclusive, so if several are set, every set style runs on
            // each step.
            if (!paperGlider && !toyPlane)
            {
                paperPlane = true;
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            // A scaled speed of 0.5 or less gets no scripted motion, and the plane falls under
            // normal gravity.
            if (thrown && throwForce > 0.5f)
            {
                if (achievment != null)
                {
                    achievment.SetActive(true);
                }
                timer += Time.deltaTime;
                if (timer >= gravityTime)
                {
                    rb.AddForce(-Vector3.up * addGravity);
                }
                if (paperPlane)
                {
                    // Moves along forward at a quarter of throwForce per second and points the
                    // nose along the rigidbody velocity.
                    base.transform.Translate(((base.transform.forward * throwForce) * 0.25f) * Time.deltaTime, Space.World);
                    Transform transforms = base.transform;
                    transforms.LookAt(base.transform.position + rb.velocity);
                    base.transform.rotation = Quaternion.Slerp(base.transform.rotation, transforms.rotation, Time.deltaTime * 0.5f);
                }
                if (toyPlane)
                {
                    // Pitches about the negative right axis at 60 degrees per second while moving
                    // at twice throwForce.
                    base.transform.RotateAround(base.transform.position, new Vector3(-base.transform.right.x, -base.transform.right.y, -base.transform.right.z), 60f * Time.deltaTime);
                    base.transform.Translate(((base.transform.forward * throwForce) * 2f) * Time.deltaTime);
                }
                if (paperGlider)
                {
                    // Pitches at 200 degrees per second.
                    base.transform.RotateAround(base.transform.position, new Vector3(-base.transform.right.x, -base.transform.right.y, -base.transform.right.z), 200f * Time.deltaTime);
                    float tiltAngle = base.transform.rotation.eulerAngles.x;
                    while (tiltAngle > 180f)
                    {
                        tiltAngle -= 360f;
                    }
                    // While the pitch lies below -10, tiltSlowdown grows by 0.1 per step until it
                    // reaches throwForce minus 1.5. For example, with a throwForce of 3 the
                    // forward speed bottoms out near 1.5.
                    if (!tilted && tiltAngle < -10f && tiltAngle > -180f)
                    {
                        if (tiltSlowdown < throwForce - 1.5f)
                        {
                            tiltSlowdown += 0.1f;
                        }
                    }
                    base.transform.Translate(base.transform.forward * (throwForce - tiltSlowdown) * Time.deltaTime);
                }
            }
            else
            {
                rb.useGravity = true;
            }
            if (grabbed)
            {
                // Hand speed in units per second, taken from the movement since the last step. A
                // zero reading is skipped, so a still final step keeps the last nonzero speed.
                float speed = (base.transform.position - lastPosition).magnitude / Time.deltaTime;
                if (speed != 0f)
                {
                    throwForce = speed;
                }
                lastPosition = base.transform.position;
            }
        }

        public override void Grabbed(VRTK_InteractGrab previousGrabbingObject)
        {
            base.Grabbed(previousGrabbingObject);
            grabbed = true;
        }

        private void OnCollisionEnter(Collision other)
        {
            // Any collision ends the flight, including one with a wall, and returns the plane to
            // normal physics.
            thrown = false;
            rb.useGravity = true;
            rb.freezeRotation = false;
        }

        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject)
        {
            base.Ungrabbed(previousGrabbingObject);
            grabbed = false;
            // Reset the flight timer and the glider slowdown for the new flight.
            timer = 0f;
            tilted = false;
            tiltSlowdown = 0f;
            throwForce *= throwMagnifier;
            rb.freezeRotation = true;
            // With gravity off and rotation frozen, only the scripted motion moves the plane until
            // a collision or the slow-throw branch turns gravity back on.
            rb.useGravity = false;
            thrown = true;
        }
    }
}
