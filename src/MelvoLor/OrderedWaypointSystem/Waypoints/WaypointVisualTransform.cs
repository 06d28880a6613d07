using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.Waypoints
{
    //A Visual Transform manager. In case you need to change the Waypoint at runtime.
    public class WaypointVisualTransform : MonoBehaviour
    {
        #region Variables
        [SerializeField] private bool ignoreScaleX = false;
        [SerializeField] private bool ignoreScaleY = false;
        [SerializeField] private bool ignoreScaleZ = false;
        [SerializeField] private bool ignoreRotation = false;

        //The starting local scale.
        private Vector3 restScale;
        #endregion

        #region Functions
        //Scale relative
        private void Awake()
        {
            // The scale from Awake becomes the baseline, so repeated SetSize calls multiply that
            // baseline instead of compounding.
            restScale = transform.localScale;
        }

        //This function is used to change the scale of the Waypoint to be a multiple of its starting scale.
        public void SetSize(Vector3 size)
        {
            // For example, with restScale (2,2,2) and size (3,1,1), and no axis ignored, the
            // result is (6,2,2). An ignored axis stays at its rest value.
            float x = ignoreScaleX ? restScale.x : size.x * restScale.x;
            float y = ignoreScaleY ? restScale.y : size.y * restScale.y;
            float z = ignoreScaleZ ? restScale.z : size.z * restScale.z;

            transform.localScale = new Vector3(x, y, z);
        }

        //This function is used to change the rotation of the Waypoint.
        public void SetRotation(Quaternion rotation)
        {
            if (ignoreRotation)
            {
                return;
            }

            // A world rotation is applied, not a local one.
            transform.rotation = rotation;
        }
        #endregion //Functions
    }
}
