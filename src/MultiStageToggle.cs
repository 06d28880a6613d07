using UnityEngine;

/// <summary>
/// An object shown in stages, one stage object active at a time. ResetStages returns it to the
/// first stage and, when shouldReset is set (ResetObject sets it), to resetPoint.
/// </summary>
public class MultiStageToggle : MonoBehaviour
{
    public GameObject[] stages;
    public bool shouldReset;
    public Transform resetPoint;

    public void ResetStages()
    {
        for (int i = 0; i < stages.Length; i++)
        {
            stages[i].SetActive(i == 0);
        }

        if (shouldReset && resetPoint != null)
        {
            transform.position = resetPoint.position;
            transform.rotation = resetPoint.rotation;
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;
            }
        }
    }
}
