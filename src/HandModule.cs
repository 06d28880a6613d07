/*
 * Makes this object follow a tracked hand and turns that hand into a crawling controller when it
 * is held down near the floor. Update copies the real hand's pose and measures its height against
 * CrawlComponent.FloorY. Inside the crawl band it snaps the hand onto the floor, and it starts
 * UpdateCrawl when the hand sits ahead of the head. UpdateCrawl converts backward hand motion into
 * crawlDelta each frame and tracks a near-head deadzone. Update and UpdateCrawl both schedule
 * DelayedStop, and StopCrawling tears the crawl coroutines down. Crawling and collision are
 * switched off through counted disable and enable requests, optionally applied to both hands.
 */
using System.Collections;
using UnityEngine;
using VRTK;

public class HandModule : MonoBehaviour, MelvoLor.Utilities.IHandIdentifier
{
	[SerializeField]
	private bool isLeftHand = false;
    [SerializeField]
    private float speed = 1.25f;
    [Tooltip("This is the angle relative to head forward in either direction that the hand is allowed to crawl in.")]
    [SerializeField]
    private float maxAngle = 90f;
    [Tooltip("This determines when a crawl starts. A value of 1 is exactly where the floor starts. A value less than 1 is an offset above the floor")]
    [SerializeField]
    private float minimumCrawlDistance = .95f;
    [Tooltip("This is a deadzone used to force the crawl to end if the hands are too far below the floor. A value of 1 is exactly where the floor starts. A value greater than 1 is an offset below the floor.")]
    [SerializeField]
    private float maximumCrawlDistance = 1.25f;
    [Tooltip("This is the amount to move the hand upwards above the floor to avoid clipping")]
    [SerializeField]
    private float handSkinHeight = .045f;
    [Tooltip("If the hand is inside the deadzone and moving slower than this value, crawling will be stopped")]
    [SerializeField]
    private float velocityMinimum = .013f;
    [Tooltip("If the hand is closer to the head than this value, and moving slower than velocity minimum, crawling will be stopped.")]
    [SerializeField]
    private float deadzone = .23f;
    [Tooltip("This is how long it takes for the crawling to be stopped.")]
    [SerializeField]
    private float disableTime = .5f;
    [Tooltip("This is an amount of time that the velocity deadzone will be disabled.")]
    [SerializeField]
    private float crawlMinimumTime = .5f;

    [SerializeField]
    private VRTK_InteractGrab grabActionScript = null;
    [SerializeField]
    private Transform realHand;
    [SerializeField]
    private GameObject visual = null;

    [Tooltip("This is the euler rotation offset used to orient the hand properly when crawling.")]
    [SerializeField]
    private Vector3 crawlHandRotation = new Vector3(0, 90, -90);
    private bool objectRotationOverride = false;
    private Vector3 objectCrawlRotation;

    [HideInInspector]
    public float crawlDelta = 0;

    /// <summary>
    /// The previous frame's head position relative to the play area, flattened and expressed in
    /// play-area local axes.
    /// </summary>
    private Vector3 oldHeadPlayAreaPos;
    private Vector3 oldHandRelativePos;
    private bool _canCrawl = true;
    public bool CrawlEnabled
    {
        get { return _canCrawl; }
        private set
        {
            // Turning crawl off stops a crawl in progress; turning it on only lets Update start a
            // new one.
            if (!value && CrawlingOnHand)
            {
                StopCrawling();
            }
            _canCrawl = value;
        }

    }
    /// <summary>
    /// Number of outstanding DisableCrawl requests; crawl comes back only when EnableCrawl brings
    /// this to 0.
    /// </summary>
    private int objectsCommandingDisableCrawl = 0;

    private bool _colEnabled = true;
    private int objectsCommandingDisableCollision = 0;
    public bool CollisionEnabled
    {
        get { return _colEnabled; }
        private set
        {
            // Disabling collision also drops the colliding state at once.
            if (!value)
                handColliding = false;
            _colEnabled = value;
        }
    }

    public bool CrawlingOnHand
    {
        get { return crawlCoroutine != null; }
    }

    /// <summary>
    /// True during the first crawlMinimumTime seconds of a crawl; UpdateCrawl does not schedule a
    /// deadzone stop while it is set.
    /// </summary>
    private bool justStartedCrawl = false;
    private bool handBelowFloor = false;
    /// <summary>
    /// Stays true after a deadzone stop ends the crawl, so no new crawl starts until Update clears
    /// it when the hand rises out of the floor band.
    /// </summary>
    private bool stoppedInDeadzone = false;
    public bool HandColliding { get { return handColliding; } }
    private bool handColliding = false;

    [SerializeField]
    public HandModule OtherHandModule
    {
        get
        {
            if (isLeftHand)
            {
                return BabyParts.RightHandModule;
            }
            else
            {
                return BabyParts.LeftHandModule;
            }
        }
    }
    private IEnumerator crawlCoroutine, forceContinueCrawlCoroutine, delayedStopCoroutine;

    public float YOffset
    {
        // Floor height plus handSkinHeight, used as the y of the hand while it is snapped to the
        // floor.
        get { return BabyParts.CrawlComponent.FloorY + handSkinHeight; }
    }

    public bool IsLeftHand { get { return isLeftHand; } }

    /// <summary>
    /// Starts the crawling process
    /// </summary>
    private void InitializeCrawl()
    {
        // Baselines for UpdateCrawl's first frame, so its first delta measures motion since this
        // crawl started.
        crawlDelta = 0;
        Vector3 flatPlayAreaPos = new Vector3(VRTKDeviceInfo.PlayArea.transform.position.x, 0, VRTKDeviceInfo.PlayArea.transform.position.z);
        Vector3 flatHeadPos = new Vector3(VRTKDeviceInfo.Head.transform.position.x, 0, VRTKDeviceInfo.Head.transform.position.z);
        oldHeadPlayAreaPos = flatHeadPos - flatPlayAreaPos;
        // Subtracting the play area's position and undoing its rotation keeps motion of the play
        // area itself from reading as head movement.
        oldHeadPlayAreaPos = Quaternion.Inverse(VRTKDeviceInfo.PlayArea.transform.rotation) * oldHeadPlayAreaPos;
        oldHandRelativePos = realHand.position - VRTKDeviceInfo.Head.transform.position;
        oldHandRelativePos = new Vector3(oldHandRelativePos.x, 0, oldHandRelativePos.z);

        // Started before UpdateCrawl because StartCoroutine runs each one up to its first yield at
        // once, so justStartedCrawl is already true on UpdateCrawl's first pass.
        forceContinueCrawlCoroutine = ForceContinueCrawl();
        StartCoroutine(forceContinueCrawlCoroutine);

        crawlCoroutine = UpdateCrawl();
        StartCoroutine(crawlCoroutine);
    }

    /// <summary>
    /// IEnumerator for dealing with the crawling updates
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateCrawl()
    {
        Vector3 newHeadPos;
        Vector3 flatPlayAreaPos;
        Vector3 newHeadPlayAreaPos;
        Vector3 headRelativeVelocity;
        Vector3 newHandRelativePos;
        Vector3 handRelativeVelocity;
        while (gameObject.activeInHierarchy && this.enabled)
        {
            flatPlayAreaPos = new Vector3(VRTKDeviceInfo.PlayArea.transform.position.x, 0, VRTKDeviceInfo.PlayArea.transform.position.z);
            newHeadPos = new Vector3(VRTKDeviceInfo.Head.transform.position.x, 0, VRTKDeviceInfo.Head.transform.position.z);
            newHeadPlayAreaPos = newHeadPos - flatPlayAreaPos;
            newHeadPlayAreaPos = Quaternion.Inverse(VRTKDeviceInfo.PlayArea.transform.rotation) * newHeadPlayAreaPos;
            headRelativeVelocity = newHeadPlayAreaPos - oldHeadPlayAreaPos;
            // The head's movement within the play area is rotated back to world axes so it can be
            // added to the world-space hand offset.
            headRelativeVelocity = VRTKDeviceInfo.PlayArea.transform.rotation * headRelativeVelocity;

            newHandRelativePos = realHand.position - VRTKDeviceInfo.Head.transform.position;
            newHandRelativePos = new Vector3(newHandRelativePos.x, 0, newHandRelativePos.z);
            // Adding the head's own motion turns the change in hand-to-head offset into the hand's
            // motion within the play area.
            handRelativeVelocity = newHandRelativePos + headRelativeVelocity - oldHandRelativePos;

            // Angle between the hand's flat motion and straight backward from the head's view.
            float desiredAngle = Vector3.Angle(-GetHeadFlatForward(), handRelativeVelocity);
            if (desiredAngle < 90)
            {
                // Projects the motion onto the backward direction. A 0.02 move straight back gives
                // 0.02 * 1.25 = 0.025, and the same move at 60 degrees gives 0.0125. Motion at 90
                // degrees or more gives 0.
                float crawldir = Mathf.Cos(desiredAngle * Mathf.Deg2Rad) * handRelativeVelocity.magnitude;
                crawlDelta = crawldir * speed;
            }
            else
            {
                crawlDelta = 0;
            }
            oldHeadPlayAreaPos = newHeadPlayAreaPos;
            oldHandRelativePos = realHand.position - VRTKDeviceInfo.Head.transform.position;
            oldHandRelativePos = new Vector3(oldHandRelativePos.x, 0, oldHandRelativePos.z);

            // The hand is within deadzone of the head horizontally and is either barely moving or
            // moving forward, so the crawl counts as stalled.
            if (newHandRelativePos.magnitude <= deadzone && (handRelativeVelocity.magnitude - velocityMinimum < 0 || desiredAngle >= 90))
            {
                stoppedInDeadzone = true;
            }
            else if ((stoppedInDeadzone && newHandRelativePos.magnitude > deadzone) || (desiredAngle < 90 && handRelativeVelocity.magnitude - velocityMinimum >= 0))
            {
                // Leaving the deadzone or pulling back fast enough clears the stall. A pending
                // stop is cancelled only when the hand is not below the floor, since that stop
                // belongs to the below-floor case.
                stoppedInDeadzone = false;
                if (!handBelowFloor && delayedStopCoroutine != null)
                {
                    StopCoroutine(delayedStopCoroutine);
                    delayedStopCoroutine = null;
                }
            }

            // A stall schedules one DelayedStop, unless the crawl has just started or a stop is
            // already pending.
            if (!justStartedCrawl && stoppedInDeadzone && delayedStopCoroutine == null)
            {
                delayedStopCoroutine = DelayedStop();
                StartCoroutine(delayedStopCoroutine);
            }

            yield return null;
        }
        // Reached when the object or component is switched off; clearing the reference makes
        // CrawlingOnHand report false.
        crawlCoroutine = null;
        yield break;
    }

    /// <summary>
    /// Stops the crawling process
    /// </summary>
    private void StopCrawling()
    {
        // Resets the per-crawl flags and timers so the next InitializeCrawl starts from a clean
        // state.
        handBelowFloor = false;
        justStartedCrawl = false;
        // Stopping these keeps an unfinished ForceContinueCrawl or DelayedStop from acting on a
        // later crawl.
        if (forceContinueCrawlCoroutine != null)
        {
            StopCoroutine(forceContinueCrawlCoroutine);
        }
        if (delayedStopCoroutine != null)
        {
            StopCoroutine(delayedStopCoroutine);
            delayedStopCoroutine = null;
        }
        if (crawlCoroutine != null)
        {
            StopCoroutine(crawlCoroutine);
            crawlCoroutine = null;
        }
    }



    /// <summary>
    /// Places the crawling controller on the floor below the real hand
    /// </summary>
    private void CollideHand()
    {
        if (!CollisionEnabled) return;
        // Snapping happens only while the NavAgent exists and is enabled; otherwise the hand keeps
        // the real hand's pose set in Update.
        if (BabyParts.CrawlComponent.NavAgent != null && BabyParts.CrawlComponent.NavAgent.enabled)
        {
            handColliding = true;
            // Keeps the real hand's x and z and pins y to YOffset, so the visible hand rests on
            // the floor while the real hand may be below it.
            transform.position = new Vector3(realHand.position.x, YOffset, realHand.position.z);
            transform.rotation = GetCrawlRotation();
        }
    }

    /// <summary>
    /// IEnumerator with the purpose of holding the crawling process for longer than a few frames. Used to allow the hand to properly travel through the floor without stopping crawling
    /// </summary>
    /// <returns></returns>
    private IEnumerator ForceContinueCrawl()
    {
        justStartedCrawl = true;
        float timer = 0f;
        do
        {
            yield return null;
            timer += Time.deltaTime;
        } while (timer < crawlMinimumTime);
        justStartedCrawl = false;
    }

    /// <summary>
    /// Updates the crawling controller to the hand position
    /// </summary>
    void Update()
    {
        if (VRTKDeviceInfo.Head == null)
        {
            return;
        }
        // The hand visual is hidden while the grab script holds an object.
        visual.SetActive(grabActionScript.GetGrabbedObject() == null);
        // Copies the real hand's pose first; CollideHand replaces it later in this frame when the
        // hand is in the floor band.
        transform.position = realHand.position;
        transform.rotation = realHand.rotation;

        float _handDistFromFloor = 0f;
        // The value is 1 minus the height above the floor, so larger values mean lower hands: 0.03
        // above gives 0.97, and 0.1 below gives 1.1. Before CrawlComponent is initialized the
        // value stays 0, which counts as above the band.
        if (BabyParts.CrawlComponent.Initialized) _handDistFromFloor = 1 - (realHand.position.y - BabyParts.CrawlComponent.FloorY);
        // If the hand is too high, any crawl is stopped and the deadzone and collision state are
        // reset, which lets a later crawl start.
        if (_handDistFromFloor < minimumCrawlDistance)
        {
            stoppedInDeadzone = false;
            handColliding = false;
            if (CrawlingOnHand)
            {
                StopCrawling();
            }
            return;
        }
        CollideHand();
        if (!CrawlingOnHand && CrawlEnabled)
        {
            Vector3 handOffset = new Vector3(realHand.position.x, 0, realHand.position.z) - new Vector3(VRTKDeviceInfo.Head.transform.position.x, 0, VRTKDeviceInfo.Head.transform.position.z);
            // A crawl starts only when the hand is within maxAngle of the head's flat forward;
            // with 90, that is any point in front of or beside the head.
            float angle = Vector3.Angle(GetHeadFlatForward(), handOffset);
            if (_handDistFromFloor <= maximumCrawlDistance && !stoppedInDeadzone && angle <= maxAngle)
            {
                handBelowFloor = false;
                InitializeCrawl();
            }
        }
        else
        {
            if (_handDistFromFloor > maximumCrawlDistance)
            {
                handBelowFloor = true;
            }
            else if (handBelowFloor && _handDistFromFloor <= maximumCrawlDistance)
            {

                handBelowFloor = false;
                if (!stoppedInDeadzone && delayedStopCoroutine != null)
                {
                    StopCoroutine(delayedStopCoroutine);
                    delayedStopCoroutine = null;
                }
            }
            // While the hand stays below the floor, one DelayedStop is kept pending. It ends the
            // crawl after disableTime unless the hand comes back up first.
            if (handBelowFloor && delayedStopCoroutine == null)
            {
                delayedStopCoroutine = DelayedStop();
                StartCoroutine(delayedStopCoroutine);
            }
        }

    }

    /// <summary>
    /// Timer to stop the crawling process. Held by delayedStopCoroutine.
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayedStop()
    {
        float timer = 0f;
        // Waits at least one frame and then until disableTime seconds have passed; cancelling code
        // stops this enumerator and nulls delayedStopCoroutine.
        do
        {
            yield return null;
            timer += Time.deltaTime;
        } while (timer < disableTime);
        StopCrawling();
        delayedStopCoroutine = null;
    }

    /// <summary>
    /// Disables crawling for the hand controller
    /// </summary>
    /// <param name="bothHands">If set to <c>true</c> both controllers will be affected</param>
    public void DisableCrawl(bool bothHands = false)
    {
        // The other hand is called with false so the request does not bounce back.
        if (bothHands)
            OtherHandModule.DisableCrawl(false);
        CrawlEnabled = false;
        // Each call adds one request, so two DisableCrawl calls followed by one EnableCrawl leave
        // crawl disabled.
        objectsCommandingDisableCrawl++;
    }

    /// <summary>
    /// Forces the crawling abilities of the hand controller to be enabled
    /// </summary>
    /// <param name="bothHands">If set to <c>true</c> both controllers will be affected</param>
    public void ForceEnableCrawl(bool bothHands = false)
    {
        if (bothHands)
            OtherHandModule.ForceEnableCrawl(false);
        objectsCommandingDisableCrawl = 0;
        CrawlEnabled = true;
    }

    /// <summary>
    /// Enables crawling for the hand controller
    /// </summary>
    /// <param name="bothHands">If set to <c>true</c> both controllers will be affected</param>
    public void EnableCrawl(bool bothHands = false)
    {
        if (bothHands)
            OtherHandModule.EnableCrawl(false);
        objectsCommandingDisableCrawl--;
        // Clamped at 0 so extra EnableCrawl calls do not cancel future disables in advance.
        objectsCommandingDisableCrawl = objectsCommandingDisableCrawl < 0 ? 0 : objectsCommandingDisableCrawl;
        if (objectsCommandingDisableCrawl == 0)
            CrawlEnabled = true;
    }

    /// <summary>
    /// Disables collision for the hand controller
    /// </summary>
    /// <param name="bothHands">If set to <c>true</c> both controllers will be affected</param>
    public void DisableCollision(bool bothHands = false)
    {
        if (bothHands)
            OtherHandModule.DisableCollision(false);
        // Counted like the crawl requests: collision returns only when every disable has been
        // matched or ForceEnableCollision is called.
        CollisionEnabled = false;
        objectsCommandingDisableCollision++;
    }

    /// <summary>
    /// Forces the collision abilities of the hand controller to be enabled
    /// </summary>
    /// <param name="bothHands">If set to <c>true</c> both controllers will be affected</param>
    public void ForceEnableCollision(bool bothHands = false)
    {
        if (bothHands)
            OtherHandModule.ForceEnableCollision(false);
        objectsCommandingDisableCollision = 0;
        CollisionEnabled = true;
    }

    /// <summary>
    /// Enables collision for the hand controller
    /// </summary>
    /// <param name="bothHands">If set to <c>true</c> both controllers will be affected</param>
    public void EnableCollision(bool bothHands = false)
    {
        if (bothHands)
            OtherHandModule.EnableCollision(false);
        objectsCommandingDisableCollision--;
        objectsCommandingDisableCollision = objectsCommandingDisableCollision < 0 ? 0 : objectsCommandingDisableCollision;
        if (objectsCommandingDisableCollision == 0)
            CollisionEnabled = true;
    }

    /// <summary>
    /// Sets the crawl rotation to the desired rotation
    /// </summary>
    /// <param name="eulerAngles">Euler angles.</param>
    public void SetCrawlRotationOverride(Vector3 eulerAngles)
    {
        objectRotationOverride = true;
        objectCrawlRotation = eulerAngles;
    }

    /// <summary>
    /// Stops crawl rotation override
    /// </summary>
    public void StopCrawlRotationOverride()
    {
        objectRotationOverride = false;
        objectCrawlRotation = crawlHandRotation;
    }

    /// <summary>
    /// Gets the rotation the crawling controller should use for the hand controller orientation
    /// </summary>
    /// <returns>The crawl rotation.</returns>
    private Quaternion GetCrawlRotation()
    {
        Vector3 headOffset = new Vector3(realHand.position.x, 0, realHand.position.z) - new Vector3(VRTKDeviceInfo.Head.transform.position.x, 0, VRTKDeviceInfo.Head.transform.position.z);
        // Falls back to head forward when the hand is directly over the head, so LookRotation
        // still gets a direction.
        if (headOffset.magnitude == 0) headOffset = GetHeadFlatForward();
        if (objectRotationOverride)
        return (Quaternion.LookRotation(headOffset, Vector3.up) * Quaternion.Euler(objectCrawlRotation));
        // The euler offset is applied in the frame looking from the head toward the hand, so
        // crawlHandRotation (0, 90, -90) is relative to that direction.
        return (Quaternion.LookRotation(headOffset, Vector3.up) * Quaternion.Euler(crawlHandRotation));
    }

    /// <summary>
    /// Gets the head's flat forward vector
    /// </summary>
    /// <returns>The head flat forward.</returns>
    private Vector3 GetHeadFlatForward()
    {
        if (VRTKDeviceInfo.Head == null)
            return Vector3.forward;
        // Y is zeroed without normalizing, so the length shrinks as the head tilts up or down.
        return new Vector3(VRTKDeviceInfo.Head.transform.forward.x, 0, VRTKDeviceInfo.Head.transform.forward.z);
    }
}
