/*
 * Turns a grabbable object into a paper plane. While it is held, it tracks its own speed each
 * physics step. On release, it launches with an upward-biased force scaled from that speed. Each
 * physics step afterwards, the script moves it forward with gravity off, adds extra downward force
 * after gravityTime, and in glider mode also rotates it and slows it as the nose dips. Any
 * collision ends the flight and hands the body back to normal physics.
 */
namespace VRTK.Examples
{

    using UnityEngine;

    public class BabyVRTK_PaperAirPlane : VRTK_InteractableObject
    {

        public float        intMovementSpeed = 20f;
	    public float        gravityTime      = 1.3f;
        public float        rotationSpeed    = 200f;
        public float        movementSpeed    = 6f;
        public float        addGravity       = 5f;
        public float        gliderTimer      = 2f;
        public bool         glider;
        public Rigidbody    rb;

        private VRTK_ControllerReference controllerReference;
        /// <summary>
        /// Scales the measured hand speed at release; 0.5 halves it.
        /// </summary>
        private float         throwMagnifier   = 0.5f;
        private float[]       randomRotations  = new float[3];
        private bool          thrown;
        private bool          grabbed;
        private float         timer;
        private Vector3       lastPosition     = Vector3.zero;
        private float         throwForce;
        private float         tiltSlowdown;
        private bool          tilted;

        private void Start()
        {
            rb = GetComponent<Rigidbody>();
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();	
            // Flight runs only after a release faster than 1 unit per second; otherwise gravity is
            // switched back on every step.
            if(thrown && throwForce > 1f)
            {
                timer += Time.deltaTime;

                if(timer >= gravityTime)
                    rb.AddForce(-Vector3.up * addGravity);

                if(glider)
                {
                    if(timer < gliderTimer)
                        transform.RotateAround(transform.position, transform.right, rotationSpeed * Time.deltaTime);
                    else
                    {
                        transform.RotateAround(transform.position,
                            new Vector3(-transform.right.x + randomRotations[0], -transform.right.y + randomRotations[1],
                                -transform.right.z + randomRotations[2]), rotationSpeed * Time.deltaTime);
                    }

                    var rotation = transform.rotation.eulerAngles.x;
                    // Euler x lies in 0 to 360, so folding values above 180 gives a signed pitch,
                    // for example 350 becomes -10.
                    while(rotation > 180f)
                        rotation -= 360f;

                    if(!tilted && rotation < -10f && rotation > -180f)
                    {
                        // Grows by 0.1 per step while the pitch is below -10 degrees, stopping
                        // once forward speed nears 1.5.
                        if(tiltSlowdown < throwForce - 1.5f)
                            tiltSlowdown += 0.1f;
                    }

                    transform.Translate(transform.forward * (throwForce - tiltSlowdown) * Time.deltaTime, Space.World);
                }
                else
                    transform.Translate(transform.forward * throwForce * Time.deltaTime, Space.World);
            }
            else
                rb.useGravity = true;

            if(grabbed)
            {
                // Displacement over the step time, for example 0.1 units in 0.02 seconds gives 5;
                // zero readings are skipped so the last moving speed is kept.
                var speed = (transform.position - lastPosition).magnitude / Time.deltaTime;
                if(speed != 0)
                    throwForce = speed;

                lastPosition = transform.position;
            }
        }

        public override void Grabbed(VRTK_InteractGrab previousGrabbingObject)
        {
            base.Grabbed(previousGrabbingObject);
            grabbed = true;
        }

        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject)
        {
            base.Ungrabbed(previousGrabbingObject);
            grabbed = false;
            // Clears per-flight state so each throw starts fresh.
            tilted = false;
            tiltSlowdown = 0f;
            timer = 0f;

            throwForce *= throwMagnifier;
            // With a hand speed of 8, throwForce becomes 4 and is added to forward's y, so faster
            // throws launch higher before the force is multiplied by intMovementSpeed.
            var throwDirection = new Vector3(transform.forward.x, transform.forward.y + throwForce, transform.forward.z);
            rb.AddForce(throwDirection * intMovementSpeed);
            // Rotation is frozen and gravity is turned off so only FixedUpdate steers the flight.
            rb.freezeRotation = true;
            rb.useGravity = false;

            thrown = true;
        }

        void OnCollisionEnter(Collision other)
        {
            thrown = false;
            rb.useGravity = true;
            rb.freezeRotation = false;
        }
    }
}
