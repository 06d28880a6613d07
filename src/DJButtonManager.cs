/*
 * Runs a memory game over buttonsArray. The first press plays a countdown; each round then adds
 * random button indices to a list, plays the first level of them and checks later presses against
 * them in order. A completed round pauses, plays the success sound, flashes every button and
 * starts the next round, which is one step longer. A wrong press plays the failure sound, flashes
 * all buttons and resets, so the next press starts a new countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DJButtonManager : MonoBehaviour
{
    public AudioSource startSound;
    public AudioSource failSound;
    public AudioSource successSound;
    public AudioSource choiceSound;
    public VRTK.Examples.DJButtonPress[] buttonsArray;

    private List<int> sequenceArray = new List<int>();
    private int level;
    private float delayTime = 0.5f;
    /// <summary>
    /// Button components skip presses while this is true. It is raised during the countdown,
    /// playback and result pauses, and cleared after playback ends or a failure finishes.
    /// </summary>
    public bool wait = true;
    private int sequenceAttempt;
    private bool gamePlaying = true;
    private bool firstPlay = true;

    // Use this for initialization
    void Start()
    {
        wait = false;
    }

    public void ButtonPress(int buttonNumber)
    {
        // The first press, or the first after a game over, only starts the countdown and is not
        // checked against the sequence.
        if (!firstPlay)
        {
            SequenceCheck(buttonNumber);
        }
        else
        {
            wait = true;
            firstPlay = false;
            Initialize();
        }
    }

    public void Initialize()
    {
        gamePlaying = true;
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Needs at least four buttons, since it flashes indices 0 to 3 twice, 0.2 seconds apart,
    /// before StartGame.
    /// </summary>
    private IEnumerator CountDown()
    {
        startSound.pitch = 1;
        startSound.Play();
        buttonsArray[0].PlayEffect();
        yield return new WaitForSeconds(0.2f);

        buttonsArray[1].PlayEffect();
        yield return new WaitForSeconds(0.2f);

        buttonsArray[2].PlayEffect();
        yield return new WaitForSeconds(0.2f);

        buttonsArray[3].PlayEffect();
        yield return new WaitForSeconds(0.2f);

        buttonsArray[0].PlayEffect();
        yield return new WaitForSeconds(0.2f);

        buttonsArray[1].PlayEffect();
        yield return new WaitForSeconds(0.2f);

        buttonsArray[2].PlayEffect();
        yield return new WaitForSeconds(0.2f);

        buttonsArray[3].PlayEffect();
        yield return new WaitForSeconds(0.4f);

        StartGame();
    }

    void StartGame()
    {
        level = 0;
        sequenceArray = new List<int>();
        AddChallenge();
    }

    void AddChallenge()
    {
        level++;
        sequenceAttempt = 0;
        wait = true;
        AddSequence();
    }

    void AddSequence()
    {
        // Each round appends level new random indices, but only the first level entries are played
        // and checked: round 2 leaves the list as a, b, c and plays a, b.
        for (int i = 0; i < level; i++)
        {
            sequenceArray.Add(UnityEngine.Random.Range(0, buttonsArray.Length));
        }

        StartCoroutine(PlaySequence());
    }

    IEnumerator PlaySequence()
    {
        for (int x = 0; x < level; x++)
        {
            buttonsArray[sequenceArray[x]].PlayEffect();
            choiceSound.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            choiceSound.Play();
            // Each step lasts as long as the choice clip, so presses stay blocked until the whole
            // sequence has sounded.
            yield return new WaitForSeconds(choiceSound.clip.length);
        }
        wait = false;
    }

    void SequenceCheck(int attempt)
    {
        if (sequenceArray[sequenceAttempt] == attempt)
        {
            sequenceAttempt++;
        }
        else
        {
            StartCoroutine(GameOver());
        }

        if (sequenceAttempt == level)
        {
            StartCoroutine(Success());
        }
    }

    IEnumerator Success()
    {
        wait = true;
        yield return new WaitForSeconds(1.5f);
        successSound.Play();
        Flash();
        yield return new WaitForSeconds(successSound.clip.length + 1f);
        AddChallenge();
    }

    void Flash()
    {
        for (int i = 0; i < buttonsArray.Length; i++)
        {
            buttonsArray[i].PlayEffect();
        }
    }

    IEnumerator GameOver()
    {
        wait = true;
        failSound.Play();
        Flash();
        yield return new WaitForSeconds(failSound.clip.length);
        gamePlaying = false;
        wait = false;
        firstPlay = true;
    }
}
