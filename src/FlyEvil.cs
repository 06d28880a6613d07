/*
 * Drives an enemy that wanders at random, alternating half-second bursts of horizontal and
 * vertical motion from a coroutine started in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyEvil : MonoBehaviour
{

    public bool bounce;
    public Transform currentchild;
    public Character hero;
    public Transform level;
    public Vector3 characterMovement;
    public Vector3 startPos;
    public Rigidbody move;

    public Vector3[] pattern;
    public int step;
    public bool randomPattern;
    public float[] patternTimer;

    private float x;
    private float y;
    public Vector3 movebaddy;

    /// <summary>
    /// Sets a random x velocity in [-0.5, 0.5] and waits 0.5 s, then sets a random y velocity and
    /// waits again. It then starts a fresh copy of itself, so each cycle lasts one second and the
    /// wandering goes on while the object stays active.
    /// </summary>
    IEnumerator movex()
    {

        move.velocity = new Vector3(Random.Range(-0.5f, 0.5f), 0, 0);
        yield return new WaitForSeconds(.5f);
        move.velocity = new Vector3(0, Random.Range(-0.5f, 0.5f), 0);
        yield return new WaitForSeconds(.5f);
        StartCoroutine("movex");
    }

    public void movey()
    {
    }

    // Use this for initialization
    void Start()
    {
        startPos = transform.position;
        if (GetComponent<Rigidbody>())
        {
            move = GetComponent<Rigidbody>();
        }

        StartCoroutine("movex");
    }

    // Update is called once per frame
    void Update()
    {
    }
}
