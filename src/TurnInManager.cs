/*
 * Fires a one-time completion when turnInsCollected, adjusted by TurnIn triggers, equals
 * turnInGoal. It shows particles and the achievement, plays a clip, and after delay seconds makes
 * turnOffCol a trigger, activates forceObj and zeroes the count. After reset more seconds the
 * collider and forceObj are restored and hasTriggered is cleared, so the goal can fire again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurnInManager : MonoBehaviour {

    public GameObject achievment;
    public float turnInsCollected;
    public float turnInGoal;
    public AudioSource audioSource;
    public AudioClip completeClip;
    public GameObject completePartical;
    public Collider turnOffCol;
    public GameObject forceObj;
    public float delay;
    public float reset;

    bool hasTriggered = false;

	// Update is called once per frame
	void Update ()
    {
		// Exact float comparison, so a count that passes the goal without landing on it never
		// fires.
		if(turnInsCollected == turnInGoal && !hasTriggered)
        {
            if (completePartical != null)
            {
                completePartical.SetActive(true);
            }

            if (completeClip != null)
            {
                AudioEvent();
            }
            // Without forceObj, nothing here clears hasTriggered.
            if (forceObj != null)
            {
                StartCoroutine(ForceWait());
            }
            if(achievment != null)
            {
                achievment.SetActive(true);
            }
   
            hasTriggered = true;
        }
	}

    void AudioEvent()
    {
        audioSource.clip = completeClip;
        audioSource.Play();
    }

    public void AddForce()
    {
        turnOffCol.isTrigger = true;
        forceObj.SetActive(true);
        turnInsCollected = 0;
        StartCoroutine(ResetWait());

    }

    public IEnumerator ForceWait()
    {
        yield return new WaitForSeconds(delay);
        AddForce();
    }
    public IEnumerator ResetWait()
    {
        yield return new WaitForSeconds(reset);

        turnOffCol.isTrigger = false;
        forceObj.SetActive(false);
        hasTriggered = false;
    }
}
