/*
 * Records a path while the object is held. On grab, it discards the previous spline and marker
 * balls, spawns a fresh spline seeded at the grab position, and restarts the follower on it. Each
 * frame while held, Update appends a spline point and drops a marker ball once the object is more
 * than 1.5 units from the last point. On release, recording stops and the object becomes a child
 * of the follower, so it rides the drawn path.
 */
using UnityEngine;
using VRTK;
using Dreamteck.Splines;

public class AutoSpline : VRTK_InteractableObject
{
    //assign spline here
    public GameObject follower;
    public GameObject spline;

    public GameObject splinePrefab;
    public GameObject pathBallPrefab;
    private GameObject bubbleHolder;

    private bool startPath;

    //inner vars
    private SplineFollower followerScript;
    private SplineComputer splineComputer;

    // Use this for initialization
    void Start()
    {
        followerScript = follower.GetComponent<SplineFollower>();
        splineComputer = spline.GetComponent<SplineComputer>();
    }

    protected override void Update()
    {
        //bestimmte Vorassetzungen treffen
        if (startPath == true)
        {
            //maximale Distanz zw. Knoten 1,5
            if((splineComputer.GetPoint(splineComputer.pointCount - 1, SplineComputer.Space.World).position - transform.position).magnitude > 1.5f)
            {
                // Every marker ball goes under bubbleHolder, so the next grab clears all of them
                // by destroying that one holder.
                GameObject pathBall = Instantiate(pathBallPrefab);
                pathBall.transform.position = gameObject.transform.position;
                pathBall.transform.parent = bubbleHolder.transform;

                // The following SetPoint uses index pointCount, one past the last point, so the
                // point is appended and becomes the new reference for the distance check.
                SplinePoint sPoint = new SplinePoint();
                sPoint.SetPosition(gameObject.transform.position);

                //beim letzten Punkt hinzufügen
                splineComputer.SetPoint(splineComputer.pointCount, sPoint, SplineComputer.Space.World);
            }
        }
    }

    public override void OnInteractableObjectGrabbed(InteractableObjectEventArgs e)
    {
        base.OnInteractableObjectGrabbed(e);

        //parent reset
        gameObject.transform.parent = null;

        // If Start has not cached the SplineComputer, grabbing detaches the object but starts no
        // recording.
        if (splineComputer != null)
        {
            followerScript.autoFollow = false;

            //Delete old Spline
            Destroy(spline);

            //Create new Spline
            spline = Instantiate(splinePrefab);
            splineComputer = spline.GetComponent<SplineComputer>();

            followerScript.computer = splineComputer;
            followerScript.Restart();

            //Setze Knoten A beim spawnen
            SplinePoint pointA = new SplinePoint();
            pointA.SetPosition(gameObject.transform.position);

            //Setze Knoten B beim Start
            SplinePoint pointB = new SplinePoint();
            pointB.SetPosition(gameObject.transform.position);

            //Knoten in computer implementieren in World Space
            splineComputer.SetPoint(0, pointA, SplineComputer.Space.World);
            // Index 1 is the last point Update measures from, so the first new point appears 1.5
            // units from the grab spot.
            splineComputer.SetPoint(1, pointB, SplineComputer.Space.World);

            Destroy(bubbleHolder);
            bubbleHolder = new GameObject();

            startPath = true; //path soll beginnen

            followerScript.StartAutoFollow();
        }
    }

    public override void OnInteractableObjectUngrabbed(InteractableObjectEventArgs e)
    {
        base.OnInteractableObjectUngrabbed(e);

        // Stops Update from appending points.
        startPath = false;

        //Hinzufügen des Objektes als Child der Follower-Bubble
        gameObject.transform.parent = follower.transform;
        // The object is snapped onto the follower so it leaves the hand position and moves along
        // the spline.
        gameObject.transform.position = follower.transform.position;
    }
}
