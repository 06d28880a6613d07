/*
 * Deactivates its own GameObject delay seconds, in scaled time, after Start; reactivating does not
 * rerun it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToggleDelay : MonoBehaviour {

    public float delay;

	// Use this for initialization
	void Start () {
        StartCoroutine(Toggle(delay));
	}
	
	IEnumerator Toggle (float wait) {
        yield return new WaitForSeconds(wait);
        gameObject.SetActive(false);
    }
}
