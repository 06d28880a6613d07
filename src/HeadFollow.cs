/*
 * Half a second after Start, reparents this object onto the headset's head transform and zeroes
 * its local position and rotation, so it sits exactly on the head.
 */
using UnityEngine;
using System.Collections;
using VRTK;

public class HeadFollow : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(DelaySetup());

    }

    IEnumerator DelaySetup()
    {
        yield return new WaitForSeconds(0.5f);
        Reparent();

    }

    private void Reparent()
    {
        transform.parent = VRTKDeviceInfo.Head.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
}
