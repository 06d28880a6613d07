/*
 * Moves a Rigidbody-driven character from controller or keyboard input, and settles contacts with
 * BunnyEvil enemies. Each frame Update turns the controller axis, filtered by a deadzone, or the
 * Horizontal and Vertical input axes into a fixed speed of -1.5, 0 or 1.5 per axis. It writes that
 * speed straight into the Rigidbody velocity on the x/y plane. When a bunny touches the trigger,
 * an active child tagged Weapon is used up to kill it; if the bunny survives, GameBase.RestartGame
 * resets the game and the bunny goes back to its start position.
 */
using UnityEngine;
using UnityEngine.UI;
using MelvoLor.Interactables;

public class Character : MonoBehaviour
{
    public NotariController controller;

    public bool isPlayer;
    public string characterTag;
    public string[] harmfullTags;
    private string tagToCollide;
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

    /// <summary>
    /// A controller axis must pass ±0.2 before it counts; for example, an x of 0.15 leaves x at 0
    /// unless the keyboard axis is also pushed.
    /// </summary>
    [SerializeField]
    private float deadzone = 0.2f;
   
    public GameBase game;


    private float x;
    private float y;
    public Vector3 movebaddy;

    public bool pressGrab;
    public bool unpress;
    public bool letgo;

    private void OnTriggerEnter(Collider other)
    {

        if (other.GetComponent<BunnyEvil>())
        {
            BunnyEvil bunny = other.GetComponent<BunnyEvil>();

            // Only one Weapon child is spent per bunny, because bunny.dead is set to true before
            // the next child is checked.
            foreach (Transform child in transform)
            {
                if(child.gameObject.activeSelf)
                {
                    if (child.gameObject.CompareTag("Weapon") && bunny.dead == false)
                    {
                        bunny.dead = true;
                        child.gameObject.SetActive(false);
                        bunny.DieBunny();
                    }
                }
            }

            // This runs after the loop, so a bunny killed above never causes a restart.
            if (bunny.dead == false)
            {
                game.RestartGame();
                bunny.hunt = false;
                bunny.transform.position = bunny.startPos;
            }
        }
    }

    private void OnGUI()
    {

    }
    void OnEnable()
    {

    }


    // Use this for initialization
    void Start()
    {
        // GameBase.RestartGame moves the character back to this position.
        startPos = transform.position;


        if (GetComponent<Rigidbody>())
        {
            move = GetComponent<Rigidbody>();

        }


    }

    // Update is called once per frame
    void Update()
    {
        if (controller != null)
        {
            // Either source can set the direction, and left is tested before right, so if one
            // source points left and the other points right, the result is -1.5.
            if (controller.CurrentAxis.x < -deadzone || Input.GetAxis("Horizontal") < 0)
           {
                x = -1.5f;
           }
            else if (controller.CurrentAxis.x > deadzone || Input.GetAxis("Horizontal") > 0)
           {
                x = 1.5f;
            }
            else
            {
                x = 0;
            }

            if (controller.CurrentAxis.y < -deadzone || Input.GetAxis("Vertical") < 0)
            {
                y = -1.5f;
            }
            else if (controller.CurrentAxis.y > deadzone || Input.GetAxis("Vertical") > 0)
            {
                y = 1.5f;
            }
            else
            {
                y = 0;
            }

        }
        else
        {
            if (Input.GetAxis("Horizontal") < 0)
            {
                x = -1.5f;
            }
            else if (Input.GetAxis("Horizontal") > 0)
            {
                x = 1.5f;
            }
            else
            {
                x = 0;
            }

            if (Input.GetAxis("Vertical") < 0)
            {
                y = -1.5f;
            }
            else if (Input.GetAxis("Vertical") > 0)
            {
                y = 1.5f;
            }
            else
            {
                y = 0;
            }
        }

            // Velocity is replaced every frame, so releasing input stops the character at once,
            // any velocity left by collisions is dropped, and z stays 0.
            move.velocity = new Vector3(x, y, 0);

    }
}
