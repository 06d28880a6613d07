/*
 * Picks the tutorial controller material by headset type. Awake fills in a missing MeshRenderer
 * from this object or its children, logging an error when neither has one. A coroutine then
 * assigns oculusMat when VRTKDeviceInfo reports Oculus Touch, and viveMat otherwise.
 */
using System.Collections;
using UnityEngine;
using VRTK;

public class ControllerTutorialMaterialSwitcher : MonoBehaviour
{
    [SerializeField]
    private Material viveMat;
    [SerializeField]
    private Material oculusMat;
    [SerializeField]
    private MeshRenderer renderer;
    
    void Awake()
    {
        if (renderer == null)
        {
            Debug.LogWarning("No renderer defined, will try to find one.");
            renderer = GetComponent<MeshRenderer>();
            if (renderer == null)
            {
                renderer = GetComponentInChildren<MeshRenderer>();
                if (renderer == null)
                {
                    Debug.LogError("Could not find suitable MeshRenderer, please assign in Editor.");
                }
            }
        }

        StartCoroutine(WaitForVRTKInitialize());
    }

    private IEnumerator WaitForVRTKInitialize()
    {
        // The device check runs only after three end-of-frame waits, not during Awake, so it reads
        // the flag as it stands a few frames in.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (VRTKDeviceInfo.IsUsingOculusTouch)
        {
            renderer.material = oculusMat;
        }
        else
        {
            renderer.material = viveMat;
        }
    }
}
