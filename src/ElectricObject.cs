/*
 * Runs a configurable mix of effects when other scripts call PlayEffect: switching listed objects
 * on or off, toggling an audio clip, cross-fading an animation, and setting particle objects
 * active to match the passed flag. Each effect runs only if its own bool is set. With playOnce,
 * the first call that runs an effect is also the last call that does anything.
 */
using UnityEngine;

public class ElectricObject : MonoBehaviour
{
    public bool playOnce = false;
    private bool hasPlayed = false;

    public bool isAudioEvent = false;
    //Audio variables
    public AudioSource sfx_AudioSource = null;
    public AudioClip sfx_AudioClip;
    public float minPitch = 1f;
    public float maxPitch = 1f;
    public bool randomPitch = false;
    public bool alreadyPlayingAudio = false;

    //Animation variables
    public bool isAnimEvent = false;
    public string animName = string.Empty;
    public Animator anim = null;


    //Particle variables
    public bool isParticalEvent = false;
    public GameObject[] particles;

    //Object variables
    public bool activateOther = false;
    public GameObject[] objsToActivate;
    public bool deactivateOther = false;
    public GameObject[] objsToDeactivate;

    //Call by other scripts
    public void PlayEffect(bool toggle)
    {
        // hasPlayed is checked only here, so with playOnce every enabled effect still runs in the
        // call that sets it; later calls do nothing.
        if (!hasPlayed)
        {
            if (activateOther)
            {
                if (playOnce)
                {
                    hasPlayed = true;
                }
                ActivateOtherObjs();
            }

            if (deactivateOther)
            {
                if (playOnce)
                {
                    hasPlayed = true;
                }
                DeactivateOtherObjs();
            }

            if (isAudioEvent)
            {
                if (playOnce)
                {
                    hasPlayed = true;
                }
                AudioEvent();
            }

            if (isAnimEvent)
            {
                if (playOnce)
                {
                    hasPlayed = true;
                }
                AnimEvent();
            }

            if (isParticalEvent)
            {
                if (playOnce)
                {
                    hasPlayed = true;
                }
                ParticalEvent(toggle);
            }
        }
    }

    //Play audio
    void AudioEvent()
    {
        sfx_AudioSource.clip = sfx_AudioClip;
        if (randomPitch)
        {
            sfx_AudioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
        }

        // Calls alternate between starting and stopping the clip, tracked by alreadyPlayingAudio
        // rather than by the source's own state; the random pitch is set on stops too.
        if (alreadyPlayingAudio)
        {
            sfx_AudioSource.Stop();
            alreadyPlayingAudio = false;
        }
        else
        {
            sfx_AudioSource.Play();
            alreadyPlayingAudio = true;
        }
    }

    //Play animation
    void AnimEvent()
    {
        anim.CrossFade(animName, 0f);
    }

    //Activate and Deactivate Particle Array
    public void ParticalEvent(bool toggle)
    {
        if (particles.Length > 0)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                GameObject particleObjects = particles[i];
                // Null entries in particles are skipped.
                if (particleObjects)
                {
                    particleObjects.SetActive(toggle);
                }
            }
        }
    }

    //Activate other objects from in the scene
    void ActivateOtherObjs()
    {
        for (int i = 0; i < objsToActivate.Length; i++)
        {
            // An object that is already active is switched off first, so each call puts it through
            // deactivation and activation again.
            objsToActivate[i].SetActive(false);
            objsToActivate[i].SetActive(true);
        }
    }

    //Deactivate other objects from in the scene
    void DeactivateOtherObjs()
    {
        for (int i = 0; i < objsToDeactivate.Length; i++)
        {
            objsToDeactivate[i].SetActive(false);
        }
    }
}
