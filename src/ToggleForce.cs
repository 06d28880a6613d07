/*
 * On each enable, releases any VRTK grab and, when enableForce is positive, pushes rb along
 * enableForceTransform's forward direction.
 */
using UnityEngine;

public class ToggleForce : MonoBehaviour
{
	public Rigidbody rb;
	public float enableForce;
	public Transform enableForceTransform;
	public VRTK.VRTK_InteractableObject interactive;

	private void OnEnable()
	{
		if (interactive != null)
		{
			interactive.ForceReleaseGrab();
		}
		if (enableForce > 0)
		{
			rb.AddForce(enableForceTransform.forward * enableForce);
		}
	}
}
