/*
 * When one of keyObjects enters the trigger, sets the Animator's Speed parameter to reverseSpeed
 * and optionally plays audio. After reverseTime seconds it sets Speed back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimReverse : MonoBehaviour
{
    public Animator anim;
    public AudioSource audioSource;
    public float reverseSpeed = -1;
    //Sets time to wait before bringing animation speed back to normal when anim is reversing
    public float reverseTime = 1;
    public List<GameObject> keyObjects = new List<GameObject>();

    private void OnTriggerEnter(Collider other)
    {
        if (keyObjects.Contains(other.gameObject))
        {
            if(audioSource != null)
                audioSource.Play();

            anim.SetFloat("Speed", reverseSpeed);
            // Cancels any pending restore, so a new hit restarts the full reverseTime wait instead
            // of an earlier coroutine resetting Speed too soon.
            StopAllCoroutines();
            StartCoroutine(DelaySpeed());
        }
    }
    private IEnumerator DelaySpeed()
    {
        yield return new WaitForSeconds(reverseTime);
        anim.SetFloat("Speed", 1);
    }
}
