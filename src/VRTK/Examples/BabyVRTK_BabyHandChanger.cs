/*
 * On each touch, applies handColor to both hand renderers and swaps familyFrameObj's mesh to
 * familyFrameMesh; repeated touches reapply the same values.
 */
using UnityEngine;


namespace VRTK.Examples
{
    public class BabyVRTK_BabyHandChanger : VRTK_InteractableObject
    {
        public Material handColor;
        public MeshFilter familyFrameObj;
        public Mesh familyFrameMesh;
        public GameObject leftHandObj;
        public GameObject rightHandObj;

        public override void StartTouching(VRTK_InteractTouch currentTouchingObject = null)
        {
            base.StartTouching(currentTouchingObject);
            
            // Setting Renderer.material gives each renderer its own material instance.
            leftHandObj.GetComponent<Renderer>().material = handColor;
            rightHandObj.GetComponent<Renderer>().material = handColor;
            
            familyFrameObj.mesh = familyFrameMesh;
        }
    }
}
