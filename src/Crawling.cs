using UnityEngine;
using UnityEngine.AI;

// This script mainly positions the player correctly when they are on all fours and moving.
// We use a NavMeshAgent for the main body of the baby and the VRTKRoot is aligned relative to it.
// For height, we use the floor and the players head's position. 
// When we move, rotate, and/or change our movement speed, we move the agent to the correct changes and we move
// VRTKRoot with the same position change. We also keep the VRTKRoot's Y on the same level as the floor, plus a baby
// height. 
// This script is most complicated in the way the headset and VRTKRoot positions are calculated. There's room for
// improvement with speed and smoothness of movement for higher speeds.

public class Crawling : MonoBehaviour
{
    [SerializeField]
    private Transform RealHandLeft, RealHandRight;
    // This is the shared root object between the VRTKRoot and the body.
    [SerializeField]
    private Transform babyRootObject;

    // This is the head's local position when the hands are at the floor.
    [SerializeField]
    private float babyHeadHeightOffset;
    // This finds the floor's height for the VRTKRoot
    [SerializeField]
    private LayerMask floorMask;
    [SerializeField]
    private bool autoHeightAdjust;
    [Tooltip("This is distance from the floorY. X is distance below the floor and should be negative. Y is above and should be positive.")]
    [SerializeField]
    private Vector2 autoAdjustDistance;

    private Transform _headTransform;
    [HideInInspector]
    private NavMeshAgent _navAgent;
    private bool _initialized;
    private float floorY;
    private float currentHeadOffset;

    [HideInInspector]
    public bool isStanding;
    [HideInInspector]
    public bool isDashing;
    [HideInInspector]
    public bool isCrawling;
    [HideInInspector]
    public Vector3 deltaPosition;
    [SerializeField]
    private float standHeight = 0.6f;
    private bool _crawlEnabled = true;

    public float FloorY
    {
        get { return floorY; }
        private set { floorY = value; }
    }
    // Returns the head's transform.
    // If it becomes null, attempts to get it from the headset device info.
    public Transform HeadTransform
    {
        get
        {
            if (_headTransform == null)
            {
                var headObj = VRTKDeviceInfo.Head;
                if (headObj == null)
                    return null;
                _headTransform = headObj.transform;
            }

            return _headTransform;
        }
    }

    public HandModule LeftModule
    {
        get { return BabyParts.LeftHandModule; }
    }

    public HandModule RightModule
    {
        get { return BabyParts.RightHandModule; }
    }
    /// <summary>
    /// For movement
    /// </summary>
    public NavMeshAgent NavAgent
    {
        get { return _navAgent; }
        private set { _navAgent = value; }
    }

    public bool Initialized
    {
        get { return _initialized; }
        private set { _initialized = value; }
    }

    public bool CanCrawl
    {
        get { return _crawlEnabled; }
        set
        {
            if (value)
                EnableCrawling();
            else
                DisableCrawling();
        }
    }

    private void Start()
    {
        NavAgent = GetComponent<NavMeshAgent>();
        // The root and the body share this parent, so moving the parent carries both together.
        BabyParts.VRTKRoot.parent = babyRootObject;
    }

    // Moves the navmesh and the VRTKRoot
    public void Move(Vector3 delta)
    {
        // The agent is clamped to the navmesh, so the actual displacement is measured after
        // moving. Asking for 0.3 forward against a wall that allows 0.1 moves the root by 0.1
        // only.
        Vector3 oldPos = transform.position;
        NavAgent.Move(delta);
        Vector3 change = transform.position - oldPos;
        BabyParts.VRTKRoot.position += change;
        // The floor height follows the agent on slopes without a new raycast.
        FloorY += change.y;
    }

    // Begins to calculate the crawl with crawl speed or a dash.
    public void StartCrawl()
    {
        // Check if crawling is enabled.
        if (!CanCrawl)
        {
            isCrawling = false;
            return;
        }
        else
        {
            // Set whether crawling or not
            if (!isCrawling)
            {
                isCrawling = true;
                // The hands and baby body were all reset to default poses (all fours). 
                // Let's set up the baby body to crawling position and 
                // save these positions to base the VRTKRoot off of.
                InitializeCrawlHeight();
            }
            else // recalibrate height
            {
                // Falling below autoAdjustDistance.x always recalibrates. Rising above .y
                // recalibrates only with autoHeightAdjust. With (-0.1, 0.5), a head 0.6 above the
                // floor triggers only when enabled, and a head 0.15 below it always triggers.
                float heightDiff = HeadTransform.position.y - FloorY;
                if ((autoHeightAdjust && heightDiff > autoAdjustDistance.y) || heightDiff < autoAdjustDistance.x)
                {
                    InitializeCrawlHeight();
                }
            }


        }
        // Reached only when crawling is allowed, because the branch above returns otherwise.
        NavAgent.enabled = true;
        // While dashing, hand input is ignored and the last deltaPosition is reapplied every
        // frame. With neither hand crawling, deltaPosition keeps its old value.
        if (!isDashing)
        {

            // Only left is moving
            if (LeftModule.CrawlingOnHand && !RightModule.CrawlingOnHand)
            {
                deltaPosition = GetHeadFlatForward() * LeftModule.crawlDelta;
                Move(deltaPosition);
            }
            else if (!LeftModule.CrawlingOnHand && RightModule.CrawlingOnHand)
            {
                deltaPosition = GetHeadFlatForward() * RightModule.crawlDelta;
                Move(deltaPosition);
            }
            else if (LeftModule.CrawlingOnHand && RightModule.CrawlingOnHand)
            {
                // Two active hands are averaged: deltas of 0.2 and 0.1 move 0.15 along the flat
                // head direction.
                deltaPosition = GetHeadFlatForward() * ((LeftModule.crawlDelta + RightModule.crawlDelta) / 2);
                Move(deltaPosition);
            }
        }
        else
        {
            Move(deltaPosition);
        }
    }

    // Calculates the body position and relative VRTKRoot position.
    public void InitializeCrawlHeight()
    {
        // This is the VRTKRoot position of crawling
        currentHeadOffset = HeadTransform.localPosition.y * -1f + HeadTransform.localPosition.y / 5f + babyHeadHeightOffset;
        // The offset is -0.8 times the tracked head height plus babyHeadHeightOffset, so the head
        // sits at 0.2 times its real height plus the offset above the agent. A 1.0 head with a 0.5
        // offset puts the root 0.3 below the agent and the head 0.7 above it.
        BabyParts.VRTKRoot.position = new Vector3(BabyParts.VRTKRoot.transform.position.x, transform.position.y + currentHeadOffset, BabyParts.VRTKRoot.transform.position.z);

        // Update does nothing until this flag is set, so no movement happens before the first
        // height setup.
        Initialized = true;
        FindFloor();
    }

    // Primary update function.

    private void Update()
    {
        if (!Initialized)
            return;

        // This moves the agent towards where the player's body is at in all fours.
        if (NavAgent.enabled && HeadTransform != null)
        {
            // The agent follows the head's XZ and keeps its own Y. This runs even while standing,
            // because it comes before the standing return.
            var newPos = new Vector3(HeadTransform.position.x, NavAgent.transform.position.y, HeadTransform.position.z);
            NavAgent.Move(newPos - NavAgent.transform.position);
        }

        if (isStanding)
            return;

        StartCrawl();
    }

    // Move to a position, rotation, and whether or not the player crawls after the teleport.
    // Mainly used for level transitioning.
    public void Teleport(Transform transformPos, bool enableCrawl)
    {
        // Set first, because disabling crawl also disables the agent before the body is placed
        // directly.
        CanCrawl = enableCrawl;

        // Set the body's position.
        transform.position = transformPos.position;

        // Shift the VRTKRoot so the head lands on the new position.
        Vector3 from = transform.position;
        // Subtracting the head's offset from the root makes the head, not the root, land on the
        // target XZ. Y is replaced with the crawl height on the next line.
        from -= (HeadTransform.position - BabyParts.VRTKRoot.position);
        BabyParts.VRTKRoot.position = new Vector3(from.x, transform.position.y + currentHeadOffset, from.z);

        Vector3 headPos = HeadTransform.position;
        Vector3 flatForward = new Vector3(transformPos.forward.x, 0, transformPos.forward.z);

        // Pivoting on the head turns the view to match the target's flat forward while the head
        // stays in place.
        float angle = Vector3.SignedAngle(GetHeadFlatForward(), flatForward, Vector3.up);
        BabyParts.VRTKRoot.RotateAround(headPos, Vector3.up, angle);

        if (enableCrawl)
        {
            // Warp puts the agent on the new spot before the height is recalculated from it.
            NavAgent.Warp(transform.position);
            InitializeCrawlHeight();
        }
    }
    // Double check the floor still
    private void FindFloor()
    {
        RaycastHit hit;

        // This casts up to 12 units down from the body. Hitting nothing, or something not tagged
        // Floor, leaves FloorY unchanged.
        Physics.Raycast(transform.position, -transform.up, out hit, 12f, floorMask);

        if (hit.transform == null)
            return;

        if (hit.transform.CompareTag("Floor"))
        {
             FloorY = hit.point.y;
        }
    }

    // Flat forward can only move on the XZ plane.
    public Vector3 GetHeadFlatForward()
    {
        // When the head looks straight down or up, the flat vector is zero and normalized stays
        // zero, so crawling produces no movement.
        Vector3 flatForward = HeadTransform.forward;
        flatForward = new Vector3(flatForward.x, 0, flatForward.z);
        return flatForward.normalized;
    }

    public void DisableCrawling()
    {
        _crawlEnabled = false;
        NavAgent.enabled = false;
    }

    public void EnableCrawling()
    {
        _crawlEnabled = true;
        NavAgent.enabled = true;
    }

    public void Stand()
    {
        // The guard keeps the root from being raised twice. Stand and StopStanding shift it by the
        // same standHeight, so they cancel out.
        if (isStanding)
            return;

        isCrawling = false;
        isStanding = true;
        BabyParts.VRTKRoot.position = new Vector3(BabyParts.VRTKRoot.transform.position.x, BabyParts.VRTKRoot.transform.position.y + standHeight, BabyParts.VRTKRoot.transform.position.z);
    }
    public void StopStanding()
    {
        if (!isStanding)
            return;

        isStanding = false;
        isCrawling = true;
        BabyParts.VRTKRoot.position = new Vector3(BabyParts.VRTKRoot.transform.position.x, BabyParts.VRTKRoot.transform.position.y - standHeight, BabyParts.VRTKRoot.transform.position.z);
    }

}
