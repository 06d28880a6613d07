/*
 * Sets the body spinning about world up at torque radians per second whenever enabled.
 */
using UnityEngine;

public class ToySpinner : MonoBehaviour
{
	public Rigidbody rb;
	public float torque = 1;
	Vector3 startPos;
	Quaternion startRot;

	void Start()
	{
		startPos = transform.position;
		startRot = transform.rotation;
	}
	void OnEnable()
	{
		rb.angularVelocity = Vector3.up * torque;
	}
}
