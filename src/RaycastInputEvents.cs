using UnityEngine;
using System;

/// <summary>
/// The plane passes through the position plus centerOffset and faces transform.forward turned by
/// rotationOffset. Hits are mapped to axis values from -1 to 1 within bounds.
/// </summary>
[DisallowMultipleComponent]
//This component is designed to send Raycasts (Ray objects) from a controller and map the hit location to an arbitrary axis system.
//This is meant to be attached to the Controller object in the Scene.
public class RaycastInputEvents : MonoBehaviour {
    /// <summary>
    /// Delegate used for ActionDown event and ActionEvents
    /// </summary>
    /// <param name="actionAxis"></param>
    public delegate void ActionDown(Vector2 actionAxis);

    /// <summary>
    /// Delegate used for ActionUp event
    /// </summary>
    public delegate void ActionUp();

    /// <summary>
    /// Delegate used for AxisChanged event and AxisEvents
    /// </summary>
    /// <param name="newAxis"></param> Newly updated Axis Value
    /// <param name="deltaAxis"></param> Change in Axis between last update and this one.
    public delegate void AxisChanged(Vector2 newAxis, Vector2 deltaAxis);

    //Variables
    [SerializeField] private Vector3 centerOffset;
    /// <summary>
    /// bounds holds the full width and height of the panel in world units.
    /// </summary>
    [SerializeField] private Vector2 bounds;
    [SerializeField] private Vector3 rotationOffset;
    [HideInInspector] private Vector2 _currentAxis;
    
    //The plane object is used to calculate hits.
    private Plane plane;

    [Tooltip("If this is true, firing the action will always hit, and the hit will be clamped to the edges of the bounds.")]
    [SerializeField] private bool receiveClosestHitOnMiss = false;
    [Tooltip("If this is true, aiming the gun for axis values will always hit, clamped to the edges of the bounds.")]
    [SerializeField] private bool axisAlwaysHits = false;
    
    //Properties
    /// <summary>
    /// Property that gets the current axis values.
    /// </summary>
    public Vector2 CurrentAxis { get { return _currentAxis; } }

    //Events
    /// <summary>
    /// Delegate that is invoked when the value is non-zero, and Send Raycast determines a hit on the Plane.
    /// </summary>
    public event ActionDown OnActionDown;
    /// <summary>
    /// Delegate that is invoked when used to signal the end of an Activation.
    /// </summary>
    public event ActionUp OnActionUp;
    /// <summary>
    /// Delegate that is invoked when the Axis value has changed during a SendRaycast or directly by SetAxis.
    /// </summary>
    public event AxisChanged OnAxisChanged;

    //Functions
    /// <summary>
    /// This builds the base plane using the gameObject transform and the centerOffset.
    /// </summary>
    private void Awake()
    {
        // The plane is a snapshot. Moving the object later needs another BuildPlane call.
        BuildPlane(centerOffset, bounds, rotationOffset);
    }

    /// <summary>
    /// This updates the plane to a new world position, rotation, and bounds.
    /// </summary>
    /// <param name="newCenterOffset"></param>
    /// <param name="newBounds"></param>
    /// <param name="newRotOffset"></param>
    public void BuildPlane(Vector3 newCenterOffset, Vector2 newBounds, Vector3 newRotOffset)
    {
        centerOffset = newCenterOffset;
        bounds = newBounds;
        rotationOffset = newRotOffset;

        //Check with Transform too
        Vector3 adjForward = transform.forward;
        adjForward = Quaternion.Euler(rotationOffset) * adjForward;

        plane = new Plane(adjForward, transform.position + centerOffset);
    }

    /// <summary>
    /// This function directly sets the value of the axis. It fires a callback if the axis value actually changes.
    /// </summary>
    /// <param name="axis"></param>
    public void SetAxis(Vector2 axis)
    {
        Vector2 oldAxis = CurrentAxis;
        _currentAxis = axis;
        Vector2 deltaAxis = _currentAxis - oldAxis;

        // The event fires only on an actual change, and it passes the new axis value along with
        // the difference from the previous one.
        if (OnAxisChanged != null && oldAxis != CurrentAxis)
            OnAxisChanged(axis, deltaAxis);
    }

    /// <summary>
    /// This function calculates the raycast and uses it to determine input value on the axis. It fires the OnAxisChanged
    /// callback if the value changes.
    /// </summary>
    /// <param name="ray"></param>
    /// <returns></returns>
    public bool SendRaycast(Ray ray)
    {
        return SendRaycast(ray, axisAlwaysHits);
    }

    //Private Ray casting function that takes a bool for whether or not you "need" a hit.
    private bool SendRaycast(Ray ray, bool hitCondition)
    {
        //Calculate raycast and test hit against plane.
        float distance;
        // A miss, a ray parallel to the plane, or a plane behind the ray returns false and leaves
        // the axis unchanged.
        bool hit = plane.Raycast(ray, out distance);

        //No hit on the plane.
        if(!hit)
        {
            return false;
        }

        //Hit so get the point from the raycast
        Vector3 hitPoint = ray.GetPoint(distance);
        Vector3 pos = hitPoint - (transform.position + centerOffset);
        // Turns the offset back by rotationOffset and then the transform's rotation, giving
        // panel-space x and y.
        pos = Quaternion.Inverse(Quaternion.Euler(rotationOffset) * transform.rotation) * pos;

        //Check if position is valid and not out of bounds unless hitCondition is true.
        float x = pos.x / (bounds.x / 2);
        float y = pos.y / (bounds.y / 2);
        if(Mathf.Abs(x) > 1 || Mathf.Abs(y) > 1)
        {
            // When hitCondition is true, an out-of-bounds hit is kept and clamped to the edge
            // instead of being rejected.
            if (!hitCondition)
            {
                return false;
            }
        }

        //Clamp to 1
        x = Mathf.Clamp(x, -1, 1);
        y = Mathf.Clamp(y, -1, 1);

        print(new Vector2(-x, y));
        // x is negated before it is stored.
        SetAxis(new Vector2(-x, y));
        return true;
    }

    /// <summary>
    /// This function sends a Raycast but invokes the OnActionDown callback if and ONLY if the hit was valid.
    /// </summary>
    /// <param name="ray"></param>
    public void SendActionDown(Ray ray)
    {
        // receiveClosestHitOnMiss decides whether a press outside the panel still counts, clamped
        // to the edge.
        bool fired = SendRaycast(ray, receiveClosestHitOnMiss);
        // The event carries the axis value that the raycast just stored.
        if (fired && OnActionDown != null)
            OnActionDown(CurrentAxis);
    }

    /// <summary>
    /// This function simply invokes the OnActionUp callback.
    /// </summary>
    public void SendActionUp()
    {
        if (OnActionUp != null)
            OnActionUp();
    }
}
