/*
 * Drives a monster in a catch game. After SetGame supplies the player's head and a cartridge,
 * Update turns the monster to face the head and plays its approach sound. PlayChompSound starts a
 * timer and a happy animation. About 1.3 seconds later, Update asks the cartridge to take a
 * picture and deactivates the monster.
 */
using UnityEngine;
using VRTK.Examples;

public class GameDudeMonster : MonoBehaviour {

    public AudioSource sfx_audioSource;
    [Tooltip("This sound plays when player gets close to the monster")]
    public AudioClip sfx_monsterSound;
    [Tooltip("This sound plays when monster eats treat")]
    public AudioClip sfx_chompSound;

    public Animator anim;

    private Transform headTransform;
    private bool gameStart;
    private bool soundPlayed;
    private bool startEnd;
    private float endTimer;

    private GameObject cartridge;
    private GameDudeCartridge cartridgeScript;

    // ------------------- Update ----------------------
    void Update () {

        //Look at player's camera
        if (gameStart && headTransform!= null && gameObject.activeSelf)
        {
            Vector3 temp = headTransform.position;
            // Flattening the target to the monster's own height keeps LookAt a yaw-only turn, so
            // the monster never tilts toward the head.
            temp.y = transform.position.y;
            transform.LookAt(temp);

            //Play sound as player gets near the monster
            if (!soundPlayed && sfx_monsterSound!= null && sfx_audioSource != null)
            {
                float distToHead = (headTransform.position-transform.position).magnitude;
                if(distToHead < 3)
                {
                    sfx_audioSource.clip = sfx_monsterSound;
                    sfx_audioSource.Play();
                    soundPlayed = true;
                }
            }

            //Audio helper so the sound doesnt play continously when player is close to monster
            if (soundPlayed)
            {
                float distToHead = (headTransform.position - transform.position).magnitude;
                // The sound rearms only beyond 2 units and once the clip has ended. At 2.5 units a
                // finished clip rearms and replays on the next frame, since that is under 3; at
                // 1.5 units it stays silent until the player moves past 2.
                if(distToHead > 2 && sfx_audioSource != null && !sfx_audioSource.isPlaying)
                {
                    soundPlayed = false;
                }
            }
        }

        //Wait a bit to turn off monster after chomping
        if (startEnd)
        {
            endTimer += Time.deltaTime;
            // Time.deltaTime accumulates frame time, so the picture and deactivation happen on the
            // first frame past 1.3 seconds, and clearing startEnd makes them run once.
            if(endTimer > 1.3f)
            {
                if(cartridgeScript != null)
                {
                    cartridgeScript.TakePicture();
                }

                gameObject.SetActive(false);
                startEnd = false;
            }
        }



    }


    // ------------------- Start Game ----------------------
    public void SetGame(bool start, Transform place, GameObject cart)
    {
        gameStart = start;
        headTransform = place;
        cartridge = cart;

        cartridgeScript = cartridge.GetComponent<GameDudeCartridge>();

        //Turn off sound when gone
        if (sfx_audioSource != null && sfx_audioSource.clip != null)
        {
            sfx_audioSource.clip = null;
        }
    }

    // ------------------- Monster got chomped ----------------------
    public void PlayChompSound()
    {
        //Start wait timer to turn off monster
        if(startEnd == false)
        {
            // Repeated chomps while the timer runs do not restart it or the animation, but each
            // one still replays the chomp sound below.
            endTimer = 0;
            startEnd = true;

            //And play happy animation
            if (anim != null)
            {
                // The state name is built from the Animator's object name: an object named Blob
                // crossfades to "Blob_happy 0" over 0.3 of normalized transition time.
                string eatState = anim.gameObject.name + "_happy 0";
                anim.CrossFade(eatState, 0.3f);
            }
        }

        //Play chomp sound
        if (sfx_audioSource != null && sfx_chompSound != null)
        {
            sfx_audioSource.clip = sfx_chompSound;
            sfx_audioSource.Play();
        }

    }
}
