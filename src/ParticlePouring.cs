using UnityEngine;

public class ParticlePouring : MonoBehaviour
{
	public Transform forwardTrans;
	public ParticleSystem particle;
	public ParticleSystem particle_col;
	public AudioSource sfx_AudioSource;
	public AudioClip sfx_AudioClip;
	public float pourDistance = .1f;

	bool isPouring;
	public float minPitch = 1;
	public float maxPitch = 1;
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Pours once forwardTrans sits more than pourDistance below this object's pivot.
		if (forwardTrans.position.y + pourDistance < transform.position.y)
		{
			if (sfx_AudioClip != null && !isPouring)
			{
				sfx_AudioSource.clip = sfx_AudioClip;
				sfx_AudioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
				sfx_AudioSource.Play();
			}
			ToggleParticles(true);
		}
		else
		{
			ToggleParticles(false);
		}
	}
	void ToggleParticles(bool toggle)
	{
		// Emission is touched only on a change. isPouring starts false, so emission must start
		// disabled or it stays on until the first pour.
		if (toggle != isPouring)
		{
			isPouring = toggle;

			var emission = particle.emission;
			var emission_col = particle_col.emission;
			emission.enabled = toggle;
			emission_col.enabled = toggle;
		}
	}
}
