/*
 * After toggleDelay seconds, flips the active state of each object in toggleObjects once; if mute
 * is set, global audio volume is zeroed at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnableToggleObj : MonoBehaviour
{

	public bool mute;
	public GameObject[] toggleObjects;
	public float toggleDelay;
	// Start is called before the first frame update
	void Start()
	{
		if (mute)
		{
			AudioListener.volume = 0;
		}
		StartCoroutine(DelayToggle());
	}

	IEnumerator DelayToggle()
	{
		yield return new WaitForSeconds(toggleDelay);
		for (int i = 0; i < toggleObjects.Length; i++)
		{
			toggleObjects[i].SetActive(!toggleObjects[i].activeSelf);
		}
	}
}
