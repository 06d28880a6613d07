/*
 * Adds only a public touchAxis vector to BabyVRTK_InteractiveObject.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class BabyVRTK_Calculator : BabyVRTK_InteractiveObject {
        public Vector2 touchAxis;

    }
}
