// Replacement of the VRTK toolkit: object control actions that turn an object around the player
using UnityEngine;

namespace VRTK
{
    public abstract class VRTK_BaseObjectControlAction : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>Turns the object by angle degrees about the world up axis through the headset (the object's own position without one).</summary>
        protected virtual void RotateAroundPlayer(GameObject controlledGameObject, float angle)
        {
            Transform headset = VRTK_DeviceFinder.HeadsetTransform();
            Vector3 pivot = headset != null ? headset.position : controlledGameObject.transform.position;
            controlledGameObject.transform.RotateAround(pivot, Vector3.up, angle);
        }
    }

    public class VRTK_RotateObjectControlAction : VRTK_BaseObjectControlAction
    {
    }
}
