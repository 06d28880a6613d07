using UnityEngine;

public class CrawlTutorial : MonoBehaviour {

    // NOTES ON HOW IT ACTUALLY WORKS: Because we don't want to keep ourselves at the same height the crawl tutorial
    //      is at the same height no matter whether you are standing, but it tilts if you are looking up/down.

    private Vector3 startPosition; // The position the tutorial starts at
    private Transform headTransform; // The head transform to ref position and orientation
    private float posY; // The height of the tutorial
    private Vector3 velocity; // Spring dampening velocity
    private bool initialized; // We only want to do things once the tutorial initializes

    [SerializeField]
    private float distanceFromHead = 0.5f; // The distance in + - forward direction (-2.5f makes the tutorial
                                         // go behind us). If the player is behind, the animation will play
    [SerializeField]
    private float height = 0.2f; // The relative height of the tutorial to the player's floor position
    [SerializeField]
    private float requiredCrawlDistance = 0.2f; // The required distance the player has to go for the animation
                                                // to play. However, it does not work if you're so much taller than
                                                // normal
    [SerializeField]
    private float springCoefficient = 1.0f; // Spring dampening divides the distance between the current and
                                            // target position of the tutorial until it's relatively close to the
                                            // target position.
    [SerializeField]
    private float dampCoefficient = 1.0f; // Makes sure the velocity isn't reaching infinitiy and making k-
                                          // objects explode. (they actually explode)
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private string animStateName; // This is its animation's state name in the animation controller


    public void Initialize()
    {
        // Needs the head device and a crawl FloorY already set. The height is fixed at this call
        // and does not follow later floor changes or standing.
        headTransform = VRTKDeviceInfo.Head.transform;
        startPosition = new Vector3(headTransform.position.x, 0f, headTransform.position.z);
        // When we crawl the player's height from the floor stays the same no matter the player. We go on all 4's and
        // the tutorial keeps that same vertical distance from the floor.
        posY = BabyParts.CrawlComponent.FloorY + height;
        initialized = true;

        // Get the direction in the x-z plane to position the tutorial
        Vector3 fwd = new Vector3(headTransform.forward.x, 0f, headTransform.forward.z).normalized;
        // Position the tutorial
        transform.position = new Vector3(headTransform.position.x, posY, headTransform.position.z) + fwd * distanceFromHead;

        // Based on the head orientation, figure out where it should be facing rather than its orientation staying
        // consistent. That makes the animation confusing to watch
        Vector3 directionFacingCenter = transform.position - headTransform.position;
        directionFacingCenter = new Vector3(directionFacingCenter.x, 0f, directionFacingCenter.z).normalized;
        // The model's right axis points back toward the head, from which the guide is pushed away
        // horizontally.
        transform.right = -directionFacingCenter;
    }

    private void LateUpdate()
    {
        if (!initialized)
            return;

        // Set the forward-backward direction to face the player's forward so it moves with them
        Vector3 fwd = new Vector3(headTransform.forward.x, 0f, headTransform.forward.z).normalized;
        // Runs in LateUpdate so the target uses the head pose after this frame's movement.
        SpringDampMove(new Vector3(headTransform.position.x, posY, headTransform.position.z) + fwd * distanceFromHead);

        // Same thing, except at the end so that we interpolate between the position between the front and back to get
        // its orientation
        Vector3 directionFacingCenter = transform.position - headTransform.position;
        directionFacingCenter = new Vector3(directionFacingCenter.x, 0f, directionFacingCenter.z).normalized;
        transform.right = -directionFacingCenter;
    }

    // Uses spring dampening to move the tutorial -- a time step of 1/90f leads to too much velocity variance on account
    // of inconsistent frame rate
    void SpringDampMove(Vector3 targetPosition)
    {
        // Essentially, we want to reduce displacement. Force = -displacement. It's an inverse function, but at the
        // same time, we want the slowly moving tutorials to stay closer to the target position. That's why -x * d is
        // there. The signage (-) is negative because springCoefficient and dampCoefficient are non-inverse spring
        // constants
        Vector3 displacement = transform.position - targetPosition;
        // The spring pulls toward the target and the damping resists the last step. With both set
        // to 1, a 0.5 offset, no velocity and a 0.011 frame, the guide moves 0.0055 toward the
        // target.
        Vector3 force = -springCoefficient * displacement - dampCoefficient * velocity;

        // Get the old position to calculate velocity since we're moving the transform
        Vector3 oldPosition = transform.position;
        transform.position += force * Time.deltaTime;
        Vector3 newPosition = transform.position;

        // Velocity is the change over one frame, not divided by deltaTime, so damping acts on
        // per-frame motion.
        velocity = newPosition - oldPosition;
    }

    private void FixedUpdate()
    {
        if (!initialized)
            return;

        // Only horizontal distance from the first head position counts. Once reached, this fires
        // on every fixed step.
        if (Vector3.Distance(new Vector3(headTransform.position.x, 0f, headTransform.position.z), startPosition) >= requiredCrawlDistance)
        {
            anim.CrossFade(animStateName, 0f);
        }
    }

    private void KillMe()
    {
        Destroy(gameObject);
    }
}
