/*
 * Only stores an interactive object reference and defines no behaviour.
 */
using UnityEngine;
using VRTK.Examples;

public class PlayAnimOnRelease : MonoBehaviour {

    public BabyVRTK_InteractiveObject interactiveObject;

}
