/*
 * Resets the frog to its idle object, releases any grab held on the interactable, then moves the
 * hat to hatPosition and launches it forward with a slight spin.
 */
using UnityEngine;

public class FrogToggle : MonoBehaviour
{
	public GameObject frogIdle;
	public GameObject frogDance;
	public Rigidbody hat;
	public VRTK.VRTK_InteractableObject interactive;
	public Transform hatPosition;
	public float addForce = 5;
	public void Toggle()
	{
		frogIdle.SetActive(true);
		frogDance.SetActive(false);
		hat.gameObject.transform.position = hatPosition.position;
		hat.gameObject.SetActive(true);
		interactive.ForceReleaseGrab();
		hat.AddForce(hatPosition.forward * addForce);
		hat.AddTorque(hat.transform.right * 1);
		frogDance.SetActive(false);
	}
}
