/*
 * Drives standing from the touchpad or stick being pushed up past threshhold on either controller,
 * forwarding to CrawlComponent.Stand and StopStanding. On Oculus Touch, every axis change
 * re-evaluates: Stand is called repeatedly while the stick is held up, and StopStanding on any
 * other reading. On other controllers, a press above the threshold stands and any release stops,
 * wherever the finger lifts. Binding waits half a second when the left hand is not yet known.
 */
using System.Collections;
using UnityEngine;
using VRTK;

public class StandUp : MonoBehaviour
{
    public GameObject steamVRSDK;
    public VRTK_ControllerEvents controllLeft, controllRight;
    public VRTK_ControllerEvents eventsLeft;
    public VRTK_ControllerEvents eventsRight;
    public bool standBabyUp;

    public float threshhold = .8f;

    private void OnEnable()
    {
        if (VRTKDeviceInfo.Left.Hand == null)
        {
            // Waits half a second once, then binds without checking again.
            StartCoroutine(WaitForVRTKInitialize());
        }
        else
        {
            BindEvents();
        }
    }

    private IEnumerator WaitForVRTKInitialize()
    {
        yield return new WaitForSeconds(.5f);
        BindEvents();
    }

    private void BindEvents()
    {
        if (VRTKDeviceInfo.IsUsingOculusTouch)
        {
            controllLeft.TouchpadAxisChanged += OnOculusAxisChanged;
            controllRight.TouchpadAxisChanged += OnOculusAxisChanged;
        }
        else
        {
            controllLeft.TouchpadPressed += OnTouchPadPressed;
            controllLeft.TouchpadReleased += OnTouchPadReleased;
            controllRight.TouchpadPressed += OnTouchPadPressed;
            controllRight.TouchpadReleased += OnTouchPadReleased;
        }
    }

    private void OnOculusAxisChanged(object sender, ControllerInteractionEventArgs e)
    {
        // Each stick's change decides alone. With threshhold 0.8, the left stick moving to 0.5
        // stops standing even while the right is held at 0.9.
        if (e.touchpadAxis.y > threshhold)
        {
            StartStanding();
        }
        else
        {
            StopStanding();
        }
    }


    private void OnTouchPadPressed(object sender, ControllerInteractionEventArgs e)
    {
        if (e.touchpadAxis.y > threshhold)
        {
            StartStanding();
        }
    }

    private void OnTouchPadReleased(object sender, ControllerInteractionEventArgs e)
    {
        // Any release stops standing, including one from a press that did not start it.
        StopStanding();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        if (VRTKDeviceInfo.IsUsingOculusTouch)
        {
            controllLeft.TouchpadAxisChanged -= OnOculusAxisChanged;
            controllRight.TouchpadAxisChanged -= OnOculusAxisChanged;
        }
        else
        {
            controllLeft.TouchpadPressed -= OnTouchPadPressed;
            controllLeft.TouchpadReleased -= OnTouchPadReleased;
            controllRight.TouchpadPressed -= OnTouchPadPressed;
            controllRight.TouchpadReleased -= OnTouchPadReleased;
        }
    }

    private void StopStanding()
    {
        BabyParts.CrawlComponent.StopStanding();
    }

    private void StartStanding()
    {
        BabyParts.CrawlComponent.Stand();
    }


}
