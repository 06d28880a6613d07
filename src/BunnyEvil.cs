/*
 * Chases the hero while it is within 5 units. Update starts the movex coroutine once per pass.
 * movex drives the Rigidbody in two half-second legs along a single axis toward the hero, then
 * clears hunt so Update can start the next pass. The dead flag stops chasing and holds velocity at
 * zero each frame, while RestartGame returns the bunny to the position captured in Start and
 * clears its state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BunnyEvil : MonoBehaviour
{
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
	private float x;
	private float y;
	public Vector3 movebaddy;
	
	public bool hunt;
	public bool dead;
	
	
	/// <summary>
	/// The first leg checks x before y and the second checks y before x, each at 0.5 units per
	/// second with a 0.1-unit dead zone; e.g. 2 units right of the hero on x gives velocity -0.5,
	/// covering 0.25 units in one leg.
	/// </summary>
	IEnumerator movex() 
	 {
		 if(!dead)
		 {
			if(this.transform.position.x < hero.transform.position.x - 0.1f)
			{
				move.velocity = new Vector3(0.5f, 0, 0);
				
			}
			else if(this.transform.position.x > hero.transform.position.x + 0.1f)
			{
				move.velocity = new Vector3(-0.5f, 0, 0);
				
			}
			else if(this.transform.position.y < hero.transform.position.y - 0.1f)
			{
				move.velocity = new Vector3(0, 0.5f, 0);
				
			}
			else if(this.transform.position.y > hero.transform.position.y + 0.1f)
			{
				move.velocity = new Vector3(0, -0.5f, 0);
				
			}			
			else
			{
				move.velocity = new Vector3(0, 0, 0);
				
			}
			yield return new WaitForSeconds(0.5f);
			if(this.transform.position.y < hero.transform.position.y - 0.1f)
			{
				move.velocity = new Vector3(0, 0.5f, 0);
				
			}
			else if(this.transform.position.y > hero.transform.position.y + 0.1f)
			{
				move.velocity = new Vector3(0, -0.5f, 0);
				
			}
			else if(this.transform.position.x < hero.transform.position.x - 0.1f)
			{
				move.velocity = new Vector3(0.5f, 0, 0);
				
			}
			else if(this.transform.position.x > hero.transform.position.x + 0.1f)
			{
				move.velocity = new Vector3(-0.5f, 0, 0);
				
			}			
			else
			{
				move.velocity = new Vector3(0, 0, 0);
				
			}
			yield return new WaitForSeconds(0.5f);

			// Clearing hunt lets Update start a new pass on its next frame.
			hunt = false;
		 }
		 else
		 {
			hunt = false;
			GetComponent<SpriteRenderer>().flipY = true;
			move.velocity = new Vector3(0, 0, 0);
		 }

     }

	 public void DieBunny()
	 {
		 hunt = false;
		 GetComponent<SpriteRenderer>().flipY = true;
			move.velocity = new Vector3(0, 0, 0);
	 }
	 public void RestartGame()
	 {
		 transform.position = startPos;
		 GetComponent<SpriteRenderer>().flipY = false;
		 hunt = false;
		 // Stopping by name works because Update starts the coroutine by the same name.
		 StopCoroutine("movex");
		 dead = false;
	 }

    void Start()
    {
		  startPos = transform.position;
		  if(GetComponent<Rigidbody>())
			move = GetComponent<Rigidbody>();
    }
	
	void OnDisable()
	{
		hunt = false;
	}

    // Update is called once per frame
    void Update()
    {
		if(!dead)
		{
			
			if(Vector3.Distance(transform.position, hero.transform.position) < 5)
			{
				if(!hunt)
				{
					hunt = true;
					StartCoroutine("movex");
				}
			}
			else
			{
				hunt = false;
				StopCoroutine("movex");
				move.velocity = new Vector3(0, 0, 0);
			}
		}
		if(dead)
		{
				move.velocity = new Vector3(0, 0, 0);
		}
    }
}
