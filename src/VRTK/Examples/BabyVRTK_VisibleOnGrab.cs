/*
 * A grabbable that shows its mesh when picked up. A grab with isNextGrabbable set also asks the
 * pool manager for the next grabbable. Releasing it detaches it from any parent and hands it to
 * physics.
 */
using UnityEngine;
using VRTK;
namespace VRTK.Examples
{
    public class BabyVRTK_VisibleOnGrab : VRTK_InteractableObject
    {
        private MeshRenderer meshrenderer;
        public PooledGrabbables pooledGrabbables; //<-- Link to Pool Manager
        public bool isNextGrabbable = false; //<-- If true, triggers next object in pool. Same object from Pool Manager can be in this pool

        public override void Grabbed(VRTK_InteractGrab previousGrabbingObject)
        {
            base.Grabbed(previousGrabbingObject);
            // Looks on this object first, then its children; if neither has a MeshRenderer it logs
            // an error and the grab still goes ahead.
            meshrenderer = gameObject.GetComponent<MeshRenderer>();
            if (meshrenderer == null)
            {
                meshrenderer = gameObject.GetComponentInChildren<MeshRenderer>();
            }

            if (meshrenderer == null)
            {
                Debug.LogError("Cannot find MeshRenderer");
            }
            else
            {
                meshrenderer.enabled = true;
            }

            //Trigger next object
            if(pooledGrabbables != null && isNextGrabbable)
            {
                pooledGrabbables.NextGrabbable();
            }
            // Cleared after every grab, so only the first grab advances the pool.
            isNextGrabbable = false;
        }
        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            base.Ungrabbed(previousGrabbingObject);
            gameObject.transform.parent = null;
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
