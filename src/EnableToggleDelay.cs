/*
 * Drives a collider's enabled state. The collider turns on defaultDelay seconds after each enable
 * and turns off at once on disable, and Toggle sets any state after a given delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnableToggleDelay : MonoBehaviour
{
    public Collider colliderComponent;
    public float defaultDelay = 1f;

    private void Start()
    {
        if (colliderComponent == null)
        {
            colliderComponent = gameObject.GetComponent<Collider>();
        }
    }

    void OnEnable()
    {
        // On the first enable this runs before Start, but the collider is read only after the
        // wait, by which time Start has filled it in.
        StartCoroutine(ToggleDelay(true, defaultDelay));
    }

    void OnDisable()
    {
        colliderComponent.enabled = false;
    }

    public void Toggle(bool toggle, float time)
    {
        StartCoroutine(ToggleDelay(toggle, time));
    }

    IEnumerator ToggleDelay(bool toggle, float time)
    {
        yield return new WaitForSeconds(time);
        colliderComponent.enabled = toggle;
    }
}
