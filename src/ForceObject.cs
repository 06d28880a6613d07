/*
 * Pushes the rigidbody along forceVector times forcePower when AddForce is called, and plays
 * fireClip at a random pitch between minPitch and maxPitch if a clip is set. No force is applied
 * when touchForce is on, or when checkParentTransfrom is set but is not the current parent.
 */
using UnityEngine;

public class ForceObject : MonoBehaviour
{
    public Rigidbody rb;
    public float forcePower;
    public bool touchForce = false;
    public Transform checkParentTransfrom;
    public AudioClip fireClip;
    public AudioSource audioSource;
    public Vector3 forceVector;
    public bool canLaunch = false;
    public float minPitch = 1f;
    public float maxPitch = 1f;

    public void AddForce(Vector3 pos, float speed)
    {
        // The body is made non-kinematic on every call, including calls that apply no force, so it
        // responds to physics from then on.
        rb.isKinematic = false;
        if (touchForce)
        {
            //Don't fire when touchForce is set
        }
        else if (checkParentTransfrom == null)
        {
            //No parent Transform to check, so fire without restriction.
            rb.AddForce(forceVector * forcePower);
            if (fireClip != null)
            {
                PlayFireAudio();
            }
        }
        else if (checkParentTransfrom != null && checkParentTransfrom == transform.parent)
        {
            //Only fire while attached to the checked parent Transform.
            rb.AddForce(forceVector * forcePower);
            if (fireClip != null)
            {
                PlayFireAudio();
            }
        }     
    }

    void PlayFireAudio()
    {
        audioSource.clip = fireClip;
        audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
        audioSource.Play();
    }
}
