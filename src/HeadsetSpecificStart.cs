using System.Collections;
using UnityEngine;

/// <summary>
/// Places the play area at start depending on headset type and turns off movement options until the
/// game starts.
/// </summary>
public class HeadsetSpecificStart : MonoBehaviour
{
    [SerializeField] private Transform oculusHeadStartLocation;

    void Start()
    {
        StartCoroutine(WaitForVRTKInitialize());
    }

    private IEnumerator WaitForVRTKInitialize()
    {
        //Wait a frame for VRTK to Initialize
        yield return new WaitForEndOfFrame();

        if (VRTKDeviceInfo.IsOculusHeadset)
        {
            //First get rid of offset of person head from playerroot center
            Vector3 rotatePoint = oculusHeadStartLocation.position;
            // Subtracting the head's offset from the root puts the head itself, not the root
            // centre, on the start mark.
            rotatePoint -= VRTKDeviceInfo.Head.transform.position - BabyParts.VRTKRoot.position;
            BabyParts.VRTKRoot.position = rotatePoint;

            //Now get the nontendo controller facing same way as head  - Oculus Quest code to lower chances of nausea
            Vector3 from = new Vector3(oculusHeadStartLocation.forward.x, 0f, oculusHeadStartLocation.forward.z);
            Vector3 to = new Vector3(VRTKDeviceInfo.Head.transform.forward.x, 0f, VRTKDeviceInfo.Head.transform.forward.z);
            // The angle is measured on the flat plane from head forward to mark forward; turning
            // the root about the head aligns the view without moving the head.
            float startRotate = Vector3.SignedAngle(to, from, Vector3.up);
            BabyParts.VRTKRoot.RotateAround(VRTKDeviceInfo.Head.transform.position, Vector3.up, startRotate);
        }
        else//Other headsets start with hand turning turned off
        {
            // Non-Oculus headsets start with hand turning off; GameStart turns it back on.
            BabyParts.LeftHandTurn.enabled = false;
            BabyParts.RightHandTurn.enabled = false;
        }

        //Turn off height change.   Height change only for teleportation
        BabyParts.HeightAdjustComponent.enabled = false;
    }

    //For the game, allow turning and height changes for tabber grabber
    public void GameStart()
    {
        // Re-enables everything that the start setup disabled.
        BabyParts.LeftHandTurn.enabled = true;
        BabyParts.RightHandTurn.enabled = true;
        BabyParts.HeightAdjustComponent.enabled = true;
    }


}
