/*
 * When a GameObject from keyObj enters the trigger, plays the optional sound and particles and
 * flips the renderer's visibility, so two entries restore it; unassigned outputs are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerParticles : MonoBehaviour
{

    public AudioSource playAudio;
    public ParticleSystem playParticles;
    public MeshRenderer toggleRenderer;

    public List<GameObject> keyObj;

    public void OnTriggerEnter(Collider other)
    {
        
        if (keyObj.Contains(other.gameObject))
        {
            if (playAudio != null)
            {
                playAudio.Play();
            }
            if (playParticles != null)
            {
                playParticles.Play();
            }
            if (toggleRenderer != null)
            {
                toggleRenderer.enabled = !toggleRenderer.enabled;
            }
        }
    }
}
