/*
 * Makes a detached transform trail this object and counts its leaving this object's trigger as a
 * shake. Awake unparents shakeTrans and LateUpdate lerps it toward this object, so quick movement
 * pulls it out. Each exit plays the clip at a random pitch; the activate and deactivate lists run
 * only on the first shake.
 */
using UnityEngine;

public class Shaken : MonoBehaviour
{

    public Transform shakeTrans;
    public AudioClip shakeClip;
    public AudioSource audioSFX;

    public float lerpSpeed = 1.0f;
    public float minPitch = 0.8f;
    public float maxPitch = 1.2f;

    public bool activateOther;
    public GameObject[] objsToActivate;
    public bool deactivateOther;
    public GameObject[] objsToDeactivate;

    bool alreadyShaken;

    void Awake()
    {
        shakeTrans.SetParent(null);
    }

    void LateUpdate()
    {
        // With lerpSpeed 1 at 60 frames per second, each frame closes about one sixtieth of the
        // gap.
        shakeTrans.position = Vector3.Lerp(shakeTrans.position, transform.position, lerpSpeed * Time.deltaTime);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform == shakeTrans)
        {
            PlayAudio();
            if (activateOther)
            {
                if (!alreadyShaken) ActivateOtherObjs();
            }
            if (deactivateOther)
            {
                if (!alreadyShaken) DeactivateOtherObjs();
            }
            alreadyShaken = true;
        }
    }

    void PlayAudio()
    {
        audioSFX.clip = shakeClip;
        audioSFX.pitch = Random.Range(minPitch, maxPitch);
        audioSFX.Play();
    }

    void ActivateOtherObjs()
    {
        for (int i = 0; i < objsToActivate.Length; i++)
        {
            objsToActivate[i].SetActive(true);
        }
    }

    void DeactivateOtherObjs()
    {
        for (int i = 0; i < objsToDeactivate.Length; i++)
        {
            objsToDeactivate[i].SetActive(false);
        }
    }
}
