/*
 * Runs a configurable set of reactions when a controller trigger is pressed while that
 * controller's object is inside this trigger volume. Only objects listed in keyObjects are tracked
 * on entry. A press by the left or right controller consumes one tracked entry and then runs each
 * enabled reaction: activate, deactivate, audio, animation, particles and a material swap.
 * playOnce latches hasPlayed, which this class never clears.
 */
using System.Collections.Generic;
using UnityEngine;
public class PullTriggerEvent : MonoBehaviour
{
    [Header("Controller Mode")]
    public VRTK.VRTK_ControllerEvents events_LeftHand;
    public VRTK.VRTK_ControllerEvents events_RightHand;
    [Header("Trigger Settings")]
    public bool playOnce;
    /// <summary>
    /// Once true, presses still consume tracked entries but run no reactions.
    /// </summary>
    public bool hasPlayed;
    [Header("Audio Tiggerevent")]
    public bool isAudioEvent;
    public AudioSource sfx_AudioSource;
    public AudioClip sfx_AudioClip;
    public bool randomPitch;
    public float minPitch = 1.0f;
    public float maxPitch = 1.0f;
    [Header("Animation Tiggerevent")]
    public bool isAnimEvent;
    public Animator anim;
    public float animSpeed = 1;
    public string animName = string.Empty;
    [Header("Partical Tiggerevent")]
    public bool isParticalEvent;
    public GameObject[] particles;
    [Header("Material Tiggerevent")]
    public bool changeMat;
    public Material mat;
    public MeshRenderer rend;
    /// <summary>
    /// Index into the renderer's materials array that the material swap replaces.
    /// </summary>
    public int materialLayer;
    private Material[] tempMats;
    [Header("Active Other Object Mode")]
    public bool activateOther;
    public GameObject[] objsToActivate;
    [Header("Deactive Other Object Mode")]
    public bool deactivateOther;
    public GameObject[] objsToDeactivate;
    [Header("Key Object Mode")]
    public List<GameObject> keyObjects = new List<GameObject>();
    /// <summary>
    /// Filled by OnTriggerEnter with key objects currently inside. Each enter adds an entry,
    /// duplicates included, and each exit or qualifying press removes one.
    /// </summary>
    private List<GameObject> objectIntersections = new List<GameObject>();
    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handlers from firing while
        // disabled or being added twice on re-enable.
        events_LeftHand.TriggerPressed += LeftTriggerPressed;
        events_RightHand.TriggerPressed += RightTriggerPressed;
    }
    void OnDisable()
    {
        events_LeftHand.TriggerPressed -= LeftTriggerPressed;
        events_RightHand.TriggerPressed -= RightTriggerPressed;
    }
    private void LeftTriggerPressed(object sender, VRTK.ControllerInteractionEventArgs e)
    {
        // A press only counts when this controller's own object was listed in keyObjects and is
        // inside the volume.
        if (objectIntersections.Contains(events_LeftHand.gameObject))
        {
            // The entry is consumed, so a controller that stays inside must exit and re-enter
            // before another press counts.
            objectIntersections.Remove(events_LeftHand.gameObject);
            if (!hasPlayed)
            {
                if (activateOther)
                {
                    ActivateOtherObjs();
                }
                if (deactivateOther)
                {
                    DeactivateOtherObjs();
                }
                if (isAudioEvent)
                {
                    AudioEvent();
                }
                if (isAnimEvent)
                {
                    AnimEvent();
                }
                if (isParticalEvent)
                {
                    ParticalEvent(true);
                }
                if (changeMat)
                {
                    // Renderer.materials returns a copy of the array, so the edited array has to
                    // be assigned back to take effect.
                    tempMats = rend.materials;
                    tempMats[materialLayer] = mat;
                    rend.materials = tempMats;
                }
                if (playOnce)
                {
                    hasPlayed = true;
                }
            }
        }
    }
    private void RightTriggerPressed(object sender, VRTK.ControllerInteractionEventArgs e)
    {
        // Same sequence as the left-hand handler, for the right controller.
        if (objectIntersections.Contains(events_RightHand.gameObject))
        {
            objectIntersections.Remove(events_RightHand.gameObject);
            if (!hasPlayed)
            {
                if (activateOther)
                {
                    ActivateOtherObjs();
                }
                if (deactivateOther)
                {
                    DeactivateOtherObjs();
                }
                if (isAudioEvent)
                {
                    AudioEvent();
                }
                if (isAnimEvent)
                {
                    AnimEvent();
                }
                if (isParticalEvent)
                {
                    ParticalEvent(true);
                }
                if (changeMat)
                {
                    tempMats = rend.materials;
                    tempMats[materialLayer] = mat;
                    rend.materials = tempMats;
                }
                if (playOnce)
                {
                    hasPlayed = true;
                }
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (keyObjects.Contains(other.gameObject) == true)
        {
            objectIntersections.Add(other.gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (keyObjects.Contains(other.gameObject) == true)
        {
            objectIntersections.Remove(other.gameObject);
        }
    }
    private void AudioEvent()
    {
        sfx_AudioSource.clip = sfx_AudioClip;
        if (randomPitch)
        {
            sfx_AudioSource.pitch = Random.Range(minPitch, maxPitch);
        }
        sfx_AudioSource.Play();
    }
    public void AnimEvent()
    {
        anim.speed = animSpeed;
        // A zero transition time switches straight to the state named animName.
        anim.CrossFade(animName, 0);
    }
    public void ParticalEvent(bool toggle)
    {
        if (particles.Length > 0)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                GameObject go = particles[i];
                // The UnityEngine.Object truth test skips unassigned or destroyed entries.
                if (go)
                {
                    go.SetActive(toggle);
                }
            }
        }
    }
    public void ActivateOtherObjs()
    {
        for (int i = 0; i < objsToActivate.Length; i++)
        {
            objsToActivate[i].SetActive(true);
        }
    }
    public void DeactivateOtherObjs()
    {
        for (int i = 0; i < objsToDeactivate.Length; i++)
        {
            objsToDeactivate[i].SetActive(false);
        }
    }
}
