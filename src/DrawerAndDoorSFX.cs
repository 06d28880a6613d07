/*
 * Starts moveClip whenever the rigidbody moves at soundThreshold speed or faster while the source
 * is silent, so steady motion replays the clip back to back.
 */
using UnityEngine;

public class DrawerAndDoorSFX : MonoBehaviour
{
    public float soundThreshold = 0.2f;
    public AudioClip moveClip;
    public AudioSource audioSource;
    public Rigidbody rb;

    private void Update()
    {
        if(rb.velocity.magnitude >= soundThreshold && !audioSource.isPlaying)
        {
            audioSource.clip = moveClip;
            audioSource.Play();
        }
    }
}
