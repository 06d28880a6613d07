/*
 * Runs a configurable set of reactions when an object snaps into this drop zone. After the base
 * handling, each reaction runs only if its flag is set, in this order: activating the listed
 * objects, deactivating the listed objects, playing the sound, cross-fading the animation and
 * enabling the particles.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
	public class BabyVRTK_SnapDropEvent : VRTK_SnapDropZone
	{	
		public bool	isAudioEvent,
					randomPitch,

					isAnimEvent,

					isParticalEvent,

					activateOther,
					
					deactivateOther;
		public AudioSource sfx_AudioSource;

		public AudioClip sfx_AudioClip;
		
		public Animator anim;

		public float 	minPitch = 1f,
						maxPitch = 1f;

		public string 	animName = string.Empty;

		public GameObject[] 	particles,
								objsToActivate,
								objsToDeactivate;
		public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e){
		    base.OnObjectSnappedToDropZone(e);
			if(activateOther){ActivateOtherObjs();}
			if(deactivateOther){DeactivateOtherObjs();}
			if (isAudioEvent){AudioEvent();}
			if(isAnimEvent){AnimEvent();}
			if(isParticalEvent){ParticalEvent(true);}
		}
		
		private void AudioEvent()
    	{
			sfx_AudioSource.clip = sfx_AudioClip;							
			// The pitch is drawn between minPitch and maxPitch, so with both left at the default 1
			// it stays 1.
			if (randomPitch){sfx_AudioSource.pitch = Random.Range(minPitch, maxPitch);}
        	sfx_AudioSource.Play();
    	}
		private void AnimEvent()
    	{
			anim.CrossFade(animName, 0);
    	}
		public void ParticalEvent(bool toggle)
    	{
			
            // Null entries are skipped. Being public, this method can also be called with false to
            // hide the particles.
            if (particles.Length > 0){
                for (int i = 0; i < particles.Length; i++){
					GameObject p = particles[i];
                    if (p){p.SetActive(toggle);}
                }
            }
    	}
		private void ActivateOtherObjs()
    	{
			for (int i = 0; i < objsToActivate.Length; i++){
				objsToActivate[i].SetActive(true);
			}
    	}
		private void DeactivateOtherObjs()
    	{
			for (int i = 0; i < objsToDeactivate.Length; i++){
				objsToDeactivate[i].SetActive(false);
			}
    	}
	}
}
