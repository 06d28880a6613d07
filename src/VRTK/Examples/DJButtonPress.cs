/*
 * A DJ button. When the manager is not waiting, a use or a TestButton call plays the press
 * animation and a sound and reports buttonNum to the manager. The manager calls PlayEffect on its
 * own to flash the button during countdown and playback.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples
{
    public class DJButtonPress : VRTK_InteractableObject
    {
        public DJButtonManager buttonManager;
        public int buttonNum;
        public string animName = string.Empty;
        public Animator anim = null;

        public AudioSource audioEffect = null;

        public void TestButton()
        {
            if (!buttonManager.wait)
            {
                PlayEffect();
                PlayAudio();
                buttonManager.ButtonPress(buttonNum);
            }
        }

        public override void StartUsing(VRTK_InteractUse currentUsingObject = null)
        {
            base.StartUsing(currentUsingObject);
            if (!buttonManager.wait)
            {
                PlayEffect();
                PlayAudio();
                buttonManager.ButtonPress(buttonNum);
            }
        }

        public void PlayEffect()
        {
            anim.CrossFade(animName, 0f);
        }
        public void PlayAudio()
        {
            // A fresh pitch between 0.85 and 1.15 is drawn on each press.
            audioEffect.pitch = UnityEngine.Random.Range(0.85f, 1.15f);
            audioEffect.Play();
        }
    }
}
