/*
 * An interactable viewer: grabbing it shows viewTrigger and biggerTrigger and releasing it hides
 * both. Each use plays animName and a randomly pitched clip and moves the dome material to the
 * next texture in domeTextures.
 */
using UnityEngine;
using VRTK;
namespace VRTK.Examples
{
    public class BabyVRTK_Viewmaster : VRTK_InteractableObject
    {
        public string animName = string.Empty;
        public Animator anim = null;
        public AudioSource sfx_AudioSource = null;
        public AudioClip sfx_AudioClip;
        public Material domeMat = null;
        public Texture[] domeTextures;
        private int currentSlide;
        public float minPitch = 1f;
        public float maxPitch = 1f;
        public GameObject biggerTrigger;
        public GameObject viewTrigger;
        protected override void OnEnable()
        {
            base.OnEnable();
            // biggerTrigger is hidden again each time the object is enabled and appears only while
            // the viewer is grabbed.
            biggerTrigger.SetActive(false);
        }
        public override void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            base.Grabbed(currentGrabbingObject);
            viewTrigger.SetActive(true);
            biggerTrigger.SetActive(true);
        }
        public override void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            base.Ungrabbed(previousGrabbingObject);
            viewTrigger.SetActive(false);
            biggerTrigger.SetActive(false);
        }
        public override void StartUsing(VRTK_InteractUse currentUsingObject = null)
        {
            base.StartUsing(currentUsingObject);
            anim.CrossFade(animName, 0f);
            sfx_AudioSource.clip = sfx_AudioClip;
            sfx_AudioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            sfx_AudioSource.Play();
            NextSlide();
        }
        private void NextSlide()
        {
            // Shows the current texture, then advances and wraps around: with three textures,
            // successive uses show 0, 1, 2, 0.
            domeMat.mainTexture = domeTextures[currentSlide];
            currentSlide++;
            if (currentSlide >= domeTextures.Length)
            {
                currentSlide = 0;
            }
        }
    }
}
