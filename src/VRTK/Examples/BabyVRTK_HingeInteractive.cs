/*
 * Moves the hinge colliders' objects to layer 22 while grabbed and to layer 0, Unity's Default
 * layer, on release, whatever layer they had before.
 */
using VRTK;

namespace VRTK.Examples
{
    public class BabyVRTK_HingeInteractive: BabyVRTK_InteractiveObject
    {
        public UnityEngine.Collider[] hingeColliders;

        public override void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            base.Grabbed(currentGrabbingObject);
            for(int i = 0; i<hingeColliders.Length; i++)
            {
                hingeColliders[i].gameObject.layer = 22;
            }
        }

        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            base.Ungrabbed(previousGrabbingObject);
            for (int i = 0; i < hingeColliders.Length; i++)
            {
                hingeColliders[i].gameObject.layer = 0;
            }
        }
    }

}
