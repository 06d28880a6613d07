/*
 * Plays a random clip at a random pitch each time something enters this trigger, rotating through
 * several audio sources so that a sound still playing on one source is not cut off by the next.
 * Further entries are ignored until a coroutine re-enables triggering after delayTime seconds.
 * Each accepted entry also activates the optional achievment object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Instrument : MonoBehaviour
{
    public GameObject achievment;
    public AudioClip[] clips;
    public AudioSource[] audioSources;
    private int currentSource;
    public float minPitch = 1, maxPitch = 1;
    public float delayTime = 0.2f;

    private bool canTrigger = true;

    public void OnTriggerEnter(Collider other)
    {
        if (canTrigger)
        {
            if (achievment != null)
            {
                achievment.SetActive(true);
            }
            
            // Disable trigger until after delay time
            canTrigger = false;
            
            // The int overload of Random.Range excludes its upper bound, so any clip index from 0
            // to clips.Length - 1 can be chosen.
            audioSources[currentSource].clip = clips[Random.Range(0, clips.Length)];
            audioSources[currentSource].pitch = Random.Range(minPitch, maxPitch);
            audioSources[currentSource].Play();
            currentSource++;
            // Wraps back to the first source, so with three sources the order is 0, 1, 2, 0, 1.
            if (currentSource >= audioSources.Length)
            {
                currentSource = 0;
            }
            
            StartCoroutine(DelayActive());
        }
    }
    
    IEnumerator DelayActive()
    {
        yield return new WaitForSeconds(delayTime);
        
        // reEnable triggering after delay time
        canTrigger = true;
    }
}
