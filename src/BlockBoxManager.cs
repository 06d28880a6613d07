/*
 * Waits until blocksCollected is exactly 6, then counts Update frames up to timerLength. When the
 * count is reached it plays animName on the animator, switches on each object in objsToActivate
 * and switches off each object in objsToDeactivate, and timerDone stops the count from starting
 * again. Nothing here changes blocksCollected, so other code must set it.
 */
using UnityEngine;

public class BlockBoxManager : MonoBehaviour
{
    public string animName = string.Empty;
    public float blocksCollected;
    public Animator anim = null;
    public float timerLength;
    private float timer;
    private bool timerRunning;
    private bool timerDone;

    public GameObject [] objsToActivate;
    public GameObject [] objsToDeactivate;

    void Update()
    {
        // Exact comparison: the timer starts only while the count equals 6, not above it, and
        // only once.
        if(blocksCollected == 6 && !timerDone)
        {
            timerRunning = true;
        }

        if (timerRunning)
        {
            // The timer goes up by one per frame, so timerLength is a frame count: 90 fires on the
            // ninetieth frame after the start.
            timer++;
        }

        if(timer == timerLength)
        {
            timerRunning = false;
            timerDone = true;
            timer = 0;
            AnimEvent();
            ActivateOtherObjs();
            DeactivateOtherObjs();
        }
    }

    void AnimEvent()
    {
        anim.CrossFade(animName, 0f);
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
