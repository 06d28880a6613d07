/*
 * Exposes public key actions: playing a sound, swapping the closed diary object for the opened one
 * and then disabling itself, or switching the animator to its Open state with no blend time.
 */
using UnityEngine;

public class KeyLock : MonoBehaviour
{
    public AudioSource keyAudio;
    public Animator anim;
    public GameObject diaryClosed;
    public GameObject diaryOpened;

    public void PlayAudio()
    {
        keyAudio.Play();
    }
    
    public void CopperKey()
    {
        diaryClosed.SetActive(false);
        diaryOpened.SetActive(true);
        
        gameObject.SetActive(false);
    }
    
    public void JadeKey()
    {
        anim.CrossFade("Open", 0);
    }
    
    public void CrystalKey()
    {
        anim.CrossFade("Open", 0);
    }
}
