using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.Waypoints
{
    /// <summary>
    /// Runs in the editor too, so the floor marker and stem can be previewed while placing
    /// waypoints.
    /// </summary>
    [ExecuteInEditMode, AddComponentMenu("Ordered Waypoint System/Waypoints/Waypoint Base")]
    public class OrderedWaypointVisualBase : MonoBehaviour, IWaypointVisualBase
    {
        #region Variables
        [Tooltip("This is the object placed at the floor")]
        [SerializeField] private GameObject ground;

        [Tooltip("This is the stem placed between the floor and the top and scaled on the Y axis.")]
        [SerializeField] private GameObject connector;

        [Tooltip("This is where the stem is attached to the waypoint visual.")]
        [SerializeField] private Transform connectorTop;

        [SerializeField] private LayerMask floorMask;

        [Tooltip("This is used as the euler rotation for the object placed at the floor")]
        [SerializeField] private Vector3 groundRotation;

        [Tooltip("This is used as the euler rotation for the stem")]
        [SerializeField] private Vector3 connectorRotation;

        [SerializeField] private float maxGroundDistance = 1f;
        [SerializeField] private float connectorLength = 1f;
        #endregion //Variables

        #region Properties
        /// <summary>
        /// Falls back to this object's own position when connectorTop is unset.
        /// </summary>
        private Vector3 ConnectorTopPoint
        {
            get
            {
                Vector3 topPos = transform.position;
                if(connectorTop != null)
                {
                    topPos = connectorTop.position;
                }

                return topPos;
            }
        }
        #endregion //Properties

        #region Functions

        //Function used to check the base and update it.
        public void CheckBase()
        {
            //Stores the current Raycast information
            RaycastHit hit;

            //Raycast from the base to the floor, using the provided max distance.
            if(Physics.Raycast(new Ray(ConnectorTopPoint, Vector3.down), out hit, maxGroundDistance, floorMask.value))
            {
                //Raycast hit the ground in below max range. Show the base and set its position and rotation.
                ShowBase(hit.point);
            }
            else
            {
                //Raycast miss. Remove the base.
                HideBase();
            }
        }

        //Show the base.
        private void ShowBase(Vector3 point)
        {
            if (ground != null)
            {
                //Show Ground
                ground.SetActive(true);

                //Move the Ground to the new position matching the hit, and change its rotation to match groundRotation.
                ground.transform.position = point;
                // Uses an absolute world rotation, so the floor marker does not tilt with the
                // waypoint.
                ground.transform.rotation = Quaternion.Euler(groundRotation);
            }

            //Check if connectorObject is defined. If it is, then move and reorient it.
            if(connector != null)
            {
                //Show Connector
                connector.SetActive(true);

                //Position is just average between the two points.
                connector.transform.position = (point + ConnectorTopPoint) / 2;

                //Scale the length by the new distance, divided by the scale of the connector
                connector.transform.localScale = new Vector3(connector.transform.localScale.x, Vector3.Distance(ConnectorTopPoint, point) / connectorLength,
                    connector.transform.localScale.z);

                //Assume Y = height. Assign the rotation based on the Connector Rotation.
                connector.transform.rotation = Quaternion.Euler(connectorRotation);
            }
        }

        //Hide the base.
        private void HideBase()
        {
            if(ground != null)
            {
                //Deactivate Ground
                ground.SetActive(false);
            }

            if(connector != null)
            {
                //Deactivate Connector
                connector.SetActive(false);
            }
        }

        //Hide the base visual.
        private void OnDisable()
        {
            // Hiding on disable keeps the floor marker and stem from remaining visible without
            // their waypoint.
            HideBase();
        }
        #endregion //Functions
    }
}
