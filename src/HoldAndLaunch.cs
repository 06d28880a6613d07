using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VRTK;

/// <summary>
/// Pad that swallows a touching interactable, waits timerLimit seconds, then fires it from
/// launchPoint.
/// </summary>
public class HoldAndLaunch : MonoBehaviour
{
    // -------------------- Setting --------------------------

    public float forcePower;
    /// <summary>
    /// Spelling of these fields is kept, because renaming drops their values set in the editor.
    /// </summary>
    public GameObject holdParticalEffect;
    public GameObject lanchParticalEffect;
    public AudioClip holdClip;
    public AudioClip fireClip;
    public AudioSource audioSource;

    //The forward dir
    public Transform launchPoint;

    //Will hold and launch any objects except these
    public List<GameObject> ignoreObjs = new List<GameObject>(0);

    //Objs that are always held and launched
    public List<GameObject> includeObjs = new List<GameObject>(0);

    //Timer before fire
    public float timerLimit = 3;

    //Min pitch of sounds
    public float minPitch = 1f;
    /// <summary>
    /// With minPitch equal to maxPitch the pitch is fixed at that value; set them apart for
    /// variation.
    /// </summary>
    public float maxPitch = 1f;


    // ------------------- Trigger on with Obj -------------------
    void OnTriggerEnter(Collider other)
    {
        //Will hold and launch anything not in ignoreObjs
        if (ignoreObjs != null && !ignoreObjs.Contains(other.gameObject))
        {
            // Only loose VRTK interactables are taken, so an object still held in a hand is
            // ignored.
            VRTK_InteractableObject currObj = other.GetComponent<VRTK_InteractableObject>();
            if (currObj != null && !currObj.IsGrabbed())
            {
                //Get hold of the obj and if not being grabbed, strat launch process
                Rigidbody forceObj = other.GetComponent<Rigidbody>();

                //Play a particle effect
                if (holdParticalEffect != null)
                {
                    holdParticalEffect.SetActive(true);
                }

                if (forceObj != null)
                {
                    StartCoroutine(ForceDelay(forceObj));
                }
            }
        }
        //Will hold and launch includeObjs
        else if (includeObjs != null && includeObjs.Contains(other.gameObject))
        {
            // includeObjs entries are launched even when they are also in ignoreObjs.
            VRTK_InteractableObject currObj = other.GetComponent<VRTK_InteractableObject>();
            if (currObj != null && !currObj.IsGrabbed())
            {
                //Get hold of the obj and if not being grabbed, strat launch process
                Rigidbody forceObj = other.GetComponent<Rigidbody>();

                //Play a particle effect
                if (holdParticalEffect != null)
                {
                    holdParticalEffect.SetActive(true);
                }

                if (forceObj != null)
                {
                    StartCoroutine(ForceDelay(forceObj));
                }
            }
        }
    }


    // ------------------ Hold the Obj and start timer -----------------------
    public IEnumerator ForceDelay(Rigidbody forceObj)
    {
        //Turn Off the object
        forceObj.gameObject.SetActive(false);

        //Sound to hold the object
        if (holdClip != null)
        {
            // audioSource must be set whenever holdClip is, since PlayHoldAudio uses it without a
            // null check.
            PlayHoldAudio();
        }

        //Wait some time before firing
        yield return new WaitForSeconds(timerLimit);

        //Fire the object
        AddForce(forceObj);

    }


    /// <summary>
    /// Hides both effects 1.5 s after launch; one launch can hide effects that a later arrival has
    /// just turned on.
    /// </summary>
    public IEnumerator ParticalReset()
    {
        yield return new WaitForSeconds(1.5f);

        //Clear partical effects
        if (holdParticalEffect != null)
        {
            holdParticalEffect.SetActive(false);
        }
        if (lanchParticalEffect != null)
        {
            lanchParticalEffect.SetActive(false);
        }
    }

    // ---------------- Launch the object ------------------
    public void AddForce(Rigidbody forceObj)
    {
        //Play a particle effect
        if (lanchParticalEffect != null)
        {
            // The launch effect stays on until ParticalReset runs.
            lanchParticalEffect.SetActive(true);
        }


        //Reset Position used to be for balloon BUT because of controller snapping was weird 
        forceObj.gameObject.transform.position = launchPoint.position;
        // Moving the object to launchPoint while it is inactive avoids it appearing briefly where
        // it entered.
        forceObj.gameObject.transform.rotation = launchPoint.rotation;

        //Resert visibility
        forceObj.gameObject.SetActive(true);

        //Play a sound effect
        if (fireClip != null)
        {
            PlayFireAudio();
        }

        // Must be non-kinematic before AddForce, or the force has no effect.
        forceObj.isKinematic = false;

        //Launch
        forceObj.AddForce(launchPoint.forward * forcePower);

        //Dispose of item
        forceObj = null;

        //Start timer to turn of partical effects (next to projectile) after a while
        if (lanchParticalEffect != null || holdParticalEffect != null)
        {
            StartCoroutine(ParticalReset());
        }
    }


    //------------- Audio functions and helper -------------------
    private void PlayFireAudio()
    {
        audioSource.clip = fireClip;
        audioSource.pitch = Random.Range(minPitch, maxPitch);
        audioSource.Play();
    }
    private void PlayHoldAudio()
    {
        audioSource.clip = holdClip;
        audioSource.pitch = Random.Range(minPitch, maxPitch);
        audioSource.Play();
    }
}
