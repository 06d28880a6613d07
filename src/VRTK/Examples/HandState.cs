/*
 * Makes a hand renderer pulse red while hurt. Hurt sets the flag; each Update then ping-pongs the
 * emission between 0 and 1 at pulseSpeed and counts frames. At timerLength, emission is switched
 * off and the state resets.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class HandState : MonoBehaviour
    {


        public float pulseSpeed = 1f;
        public Renderer handMaterial;
        public float timerLength;

        Color emissiveColor;
        Color baseColor;
        float emissionAmount;
        float timer;
        bool timerRunning;
        bool isHurting;

        void Update()
        {
            if (isHurting)
            {
                timerRunning = true;
                emissionAmount = Mathf.PingPong(Time.time * pulseSpeed, 1);
                baseColor = Color.red;
                emissiveColor = baseColor * Mathf.LinearToGammaSpace(emissionAmount);
                handMaterial.material.EnableKeyword("_EMISSION");
                handMaterial.material.SetColor("_EmissionColor", emissiveColor);
            }

            if (timerRunning)
            {
                // timer counts frames, not seconds, and the end is reached only when the count
                // equals timerLength exactly; for example, 90 frames is about 1.5 seconds at 60
                // frames per second.
                timer++;
            }

            if (timer == timerLength)
            {
                timerRunning = false;
                timer = 0;
                isHurting = false;
                handMaterial.material.DisableKeyword("_EMISSION");
            }
        }
        public void Hurt()
        {
            if (isHurting == false)
            {
                isHurting = true;
            }
        }

    }

}
