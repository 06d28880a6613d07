/*
 * When a listed key object enters this trigger, shows kaleSkin and swaps the VR camera's culling
 * mask for tempCulling. When such an object leaves, or this component is disabled, it hides the
 * skin and restores the saved mask. The original mask is captured only while no temporary mask is
 * applied, so repeated entries cannot overwrite it with tempCulling.
 */
using MelvoLor.Utilities.Editor;
using System.Collections.Generic;
using UnityEngine;

public class Kaleidoscope : MonoBehaviour
{
    public GameObject kaleSkin;

    /// <summary>
    /// Holds the camera mask captured when the temp mask is first applied, so the view can be
    /// restored on exit or disable.
    /// </summary>
    [SerializeField, ReadOnly]
    private LayerMask defaultCulling;
    /// <summary>
    /// True while tempCulling is applied; it controls both when the original mask is captured and
    /// when it is restored.
    /// </summary>
    private bool tempCullingSet;
    public LayerMask tempCulling;

    public List<GameObject> keyObjs = new List<GameObject>(0);

    void Start()
    {
        kaleSkin.SetActive(false);
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (keyObjs.Contains(other.gameObject))
        {
            kaleSkin.SetActive(true);
            
            SetTempCulling();
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (keyObjs.Contains(other.gameObject))
        {
            Deactivate();
        }
    }

    void OnDisable()
    {
        if (kaleSkin != null)
        {
            Deactivate();
        }
    }

    private void Deactivate()
    {
        kaleSkin.SetActive(false);
        
        SetDefaultCulling();
    }

    private void SetDefaultCulling()
    {
       if (tempCullingSet) VRTKDeviceInfo.Camera.cullingMask = defaultCulling;
       tempCullingSet = false;
    }

    private void SetTempCulling()
    {
        if (!tempCullingSet) defaultCulling = VRTKDeviceInfo.Camera.cullingMask;
        tempCullingSet = true;
        VRTKDeviceInfo.Camera.cullingMask = tempCulling;
    }
}
