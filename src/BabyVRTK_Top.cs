/*
 * Simulates a spinning top that spins after it lands on a collider tagged Floor, and only when it
 * lands at a steep negative pitch after a slow release. Ungrabbed arms the landing check and
 * records the release speed, and OnTriggerEnter decides whether to start a spin. FixedUpdate then
 * moves the top and its first child until the spin speed decays to zero. The end of a spin and
 * Grabbed both fold the child's rotation back into the top.
 */
using UnityEngine;
using VRTK;

public class BabyVRTK_Top : VRTK_InteractableObject {
    private float timer;
    private float jumpNum = 1f;
    private bool released, grabbed;
    private bool ready;
    /// <summary>
    /// Spin speed given at the start of each spin; once the speed drops 5 below it, the decay
    /// starts speeding up.
    /// </summary>
    private float maxRotSpeed = 45f;
    private float rotSpeed;
    private float decSpeed = 2f;
    private float spinSpeed = 1.5f;
    private float throwSpeed;
    private Transform child;

	private void Start () {
        // The first child is the part that tilts and orbits the pivot, so the object needs at
        // least one child.
        child = transform.GetChild(0);
	}

    protected override void FixedUpdate() {
        base.FixedUpdate();
        if(released) {
            Vector3 TopPivot = transform.position;
            
            if(rotSpeed > 0) {
                // Clamp at zero so that the reset branch runs on the next step.
                if(rotSpeed - Time.deltaTime * decSpeed < 0) {
                    rotSpeed = 0;
                }
                else {
                    rotSpeed -= Time.deltaTime * decSpeed;
                }
                // Example: starting from 45 with decSpeed 2 and a 0.02 s step, the speed drops by
                // 0.04 per step and falls below 40 after about 125 steps. From then on decSpeed
                // grows by 1 each step, so the spin slows ever faster, and the rotation lock set
                // at spin start is lifted.
                if(rotSpeed < maxRotSpeed - 5) {
                    decSpeed += 50 * Time.deltaTime;
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                }
                transform.position += transform.right * Time.deltaTime * Random.Range(0.9f, 1.5f) * 0.1f;
                transform.Rotate(0, 0, spinSpeed);
                if (child != null) {
                    child.transform.Rotate(0.5f, 0, rotSpeed / 5f);
                    // The child orbits the top's position as it was at the start of this step, at
                    // 15 times the spin speed in degrees per second.
                    child.transform.RotateAround(TopPivot, Vector3.up, rotSpeed * 15f * Time.deltaTime);
                }
            }
            else {
                released = false;
                // Copy the child's world rotation to the top, then re-centre the child with no
                // local rotation, so the visible pose is kept and the hierarchy is reset.
                transform.rotation = child.transform.rotation;
                child.transform.position = transform.position;
                child.transform.localRotation = Quaternion.identity;
            }
        }
    }

    public override void Grabbed(VRTK_InteractGrab previousGrabbingObject) {
        base.Grabbed(previousGrabbingObject);
        released = false;
        grabbed = true;
        
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // An identity local rotation marks a child that has already been reset.
        if(!child.transform.localRotation.Equals(Quaternion.identity)) {
            transform.rotation = child.transform.rotation;
            child.transform.position = transform.position;
            child.transform.localRotation = Quaternion.identity;
        }
    }

    public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject) {
        base.Ungrabbed(previousGrabbingObject);
        grabbed = false;
        ready = true;

        // OnTriggerEnter reads this release speed when the top lands.
        throwSpeed = GetComponent<Rigidbody>().velocity.magnitude;
    }

    public void OnTriggerEnter(Collider other) {
        if(ready && other.gameObject.tag.Equals("Floor")) {
            bool thrownCorrect = true;

            // Unity gives x in the range 0 to 360, and the loop maps it into -180 to 180; for
            // example, 300 becomes -60.
            float angle = transform.rotation.eulerAngles.x;
            while(angle > 180f) {
                angle -= 360;
            }

            // A spin starts only for a pitch between -170 and 0 together with a release speed
            // below 2. Any other landing leaves ready set.
            if(angle < 0f && angle > -170f && throwSpeed < 2f) {
                thrownCorrect = false;
            }

            if(!thrownCorrect) {
                rotSpeed = maxRotSpeed;
                decSpeed = 2f;
                transform.eulerAngles = new Vector3(-90, -90, 90);
                // Locking X and Y leaves the top spinning about Z until the decay lifts the lock.
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                released = true;
                ready = false;
            }
        }
    }
}
