/*
 * Drives one balloon target: a steady upward force each FixedUpdate lifts it until a
 * Celling-tagged trigger hides balloon and string, turns gravity on and shows the balloon effect.
 * A Floor-tagged trigger freezes the body and swaps the target mesh for its effect. SetTarget
 * restores every part at a spawn point.
 */
using UnityEngine;

public class Target_Balloon : MonoBehaviour
{

    public int balloonID;
    public TargetManager targetManager;
    public Rigidbody balloonPhysics;

    public GameObject balloonMesh;
    public GameObject stringMesh;
    public GameObject targetMesh;

    public GameObject balloonFX;
    public GameObject targetFX;

    public float upForce = 1f;
    private float startUpForce;

    void Awake()
    {
        startUpForce = upForce;
    }

    public void PopBalloon()
    {
        balloonMesh.SetActive(false);
        stringMesh.SetActive(false);
        balloonPhysics.useGravity = true;
        balloonFX.SetActive(true);
    }

    public void PopTarget()
    {
        targetMesh.SetActive(false);
        stringMesh.SetActive(false);
        targetFX.SetActive(true);

        // The one-off force is 10000 times 0.01, so 100 upward, and FixedUpdate then adds only
        // 0.01 per step.
        upForce = 0.01f;
        balloonPhysics.AddForce(10000 * Vector3.up * upForce);
    }

    void FixedUpdate()
    {
        balloonPhysics.AddForce(Vector3.up * upForce);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Celling")
        {
            PopBalloon();
        }

        if (other.tag == "Floor")
        {
            balloonPhysics.useGravity = false;
            balloonPhysics.isKinematic = true;
            PopTarget();
        }
    }

    public void SetTarget(Transform spawnPoint)
    {
        Debug.Log("SetTarget");

        // The body stays kinematic while it is moved and its velocities zeroed, then is released
        // at the end so no earlier motion carries over.
        balloonPhysics.useGravity = false;
        balloonPhysics.isKinematic = true;

        balloonFX.SetActive(false);
        targetFX.SetActive(false);

        gameObject.transform.position = spawnPoint.transform.position;
        gameObject.transform.rotation = spawnPoint.transform.rotation;
        balloonPhysics.velocity = Vector3.zero;
        balloonPhysics.angularVelocity = Vector3.zero;

        balloonMesh.SetActive(true);
        stringMesh.SetActive(true);
        targetMesh.SetActive(true);

        // upForce is reset here, so after PopTarget a respawned balloon floats up again.
        upForce = startUpForce;
        balloonPhysics.isKinematic = false;
    }
}
