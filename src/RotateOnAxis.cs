/*
 * Spins this object's local rotation toward a random target each time it is enabled or SpinNow is
 * called. One angle is picked per spin between minAngle and maxAngle and multiplied into each axis
 * by rotateX, rotateY and rotateZ. Quaternion.Euler wraps the angle, so -1980 degrees gives the
 * same rotation as 180.
 */
using UnityEngine;

public class RotateOnAxis : MonoBehaviour
{
    public Transform targetRotator;

    public int rotateX;
    public int rotateY;
    public int rotateZ;

    private bool spinning;

    public float rotationSpeed = 1f;

    public float minAngle = -1800;
    public float maxAngle = -2160;

    public float randomAngle;

    public Quaternion tempRotation = Quaternion.identity;

    private void OnEnable()
    {
        SpinNow();
    }

    public void SpinNow()
    {
        spinning = true;

        randomAngle = Random.Range(minAngle, maxAngle);
        tempRotation = Quaternion.Euler(rotateX * randomAngle, rotateY * randomAngle, rotateZ * randomAngle);

    }

    // Update is called once per frame
    void Update()
    {
        if (spinning)
        {
            // Each frame turns a share of the remaining way toward the target.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, tempRotation, Time.deltaTime * rotationSpeed);
            // The stop test runs only when one multiplier equals 1; otherwise spinning stays true
            // and the Slerp keeps easing every frame.
            if (rotateX == 1)
            {
                // The spin stops within 0.1 degrees of the target and settles on it.
                if (Quaternion.Angle(transform.localRotation, tempRotation) < 0.1f)
                {
                    transform.localRotation = tempRotation;
                    spinning = false;
                }
            }
            else if (rotateY == 1)
            {
                if (Quaternion.Angle(transform.localRotation, tempRotation) < 0.1f)
                {
                    transform.localRotation = tempRotation;
                    spinning = false;
                }
            }
            else if (rotateZ == 1)
            {
                if (Quaternion.Angle(transform.localRotation, tempRotation) < 0.1f)
                {
                    transform.localRotation = tempRotation;
                    spinning = false;
                }
            }
        }

    }


}
