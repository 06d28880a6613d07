/*
 * Moves the crawling body backward in a short burst when either controller's touchpad or stick is
 * pulled down past the threshold. OnEnable binds Oculus Touch axis-change events or, on other
 * controllers, touchpad presses, and either handler starts a dash by zeroing the timer and setting
 * CrawlComponent.isDashing. While that flag is set, Update writes a small backward step along the
 * head's flat forward into CrawlComponent.deltaPosition each frame. It clears the flag once the
 * timer reaches length.
 */
using System.Collections;
using UnityEngine;
using VRTK;

public class DashBack : MonoBehaviour
{

    public Crawling crawling;
    private float timer;

    public VRTK_ControllerEvents eventsLeft;
    public VRTK_ControllerEvents eventsRight;
    [SerializeField]
    private float distance = .1f;
    [SerializeField]
    private float speed = 1f;
    [SerializeField]
    private float length = .25f;
    [SerializeField]
    private float threshhold = .8f;
    private bool axisLock = false;

    private void OnEnable()
    {
        if (VRTKDeviceInfo.Left.Hand == null)
        {
            // Binds after a single half-second wait, without checking again whether the hand is
            // available.
            StartCoroutine(WaitForVRTKInitialize());
        }
        else
        {
            BindEvents();
        }
    }

    private void BindEvents()
    {
        if (VRTKDeviceInfo.IsUsingOculusTouch)
        {
            eventsLeft.TouchpadAxisChanged += OnOculusAxisChanged;
            eventsRight.TouchpadAxisChanged += OnOculusAxisChanged;
        }
        else
        {
            eventsLeft.TouchpadPressed += OnTouchpadPressed;
            eventsRight.TouchpadPressed += OnTouchpadPressed;
        }
    }

    private IEnumerator WaitForVRTKInitialize()
    {
        yield return new WaitForSeconds(.5f);
        BindEvents();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // Unbinds whichever event pair matches the current device check, mirroring BindEvents.
        if (VRTKDeviceInfo.IsUsingOculusTouch)
        {
            eventsLeft.TouchpadAxisChanged -= OnOculusAxisChanged;
            eventsRight.TouchpadAxisChanged -= OnOculusAxisChanged;
        }
        else
        {
            eventsLeft.TouchpadPressed -= OnTouchpadPressed;
            eventsRight.TouchpadPressed -= OnTouchpadPressed;
        }
    }

    private void OnTouchpadPressed(object sender, ControllerInteractionEventArgs e)
    {
        if (!crawling.CanCrawl)
        {
            return;
        }
        // The stick must be pulled down past -threshhold: with 0.8, y = -0.9 dashes and y = -0.5
        // does not.
        if (e.touchpadAxis.y < -threshhold)
        {
            StartDash();
        }
    }

    private void OnOculusAxisChanged(object sender, ControllerInteractionEventArgs e)
    {
        if (!crawling.CanCrawl)
        {
            return;
        }
        // Oculus sticks report continuous axis changes, so axisLock allows one dash per push; the
        // lock clears once the stick comes back from the push.
        if (e.touchpadAxis.y < -threshhold && !axisLock)
        {
            axisLock = true;
            StartDash();
        }
        else if (axisLock && e.touchpadAxis.y >= -threshhold)
        {
            axisLock = false;
        }
    }

    void Update()
    {
        if (BabyParts.CrawlComponent.isDashing)
        {
            // With length 0.25, the dash ends about a quarter second after it starts.
            if (timer < 1)
            {
                timer += Time.deltaTime;
            }
            // A Lerp toward a point distance behind, with t = deltaTime * speed, gives a step of
            // -forward * distance * deltaTime * speed. At 90 fps with the defaults, that is about
            // 0.0011 times the flat forward per frame.
            BabyParts.CrawlComponent.deltaPosition = Vector3.Lerp(BabyParts.CrawlComponent.transform.position, BabyParts.CrawlComponent.transform.position + BabyParts.CrawlComponent.GetHeadFlatForward() * -distance, Time.deltaTime * speed) - BabyParts.CrawlComponent.transform.position;
        }
        if (timer >= length)
        {
            StopDash();
        }
    }

    private void StartDash()
    {
        timer = 0;
        BabyParts.CrawlComponent.isDashing = true;
    }

    private void StopDash()
    {
        BabyParts.CrawlComponent.isDashing = false;
    }
}
