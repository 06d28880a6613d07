/*
 * Records each listed transform's local rotation at Start and restores those rotations every time
 * the component is enabled again.
 */
using UnityEngine;
public class ResetOrientation : MonoBehaviour
{
    public Transform[] childTransforms;
    private Quaternion[] rotations;
    private bool hasStart;

    void Start()
    {
        rotations = new Quaternion [childTransforms.Length];
        for (int i = 0; i < childTransforms.Length; i++)
        {
            rotations[i] = childTransforms[i].localRotation;
        }
        hasStart = true;
    }
    void OnEnable()
    {
        // OnEnable runs before Start on first activation, so the flag skips restoring before any
        // rotations exist.
        if (hasStart)
        {
            for (int i = 0; i < childTransforms.Length; i++)
            {
                childTransforms[i].localRotation = rotations[i];
            }
        }
    }
}
