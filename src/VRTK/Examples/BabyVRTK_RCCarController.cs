/*
 * Adds nothing to BabyVRTK_InteractiveObject and only gives RC cars their own component type.
 */
using UnityEngine;

namespace VRTK.Examples {
	public class BabyVRTK_RCCarController : BabyVRTK_InteractiveObject {
		
	}
}
