/*
 * On Oculus Touch only, this replaces a grab attach script's left and right snap handles with the
 * two handles set here. Start uses the assigned attach script, or looks for one on this object and
 * then in its children. It logs an error if none is found. A coroutine then waits until the end of
 * the first frame before checking the device and swapping the handles.
 */
using MelvoLor.Interactables;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;

public class BabyVRTK_OculusSnapPointOverride : MonoBehaviour
{
    [SerializeField]
    VRTK_BaseGrabAttach attachScript;
    [SerializeField]
    Transform rightSnapHandle;
    [SerializeField]
    Transform leftSnapHandle;

    void Start()
    {
        if(attachScript == null)
        {
            attachScript = GetComponent<VRTK_BaseGrabAttach>();
            if(attachScript == null)
            {
                // The child search runs only when this object itself has no attach script.
                attachScript = GetComponentInChildren<VRTK_BaseGrabAttach>();
                if(attachScript == null)
                {
                    Debug.LogError("Could not locate a suitable VRTK_BaseGrabAttch to override snap handles. Please add and assign in editor.");
                }
            }

        }

        //must be WaitForEndOfFrame to give VRTK manager a chance to start up and clear its attach logic
        this.StartCoroutine(WaitForVRTKInitialize());
    }

    IEnumerator WaitForVRTKInitialize()
    {
        yield return new WaitForEndOfFrame();

        if (!VRTKDeviceInfo.IsUsingOculusTouch)
        {
            yield break;
        }

        attachScript.leftSnapHandle = leftSnapHandle;
        attachScript.rightSnapHandle = rightSnapHandle;
    }

}
