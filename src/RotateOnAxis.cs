using UnityEngine;

/// <summary>
/// Spins a transform toward a random angle on the axes whose flags are 1, starting each time it is
/// enabled.
/// </summary>
public class RotateOnAxis : MonoBehaviour
{
    public Transform targetRotator;

    public int rotateX;
    public int rotateY;
    public int rotateZ;

    private bool spinning;

    public float rotationSpeed = 1f;

    public float minAngle = -1800;
    /// <summary>
    /// Random.Range accepts reversed bounds, so either order gives a value in the same span.
    /// </summary>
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
        // Each flag multiplies the angle, so a flag of 0 leaves that axis unrotated.
        tempRotation = Quaternion.Euler(rotateX * randomAngle, rotateY * randomAngle, rotateZ * randomAngle);

    }

    // Update is called once per frame
    void Update()
    {
        if (spinning)
        {
            // The interpolation factor comes from Time.time, which keeps growing, so it goes past
            // 1 and snaps straight to the target.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, tempRotation, Time.time * rotationSpeed);
            if (rotateX == 1)
            {
                // Only the first flagged axis among X, Y and Z is checked for stopping.
                if (transform.localRotation.x <= randomAngle)
                {
                    transform.localRotation = new Quaternion(transform.localRotation.x - minAngle, 0, 0, 0);
                    spinning = false;
                }
            }
            else if (rotateY == 1)
            {
                if (transform.localRotation.y <= randomAngle)
                {
                    transform.localRotation = new Quaternion(0, transform.localRotation.y - minAngle, 0, 0);
                    spinning = false;
                }
            }
            else if (rotateZ == 1)
            {
                if (transform.localRotation.z <= randomAngle)
                {
                    transform.localRotation = new Quaternion(0, 0, transform.localRotation.z - minAngle, 0);
                    spinning = false;
                }
            }
        }

    }


}
