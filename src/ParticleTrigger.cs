/*
 * When a particle hits this object, turns on emission for each listed particle system, plays the
 * audio source if one is set and flips each listed object's active state. With singleActivation
 * only the first hit does anything. A positive deactivateDelay switches emission back off after
 * that many seconds.
 */
using System.Collections;
using UnityEngine;

public class ParticleTrigger : MonoBehaviour {

    public GameObject[] toggleObjects;
    public ParticleSystem[] particles;


    public float deactivateDelay;
    public AudioSource audioSource;

    public bool singleActivation = true;
    bool canActivate = true;

    void OnParticleCollision(GameObject other) {

        if(canActivate) {
            if(singleActivation)
                canActivate = false;

            StartCoroutine(UpdateParticles(true));
            PlayAudio();

            for(int i = 0; i < toggleObjects.Length; i++) {
                toggleObjects[i].SetActive(!toggleObjects[i].activeSelf);
            }
        }
    }

    void PlayAudio() {
        if(audioSource != null) {
            audioSource.Play();
        }
    }

    IEnumerator UpdateParticles(bool toggle) {
        for(int i = 0; i < particles.Length; i++) {
            ParticleSystem.EmissionModule emm = particles[i].emission;
            emm.enabled = toggle;
        }
        // With a delay of zero or less, emission is left on.
        if(deactivateDelay > 0) {
            yield return new WaitForSeconds(deactivateDelay);

            for(int i = 0; i < particles.Length; i++) {
                ParticleSystem.EmissionModule emm = particles[i].emission;
                emm.enabled = !toggle;
            }
        }
    }
}
