/*
 * Moves a grabbable toy vehicle along a spline path with a Dreamteck SplineFollower, slowing it
 * behind other vehicles and playing an engine loop. It leaves the path when grabbed. Start caches
 * the follower's spline, finding a scene object named "Spline" if none is assigned, and for trucks
 * a second spline named "TruckSpline". Each frame Update runs the following-speed logic, the
 * truck's switch to its own spline and its drop-off near that spline's end, and the motorcycle's
 * animation and self-righting. For motorcycles, Ungrabbed arms `ready` after a gentle release, and
 * OnTriggerEnter with the floor turns that into a short roll that Update slows to a stop.
 */
using UnityEngine;
using VRTK;
using Dreamteck.Splines;

namespace VRTK.Examples
{
    public class BabyVRTK_CarGrab: VRTK_InteractableObject
    {
        /// <summary>
        /// These flags pick which branches run in Update, Grabbed, Ungrabbed and OnTriggerEnter.
        /// </summary>
        public bool truck = false;
        public bool motorcycle = false;
        /// <summary>
        /// Set on the first frame a collision ahead is seen, so oldSpeed records the cruising speed
        /// once and not the reduced speeds of later frames.
        /// </summary>
        private bool slowing;
        private float oldSpeed;
        private SplineFollower splineScript;
        /// <summary>
        /// True while a truck rides the truck spline; it stops the engine loop from restarting and
        /// gates the drop-off check.
        /// </summary>
        private bool truckStart;
        private SplineComputer splineRegular;
        private SplineComputer splineTruck;
        public AudioSource sfx_audioSource;
        public AudioClip sfx_engineLoop;
        private bool playingSound;
        [Tooltip("For trucks only")]
        public AudioClip sfx_truckCrash;
        [Tooltip("Only need to set for motorcycle")]
        public Animator anim;
        /// <summary>
        /// released means the motorcycle is rolling on the floor, ready means a gentle release is
        /// waiting for floor contact, and hightilt is set by Update when the pitch is steep, which
        /// blocks arming.
        /// </summary>
        private bool released = false;
        private bool grabbed = false;
        private bool hightilt = false;
        private bool ready = false;
        private float throwSpeed;
        [Tooltip("How long the motorcycle moves on the ground")]
        public float movementSpeed = 1.5f;
        /// <summary>
        /// Current roll speed: reset to movementSpeed on release and reduced by 0.5 per second, so
        /// 1.5 gives a roll of about 3 seconds unless a non-floor contact sets it to 0.
        /// </summary>
        private float speedTemp = 1.5f;

        protected virtual void Start()
        {
            // Needs a SplineFollower on this object, and an object named "Spline" in the scene
            // when the follower has no computer set.
            splineScript = gameObject.GetComponent<SplineFollower>();
            if(splineScript.computer == null)
            {
                splineScript.computer = GameObject.Find("Spline").GetComponent<SplineComputer>();
            }
            // Remembered so a truck can be put back on the regular spline after using the truck
            // spline.
            splineRegular = splineScript.computer;
            if(truck)
            {
                splineTruck = GameObject.Find("TruckSpline").GetComponent<SplineComputer>();
            }
        }
        protected override void Update()
        {
            base.Update();
            if(splineScript != null && splineScript.autoFollow)
            {
                if(!truckStart)
                {
                    PlayEngineNoise();
                }
                // While CarCollision reports true, speed is matched to the follower of the object
                // returned by CarInFront.
                if (splineScript.computer.CarCollision(gameObject))
                {
                    if (!slowing)
                    {
                        oldSpeed = splineScript.followSpeed;
                        slowing = true;
                    }
                    float followSpeedOfCarInFront = splineScript.computer.CarInFront(gameObject).GetComponent<SplineFollower>().followSpeed;
                    // Example: own speed 1.0 and front 0.5 gives 0.45. Front 0.03 fails the 0.05
                    // floor, and since it is below 0.4 own speed becomes 0.03. Own 0.3 behind
                    // front 0.6 is left as is.
                    if (splineScript.followSpeed > followSpeedOfCarInFront && followSpeedOfCarInFront > 0.05)
                    {
                        splineScript.followSpeed = followSpeedOfCarInFront - 0.05f;
                    }
                    else
                    {
                        if (followSpeedOfCarInFront < 0.4f)
                        {
                            splineScript.followSpeed = followSpeedOfCarInFront;
                        }
                    }
                }
                else
                {
                    // Recovers by 10% per frame until reaching oldSpeed, and can go slightly past
                    // it, e.g. 0.95 becomes 1.045 against 1.0. slowing clears on the first
                    // recovery frame, so a new collision before full recovery records the partly
                    // recovered speed as oldSpeed.
                    if (!splineScript.computer.CarCollision(gameObject) && splineScript.followSpeed < oldSpeed)
                    {
                        splineScript.followSpeed = splineScript.followSpeed * 1.1f;
                        slowing = false;
                    }
                }
            }
            if(truck && splineScript != null && splineScript.autoFollow)
            {
                // Once past 6% of the regular spline, a truck plays the crash clip if set,
                // switches to the truck spline and jumps to a fixed point on it. truckStart keeps
                // this from firing again.
                if (!truckStart && splineScript.clampedPercent > 0.06f)
                {
                    if(sfx_audioSource !=null && sfx_truckCrash != null)
                    {
                        StopEngineNoise();
                        sfx_audioSource.clip = sfx_truckCrash;
                        sfx_audioSource.Play();
                    }
                    truckStart = true;
                    splineScript.computer = splineTruck;
                    splineScript.SetPercent(0.415);
                }
                // At 92% of the truck spline the truck leaves the path and becomes physics-driven.
                // Child 1 is hidden and child 0 is shown at the current position. The regular
                // spline is restored so a later ride starts from it.
                if(truckStart && splineScript.clampedPercent >= 0.92f)
                {
                    // RemoveFollower runs while computer is still the truck spline, before the
                    // regular one is restored.
                    splineScript.computer.RemoveFollower(gameObject);
                    splineScript.SetAutoFollow(false);
                    gameObject.GetComponent<Rigidbody>().isKinematic = false;
                    transform.GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(0).position = transform.position;
                    transform.GetChild(0).localRotation = Quaternion.identity;
                    transform.GetChild(0).gameObject.SetActive(true);
                    splineScript.computer = splineRegular;
                    truckStart = false;
                }
            }
            if(motorcycle && splineScript != null && anim != null)
            {
                if(splineScript.autoFollow)
                {
                    // Wheelie below 5% of the path, normal above 6%; between the two the last
                    // cross-fade stays in effect.
                    double percent = splineScript.clampedPercent;
                    if (percent > 0 && percent < 0.05)
                    {
                        anim.CrossFade("wheelie", 0.3f);
                    }
                    if (percent > 0.06 && percent > 0.06)
                    {
                        anim.CrossFade("normal", 0.3f);
                    }
                }
                else
                {
                    // During a floor roll the motorcycle keeps a wheelie and moves along its
                    // forward direction flattened onto the ground plane. When speedTemp runs out
                    // the roll ends with the normal animation.
                    if(released)
                    {
                        double percent = splineScript.clampedPercent;
                        if (percent > 0 && percent < 0.06)
                        {
                            anim.CrossFade("wheelie", 0.3f);
                        }
                        if (percent > 0.06 && percent > 0.1)
                        {
                            anim.CrossFade("normal", 0.3f);
                        }
                        if (speedTemp > 0)
                        {
                            speedTemp -= Time.deltaTime * 0.5f;
                            transform.Translate(new Vector3(transform.forward.x, 0, transform.forward.z) * speedTemp * Time.deltaTime, Space.World);
                            anim.CrossFade("wheelie", 0.3f);
                        }
                        else
                        {
                            released = false;
                            anim.CrossFade("normal", 0.3f);
                        }
                    }
                    // When neither rolling nor held, the motorcycle eases its roll angle back to
                    // zero and checks for a steep pitch.
                    if(!released)
                    {
                        if(!grabbed)
                        {
                            if(transform.rotation.eulerAngles.z > 5 || transform.rotation.eulerAngles.z < -5)
                            {
                                Quaternion tempRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);
                                transform.rotation = Quaternion.Slerp(transform.rotation, tempRotation, Time.deltaTime * 10);
                            }
                            // Brings the pitch into the range -180 to 180, e.g. 300 becomes -60.
                            float tiltAngle = transform.rotation.eulerAngles.x;
                            for(; tiltAngle > 180; tiltAngle -=360)
                            {

                            }
                            // A pitch between -60 and -170, e.g. 290 read as -70, sets hightilt
                            // and very slowly eases the pitch toward zero.
                            if (tiltAngle < -60 && tiltAngle > -170)
                            {
                                hightilt = true;
                                Quaternion tempRotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
                                transform.rotation = Quaternion.Lerp(transform.rotation, tempRotation, Time.deltaTime * 0.01f);
                            }
                            else
                            {
                                hightilt = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// On the path, a truck first restores its model and regular spline with the same steps as
        /// the drop-off, then the vehicle is detached and the engine is stopped.
        /// </summary>
        public override void Grabbed(VRTK_InteractGrab previousGrabbingObject)
        {
            base.Grabbed(previousGrabbingObject);
            if(splineScript != null)
            {
                if(splineScript.autoFollow)
                {
                    if(truck)
                    {
                        transform.GetChild(1).gameObject.SetActive(false);
                        transform.GetChild(0).position = transform.position;
                        transform.GetChild(0).localRotation = Quaternion.identity;
                        transform.GetChild(0).gameObject.SetActive(true);
                        splineScript.computer = splineRegular;
                        truckStart = false;
                    }
                    splineScript.computer.RemoveFollower(gameObject);
                    splineScript.SetAutoFollow(false);
                    StopEngineNoise();
                }
            }
            if(motorcycle)
            {
                released = false;
                grabbed = true;
                // A regrab cancels a floor roll armed by an earlier gentle release.
                ready = false;
            }
        }
        /// <summary>
        /// Arms the floor roll only when the release speed is under 1 and the motorcycle is not
        /// steeply pitched: 0.6 arms it, 2.0 does not.
        /// </summary>
        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject)
        {
            base.Ungrabbed(previousGrabbingObject);
            if(motorcycle)
            {
                speedTemp = movementSpeed;
                grabbed = false;
                // Needs a Rigidbody; the speed is read at the moment of release.
                throwSpeed = gameObject.GetComponent<Rigidbody>().velocity.magnitude;
                if(!hightilt)
                {
                    if(throwSpeed < 1)
                    {
                        ready = true;
                    }
                }
            }
        }
        /// <summary>
        /// Any trigger contact with an object not tagged Floor or HandCollider sets the roll speed
        /// to 0, so Update ends the roll on the next frame. An armed motorcycle touching Floor is
        /// levelled to its yaw and starts rolling.
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            if(motorcycle)
            {
                if (!(other.gameObject.tag.Equals("Floor")) && !(other.gameObject.tag.Equals("HandCollider")))
                {
                    speedTemp = 0;
                }
                if (ready)
                {
                    if (other.gameObject.tag.Equals("Floor"))
                    {
                        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
                        released = true;
                        ready = false; ;
                    }
                }
            }
            
        }
        public void PlayEngineNoise()
        {
            // If the source now holds another clip, such as the crash clip, and its name lacks the
            // given fragment, playingSound is reset so the engine loop is put back. Without
            // playingSound, the per-frame calls from Update would restart the loop every frame.
            if(sfx_audioSource !=null && sfx_audioSource.clip != null && !sfx_audioSource.clip.Equals(sfx_engineLoop) && !sfx_audioSource.clip.name.Contains("Delorian"))
            {
                playingSound = false;
            }
            if (sfx_audioSource != null && sfx_engineLoop != null && !playingSound )
            {
                sfx_audioSource.loop = true;
                sfx_audioSource.clip = sfx_engineLoop;
                sfx_audioSource.Play();
                playingSound = true;
            }
        }
        /// <summary>
        /// Pauses the source and clears playingSound, so the next PlayEngineNoise calls Play again.
        /// </summary>
        public void StopEngineNoise()
        {
            if (sfx_audioSource != null)
            {
                sfx_audioSource.Pause();
                sfx_audioSource.loop = false;
                playingSound = false;
            }
        }
    }
}
